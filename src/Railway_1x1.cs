using UnityEngine;

/// <summary>
/// One rail piece: its signal, whether it brakes the train on it, and the colour of the line that
/// ends on it (0: the line goes on).
/// </summary>
public class Railway_1x1 : MonoBehaviour
{
	public int color_final = 0;
	[HideInInspector]
	public bool frenando = false;
	private GameObject semaforo;
	
	public void setSemaforo(GameObject s)
	{
		semaforo = s;
	}
	
	public void setFrenando(bool fr)
	{
		frenando = fr;
	}
}
