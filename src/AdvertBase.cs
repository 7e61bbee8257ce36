/*
 * Holds one advert's image address, selection share, texture and click link.
 */
using UnityEngine;

public class AdvertBase : MonoBehaviour 
{
	public string m_location 		= string.Empty;
	public float m_percentage 		= 0;
	public Texture m_texture;
	public string m_link 			= string.Empty;
}
