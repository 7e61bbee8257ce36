using System.Collections;
using UnityEngine;

/// <summary>
/// The plane under a station, shown through its Renderer: hidden, shown, in the click or error
/// colour, or blinking a few times before it stays shown.
/// </summary>
public class HighlightPlane : MonoBehaviour
{
	public Color color_enabled = Color.white;
	public Color color_click = Color.green;
	public Color color_error = Color.red;
	public int blinks = 3;
	
	public void setDisabled()
	{
		renderer.enabled = false;
	}
	
	public void setEnabled()
	{
		show(color_enabled);
	}
	
	public void setClick()
	{
		show(color_click);
	}
	
	public void setError()
	{
		show(color_error);
	}
	
	void show(Color c)
	{
		renderer.enabled = true;
		renderer.material.color = c;
	}
	
	public void blink()
	{
		StartCoroutine(blinking());
	}
	
	IEnumerator blinking()
	{
		for(int i = 0; i < blinks; i++){
			renderer.enabled = false;
			yield return new WaitForSeconds(0.2f);
			renderer.enabled = true;
			yield return new WaitForSeconds(0.2f);
		}
	}
}
