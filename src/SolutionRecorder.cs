using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the player's taps of the attempt, and replays the level's own solution: each named
/// object gets DoOnMouseUp at its time, counted in seconds from the start of the replay.
/// </summary>
public class SolutionRecorder : MonoBehaviour
{
	public string[] solutionObjects = new string[0];
	public float[] solutionTimes = new float[0];
	
	struct Click
	{
		public string name;
		public Vector3 position;
		public float time;
	}
	List<Click> clicks = new List<Click>();
	
	private bool is_playing_solution = false;
	private float start_time_solution;
	private int next_click;
	
	public void AddClick(string name, Vector3 position, float time)
	{
		Click click = new Click();
		click.name = name;
		click.position = position;
		click.time = time;
		clicks.Add(click);
	}
	
	public void PlaySolution()
	{
		is_playing_solution = true;
		start_time_solution = Time.time;
		next_click = 0;
	}
	
	void Update()
	{
		if(!is_playing_solution) return;
		while(next_click < solutionObjects.Length && Time.time - start_time_solution >= solutionTimes[next_click]){
			GameObject.Find(solutionObjects[next_click]).SendMessage("DoOnMouseUp");
			next_click++;
		}
	}
	
	public bool IsPlayingSolution()
	{
		return is_playing_solution;
	}
	
	public void SetIsPlayingsolution(bool playing)
	{
		is_playing_solution = playing;
	}
}
