// Stand-in for the game's web servers (the cross-promotion banner_server.php, the banner images, the
// era asset files and the house-advert list): one small HTTP server on 127.0.0.1 that answers the
// proxy-style requests HttpClient sends when http_proxy points at it. Each answer is the file
// www/<host>/<path> (the query is not used); anything else is 404.
// Start: dotnet run --project stubs [-- PORT]   (default 8080), then http_proxy=http://127.0.0.1:PORT
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class StubWebServer
{
	static TcpListener listener;

	public static void Main(string[] args)
	{
		int port = Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
		Console.WriteLine("Stand-in web server on http://127.0.0.1:" + port + "/ serving " + Root + "; Ctrl-C stops it.");
		Task.Delay(-1).Wait();
	}

	static string Root { get { return Path.Combine(AppContext.BaseDirectory, "www"); } }

	/// <summary>Starts serving on the port (0: any free one) and returns the port.</summary>
	public static int Start(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Task.Run(async () =>
		{
			while (true)
			{
				TcpClient client = await listener.AcceptTcpClientAsync();
				_ = Task.Run(() => Answer(client));
			}
		});
		return ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	static void Answer(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string[] request = (reader.ReadLine() ?? "").Split(' ');
			string host = "", line;
			while (!string.IsNullOrEmpty(line = reader.ReadLine()))
				if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) host = line.Substring(5).Trim();
			byte[] body = null;
			if (request.Length == 3 && request[0] == "GET")
			{
				Uri uri = request[1].StartsWith("/") ? new Uri("http://" + host + request[1]) : new Uri(request[1]);
				string file = Path.GetFullPath(Path.Combine(Root, uri.Host, uri.AbsolutePath.TrimStart('/')));
				if (file.StartsWith(Root + Path.DirectorySeparatorChar) && File.Exists(file)) body = File.ReadAllBytes(file);
				Console.WriteLine("GET " + uri + (body == null ? " 404" : " 200"));
			}
			byte[] head = Encoding.ASCII.GetBytes((body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK")
				+ "\r\nContent-Length: " + (body?.Length ?? 0) + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			if (body != null) stream.Write(body, 0, body.Length);
		}
	}
}
