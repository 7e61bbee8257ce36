using System;
using System.Net.Http;

/// <summary>
/// Plain GET requests through HttpClient, which honours http_proxy.
/// </summary>
public class HTTPRequest
{
	static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
	
	/// <summary>
	/// The body of the answer; throws when the request fails.
	/// </summary>
	public static string getResponse(string url)
	{
		return client.GetStringAsync(url).GetAwaiter().GetResult();
	}
}
