using UnityEngine;

/// <summary>
/// What was spent on each level (solution, skip, speed selector) and the speed chosen there, kept
/// in PlayerPrefs per world and level; 0 where never set.
/// </summary>
public class PlayerPrefsManager : MonoBehaviour
{
	int get(string what, int world, int level)
	{
		return PlayerPrefs.GetInt(what + "_" + world + "_" + level, 0);
	}
	
	void set(string what, int world, int level, int value)
	{
		PlayerPrefs.SetInt(what + "_" + world + "_" + level, value);
		PlayerPrefs.Save();
	}
	
	public int GetIsSolutionBought(int world, int level) { return get("SolutionBought", world, level); }
	public void SetIsSolutionBought(int world, int level, int value) { set("SolutionBought", world, level, value); }
	public int GetIsSkipBought(int world, int level) { return get("SkipBought", world, level); }
	public void SetIsSkipBought(int world, int level, int value) { set("SkipBought", world, level, value); }
	public int GetIsSpeedSelectorBought(int world, int level) { return get("SpeedSelectorBought", world, level); }
	public void SetIsSpeedSelectorBought(int world, int level, int value) { set("SpeedSelectorBought", world, level, value); }
	public int GetCurrentSpeedLevel(int world, int level) { return get("SpeedLevel", world, level); }
	public void SetCurrentSpeedLevel(int world, int level, int value) { set("SpeedLevel", world, level, value); }
}
