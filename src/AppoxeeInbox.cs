using UnityEngine;
using System.Runtime.InteropServices;

public class AppoxeeInbox : MonoBehaviour
{
	public GUISkin customSkin;
	public Texture m_messageClosed;
	public Texture m_messageOpen;
	private Rect btn_pos;
	private Texture currentTexture;
	
	public void SetHasAppoxeeNumberChanged(string a_value)
	{
		//a_value came from the JS to unity - its a string so we'll compare it...
		if (a_value == "true")
		{
			GlobalData.m_hasAppoxeeNumberChanged = true;
			currentTexture = m_messageOpen;
		}
		else if (a_value == "false")
		{
			GlobalData.m_hasAppoxeeNumberChanged = false;
			currentTexture = m_messageClosed;
		}
	}

	void Awake()
	{
		if (m_messageClosed && m_messageOpen) //Just to make sure we have this inside our project
		{
			//our inbox button will be a in the upper left corner...
			btn_pos = new Rect(3, 3, 80*Screen.width/1024, 80*Screen.height/768);
			if (GlobalData.m_hasAppoxeeNumberChanged)
			{
				currentTexture = m_messageOpen;
			}
			else
			{
				currentTexture = m_messageClosed;
			}
		}
	}
	
	#if UNITY_IPHONE
	[DllImport("__Internal")]
	private static extern void showAppoxee();
	#endif
	
	void OnGUI()
	{
		if (currentTexture)
		{
			GUI.skin = customSkin;
			if (GUI.Button (btn_pos, currentTexture))
			{
				SetHasAppoxeeNumberChanged("false");
				#if UNITY_IPHONE
				showAppoxee();
				#endif
			}
			GUI.skin = null;
		}
	}
}
