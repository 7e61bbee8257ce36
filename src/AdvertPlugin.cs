/*
 * Shows a full-screen advert overlay on some screen taps, taking adverts from inspector defaults
 * and from a list fetched over HTTP. Start checks reachability and starts FetchAdverts, which
 * parses a caret-separated key/value reply into m_adverts. Once fetching is done, Update starts
 * one GetImage coroutine per entry, and the last download to finish clears
 * m_stillToDownloadImages. Each call to ShowAdvert picks an entry by weighted roll and sets the
 * display texture, and ShowMenu reveals the overlay only every m_totalTapsToShowAdvert taps. OnGUI
 * draws a close button and a full-screen button that opens the chosen link, and resuming the app
 * while reachable refetches the list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class AdvertPlugin : MonoBehaviour 
{
	#region PUBLIC VARS
	public bool m_debug 					= false;
	public Camera m_advertCamera;
	public string m_fetchAdvertDataURL 		= string.Empty;
	public GameObject m_advertDisplay;
	
	/// <summary>
	/// Inspector adverts copied into m_adverts in Awake and on resume; they stay in the list unless
	/// the fetched override key clears it.
	/// </summary>
	public AdvertBase[] m_advertDefaults;

	/// <summary>
	/// Set when there is no connection or on any fetch or image error; lets ShowMenu show the
	/// overlay without waiting for downloads and stops Update starting them.
	/// </summary>
	private bool m_useDefaultAdverts		= false;

	/// <summary>
	/// Guards ShowAdvert and Update; cleared while FetchAdverts runs and set when it ends, whatever
	/// the outcome.
	/// </summary>
	private bool m_doneFetchingAdverts 		= false;
	/// <summary>
	/// Makes Update start image downloads once per fetch; OnApplicationPause resets it.
	/// </summary>
	private bool m_attemptedToDownloadImages= false;
	/// <summary>
	/// Parsed from the override key; true empties m_adverts at that point in the reply.
	/// </summary>
	private bool m_overrideAdverts 			= false;		//use data returned from fetchAdvertDataURL to override the in/Advert arrays...
	/// <summary>
	/// Counts adverts created from fetched link entries.
	/// </summary>
	private int m_totalAdverts 				= 0;
	private bool m_stillToDownloadImages 	= true;
	/// <summary>
	/// Number of GetImage coroutines not yet finished; set to the list size in Update and
	/// decremented by each one.
	/// </summary>
	private int m_imagesStillDownloading	= 0;
	/// <summary>
	/// Holds AdvertBase entries, cast back on read; defaults come first, then any fetched entries.
	/// </summary>
	private ArrayList m_adverts 			= new ArrayList();

	/// <summary>
	/// Index of the advert last chosen by RefreshAdverts; -1 until then, which stops OnGUI opening
	/// a link.
	/// </summary>
	private int m_advertIndex				= -1;
	private bool m_menuIsShowing 			= false;
	
	public GUIStyle guiStyle;
	/// <summary>
	/// Position and size as fractions of screen width and height, scaled to pixels in OnGUI.
	/// </summary>
	public Rect closeBtnRect;
	public Texture closeBtnTexture;
	/// <summary>
	/// Taps needed between overlays; Awake overwrites the inspector value, and the fetched
	/// totaltaps value may replace it.
	/// </summary>
	public int m_totalTapsToShowAdvert;
	#endregion

	#region PRIVATE VARS
	/// <summary>
	/// Taps counted by ShowMenu; reset to 0 each time the threshold is reached.
	/// </summary>
	private int m_totalTaps 				= 0;
	private float aspectRatio				= 0;
	private bool m_isConnectedToInternet 	= false;	
	#endregion

	#region UNITY FUNCTIONS
	
	void Awake()
	{
		// Paid builds wait 25 taps between adverts, others 15.
		if( GlobalData.isPaidAndroidVersion
			||  GlobalData.isPaidIOSVersion )
		{
			m_totalTapsToShowAdvert = 25;
		}
		else
		{
			m_totalTapsToShowAdvert = 15;
		}

		// Keeps this object, and with it the tap count and advert list, across scene loads.
		DontDestroyOnLoad(this.gameObject);
		
		m_adverts.Clear();
		foreach( AdvertBase tmpAB in m_advertDefaults )
		{
			m_adverts.Add( tmpAB );
		}

		// Starts with the overlay hidden; m_advertDisplay must be assigned before this runs.
		HideMenu();
	}

	void BtnClose( ref POINTER_INFO ptr )
	{
	}

	void BtnAdvert( ref POINTER_INFO ptr )
	{		
	}
	
	// Use this for initialization
	void Start () 
	{		
		// Example: 960x640 gives 1.5, below 1.51, so the close button moves to 91% of the width;
		// 1136x640 gives about 1.78 and keeps the inspector value.
		aspectRatio = (float)Screen.width / Screen.height;
		if( aspectRatio < 1.51 ) 
		{
			//either 3:2 or 4:3
			closeBtnRect.x = 0.91f;
		}

		// Without a connection the defaults are used at once and no fetch starts.
		RefreshCheckInternetConnection();
		if( IsConnectedToInternet() )
		{
			StartCoroutine( FetchAdverts() );
		}
		else
		{
			m_doneFetchingAdverts = true;
			m_useDefaultAdverts = true;
		}
	}

	void HideMenu()
	{
		m_menuIsShowing = false;
		m_advertDisplay.renderer.enabled = false;
	}

	public void ShowAdvert()
	{
		// Ignored while fetching or while the overlay is up; the advert is rerolled on every
		// accepted call, even when ShowMenu then withholds the overlay.
		if( m_doneFetchingAdverts
			&& !m_menuIsShowing )
		{
			RefreshAdverts();
			ShowMenu();
		}
	}

	void ShowMenu()
	{
		if( m_debug )
		{
			print( "m_totalTaps: " +  m_totalTaps );
		}
		//since this function is called every screen tap, we need to raise the chance that the advert shows up, but not everytime...
		m_totalTaps++;
		// Example with a threshold of 15: calls 1 to 14 return here, and the 15th resets the count
		// and may show the overlay.
		if( m_totalTaps < m_totalTapsToShowAdvert )
		{
			return;
		}

		m_totalTaps = 0;

		// Fetched adverts need their images first; if this returns, the tap count is already
		// reset, so another full run of taps is needed.
		if( !m_useDefaultAdverts )
		{
			if( !m_doneFetchingAdverts )
			{
				return;
			}

			if( m_stillToDownloadImages )
			{
				return;
			}
		}

		m_menuIsShowing = true;
		m_advertDisplay.renderer.enabled = true;
	}
	
	void OnGUI()
	{
		if( !m_menuIsShowing )
		{
			return;
		}

		// Rect fields are fractions, multiplied by the screen size to get pixels.
		if( GUI.Button( new Rect( closeBtnRect.x * Screen.width, 
								closeBtnRect.y * Screen.height,
								closeBtnRect.width * Screen.width,
								closeBtnRect.height * Screen.height ), 
				closeBtnTexture, 
				guiStyle ) )
		{
			HideMenu();
		}

		// A press on the screen opens the chosen advert's link without hiding the overlay.
		if( GUI.Button( new Rect( 0, 
						 0,
						 Screen.width,
						 Screen.height ), 
				string.Empty, 
				guiStyle ) )
		{	
			if( m_advertIndex >= 0 )
			{
				AdvertBase tmpAdvert = m_adverts[ m_advertIndex ] as AdvertBase;			
				Application.OpenURL( tmpAdvert.m_link );
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Runs once per fetch: it needs the fetch finished, images pending, no earlier attempt and
		// no fallback to defaults. Every entry, defaults included, is downloaded from its
		// m_location.
		if( m_doneFetchingAdverts 
			&& m_stillToDownloadImages 
			&& !m_attemptedToDownloadImages
			&& !m_useDefaultAdverts )
		{
			//download the images and assign them to each AdvertBase...
			m_imagesStillDownloading = m_adverts.Count;
			foreach( AdvertBase ab in m_adverts )
			{
				StartCoroutine( GetImage( ab ) );
			}
			m_attemptedToDownloadImages = true;
		}
	}

	#endregion

	#region PRIVATE FUNCTIONS
	private void RefreshAdverts()
	{
		// Does nothing if there is no display object or no advert; otherwise it rolls a number in
		// 0..1 and walks the running sum of m_percentage.
		if( m_advertDisplay
			&& m_adverts.Count > 0 )
		{			
			// Example with shares 0.2, 0.5, 0.3: a roll of 0.6 passes 0.2 and stops at 0.7,
			// picking the second entry. A roll above every share picks the last entry.
			float percentageChance 	= Random.Range( 0.0f, 1.0f );
			float ABPercentage 		= 0;
			// Defaults to the last entry.
			m_advertIndex			= m_adverts.Count-1;
			for( int i=0; i<m_adverts.Count; i++ )
			{			
				AdvertBase selectedAB = m_adverts[ i ] as AdvertBase;
				ABPercentage += selectedAB.m_percentage;
				if( percentageChance <= ABPercentage )
				{
					if( m_debug )
					{
						print( "percentageChance (" + percentageChance + ") <= ABPercentage (" + ABPercentage + ")" );
					}
					m_advertIndex = i;
					break;
				}
			}

			AdvertBase advertBase = m_adverts[ m_advertIndex ] as AdvertBase;  
			// The chosen texture goes on the display material's main texture; it may still be
			// unset if its download has not finished or failed.
			m_advertDisplay.renderer.material.SetTexture( "_MainTex", advertBase.m_texture );
		}		
	}
	#endregion

	#region WWW FUNCTIONS
	IEnumerator GetImage( AdvertBase a_AB )
	{  
		WWW www 				= new WWW( a_AB.m_location );
		if( m_debug )
		{
			print( "URL image: " + a_AB.m_location );
		}
		yield return www;

		if( www.error != null )
		{
			// One failed download switches to default mode, which lets ShowMenu display without
			// waiting; the entry keeps its previous texture.
			m_useDefaultAdverts = true;
			if( m_debug )
			{
				print( "www.error: " + www.error );
			}
		}
		else
		{
			a_AB.m_texture 		= www.texture;			
		}

		// Downloads count as complete when every entry's download has finished.
		if( --m_imagesStillDownloading == 0 )
		{
			//download images for all AdvertBase...
			m_stillToDownloadImages = false;				
		}
	}

	IEnumerator FetchAdverts()
	{                
		// Cleared first so ShowAdvert and Update wait while the request runs.
		m_doneFetchingAdverts = false;
		
		WWW www = new WWW( m_fetchAdvertDataURL );		
		if( m_debug )
		{
			print( "URL: " + m_fetchAdvertDataURL );
		}
		yield return www;
        if (www.error != null)
		{
			m_useDefaultAdverts = true;
			if( m_debug )
			{
				print( "www.error: " + www.error );
			}
		}
		else
		{
			string textBody = www.text;
			// An empty reply falls back to defaults.
			if( textBody == string.Empty )
			{
				m_useDefaultAdverts = true;				
				if( m_debug )
				{
					print( "page error - EMPTY STR" );
				}
			}
			//check if the data URL (m_fetchAdvertDataURL)'s actually returning valid data - not some page not exist error...
			else if( textBody[0].ToString() == "<" )
			{
				// The list is left unchanged for a reply starting with '<'.
				if( m_debug )
				{
					print( "page error - 404" );
				}
			}                
			else
			{
				if( m_debug )
				{
					print( "textBody: " + textBody );
				}
	            
	            if( textBody != string.Empty )
	            {
				    string location     = string.Empty;
				    float percentage    = 0;
				    string link         = string.Empty;
				    
				    if( m_debug )
				    {
				    	print( "got here: 2" );
				    }
				    
				    // The reply is key^value^key^value...; for example
				    // location^A^percentage^0.5^link^B makes one entry with those three fields.
				    string[] strings 		= textBody.Split( '^' );
				    string strKey           = string.Empty;
				    string strValue         = string.Empty;
				    foreach( string tmpStr in strings )
				    {
				    	if( m_debug )
				    	{
				    		print( "got here: 3" );
				    	}
				    	
				    	//keys...
				    	//		location
				    	//		percentage
				    	//		link
				    	//		override
				    	//		totaltaps
				    	if( ( tmpStr == "location" || tmpStr == "percentage" || tmpStr == "link" || tmpStr == "override" || tmpStr == "totaltaps" )
				            && strKey == string.Empty )
				        {
				            strKey = tmpStr;
				            if( m_debug )
				            {
				            	print( "strKey: " + strKey );
				            }
				            continue;
				        }
				        
				        if( m_debug )
				        {
				        	print( "got here: 4" );
				        }
				        
	                    if( strKey == "location" )
	                    {
	                        strValue 			= tmpStr;
	                        if( m_debug )
				            {
				            	print( "strValue: " + strValue );
				            }
				            location    		= strValue;
				        }
				        else if( strKey == "totaltaps" )
				        {						
	                        strValue 	= tmpStr;
	                        if( m_debug )
				            {
				            	print( "strValue: " + strValue );
				            }				            
				            int totalTaps;
				            // An unparsable count keeps the current threshold.
				            if( int.TryParse( strValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out totalTaps ) )
				            	m_totalTapsToShowAdvert	= totalTaps;
				        }
		                else if( strKey == "percentage" )
		                {
		                    strValue    = tmpStr;
		                    if( m_debug )
				            {
				            	print( "strValue: " + strValue );
				            }
				            // On a parse failure percentage becomes 0, giving the entry no share
				            // in RefreshAdverts.
				            float.TryParse( strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out percentage );
				        }
		                else if( strKey == "link" )
		                {
		                    strValue    = tmpStr;
		                    if( m_debug )
				            {
				            	print( "strValue: " + strValue );
				            }
				            link        = strValue;
				            // Each link closes an entry with the latest location and percentage,
				            // which carry over to later entries if the reply omits them.
				            m_totalAdverts++;
				            //create new ABCandidate...
				            AdvertBase tmpAdvert 	= new AdvertBase();
				            tmpAdvert.m_location    = location;
				            tmpAdvert.m_percentage  = percentage;
				            tmpAdvert.m_link        = link;
				            m_adverts.Add( tmpAdvert );
				        }
				        else if( strKey == "override" )
		                {
		                    strValue            = tmpStr;
		                    if( m_debug )
				            {
				            	print( "strValue: " + strValue );
				            }
				            // "true" clears the list, so "override" has to come before the entries it
				            // should keep.
				            bool.TryParse( strValue, out m_overrideAdverts );
				            //also reset it...
				            if( m_overrideAdverts )
				            	m_adverts.Clear();
				        }
				        // Clears the pending key after every value; a string that is neither a
				        // known key nor follows one is skipped this way.
				        strKey                  = string.Empty;                        
					}
				}
			}
		}
		// Set on every path, so image downloads or the default fallback can proceed.
		m_doneFetchingAdverts = true;
	}
	
	#endregion
	
	#region iOS specific
	
	void OnApplicationPause( bool pauseStatus )
	{
		// Runs on resume; it reloads defaults and refetches only when reachable, otherwise it
		// keeps the current list and mode.
		if( !pauseStatus )
		{
			//refresh internet connection...
			RefreshCheckInternetConnection();
			if( IsConnectedToInternet() )
			{
				m_useDefaultAdverts = false;
				// The new list starts again from the defaults, as in Awake.
				m_adverts.Clear();
				m_adverts.AddRange( m_advertDefaults );
				StartCoroutine( FetchAdverts() );
				
				// StartCoroutine runs FetchAdverts up to its first yield, so m_doneFetchingAdverts
				// is already false here and Update waits for the new list.
				m_stillToDownloadImages 	= true;
				m_attemptedToDownloadImages = false;
			}
		}
	}
	
	public bool IsConnectedToInternet()
	{
		return m_isConnectedToInternet;
	}
	
	public void RefreshCheckInternetConnection()
	{
		m_isConnectedToInternet = false;
		// Only Wi-Fi or carrier data count as connected; IsConnectedToInternet returns this cached
		// result until the next refresh.
		if( iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaWiFiNetwork 
			|| iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaCarrierDataNetwork )
		{
			m_isConnectedToInternet = true;
		}
		
		if( m_debug )
		{
			print( "m_isConnectedToInternet: " + m_isConnectedToInternet );
		}
	}
	
	#endregion
	
	/// <summary>
	/// Reports whether the overlay is currently visible.
	/// </summary>
	public bool getMenuIsShowing()
	{
		return m_menuIsShowing;
	}
}
