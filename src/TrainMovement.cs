using UnityEngine;

/// <summary>
/// Runs a train along its forward direction in scaled time. A braking rail stops it, the rail where
/// its line ends finishes it, and another train's engine derails it.
/// </summary>
public class TrainMovement : MonoBehaviour
{
	/// <summary>
	/// 0 for none, 1 to 4 for the passenger colours.
	/// </summary>
	public int color = 0;
	public bool is_wagon = false;
	public float vel_max = 4;
	public float aceleracion = 4;
	public float frenada = 8;
	
	[HideInInspector]
	public float vel_act = 0;
	/// <summary>
	/// Set by a tap on the train while it waits in a station, which the station takes as a tap on itself.
	/// </summary>
	[HideInInspector]
	public bool restart_mov = false;
	[HideInInspector]
	public bool is_in_station = false;
	[HideInInspector]
	public bool finalizado = false;
	[HideInInspector]
	public bool finalizado_ok = false;
	[HideInInspector]
	public int descarrilado = 0;
	/// <summary>
	/// Seconds since the train derailed.
	/// </summary>
	[HideInInspector]
	public float tiempo_descarrilado = 0;
	
	/// <summary>
	/// The last rail whose trigger the train entered.
	/// </summary>
	private Railway_1x1 via_actual;
	
	void Update()
	{
		if(finalizado || descarrilado == 1){
			vel_act = 0;
			if(descarrilado == 1) tiempo_descarrilado += Time.deltaTime;
			return;
		}
		if(via_actual != null && via_actual.frenando)
			vel_act = Mathf.Max(0, vel_act - frenada*Time.deltaTime);
		else
			vel_act = Mathf.Min(vel_max, vel_act + aceleracion*Time.deltaTime);
		float yaw = Mathf.Deg2Rad * transform.rotation.eulerAngles.y;
		transform.position = transform.position + new Vector3(Mathf.Sin(yaw), 0, Mathf.Cos(yaw)) * (vel_act*Time.deltaTime);
	}
	
	void OnTriggerEnter(Collider other)
	{
		Railway_1x1 via = other.GetComponent<Railway_1x1>();
		if(via != null){
			via_actual = via;
			if(via.color_final > 0){
				finalizado = true;
				finalizado_ok = via.color_final == color;
				vel_act = 0;
			}
			return;
		}
		TrainMovement other_train = other.GetComponent<TrainMovement>();
		if(other_train != null && !other_train.is_wagon){
			descarrilado = 1;
			vel_act = 0;
		}
	}
	
	void OnMouseUp()
	{
		if(is_in_station) restart_mov = true;
	}
}
