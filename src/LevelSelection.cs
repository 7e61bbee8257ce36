using UnityEngine;

/// <summary>
/// The level data of the four worlds and the store helpers that go with it.
/// </summary>
public class LevelSelection
{
	public static int[] LevelCount = {24, 20, 20, 20};
	/// <summary>
	/// Levels a lite player may play in a world that is still locked.
	/// </summary>
	public static int[] LevelsUnlocked = {24, 3, 3, 3};
	public static int[] LevelsNew = {0, 0, 0, 20};
	/// <summary>
	/// Each world's button texture, under Resources/Worlds.
	/// </summary>
	public static string[] LevelButton = {"industrial", "uk", "australia", "germany"};
	/// <summary>
	/// Each world's scene-name prefix: the level number follows, or "intro" for level 1.
	/// </summary>
	public static string[] LevelPath = {"industrial_", "uk_", "australia_", "germany_"};
	public static int[][] LevelNumbers = {
		new int[] {1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24},
		new int[] {1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20},
		new int[] {1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20},
		new int[] {1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20}
	};
	/// <summary>
	/// Stars a player must have earned in the world before the level opens.
	/// </summary>
	public static int[][] LevelStarsNeeded = {
		new int[] {0, 0, 0, 0, 6, 0, 0, 0, 0, 16, 0, 0, 0, 0, 26, 0, 0, 0, 0, 36, 0, 0, 0, 44},
		new int[] {0, 0, 0, 0, 6, 0, 0, 0, 0, 16, 0, 0, 0, 0, 26, 0, 0, 0, 0, 36},
		new int[] {0, 0, 0, 0, 6, 0, 0, 0, 0, 16, 0, 0, 0, 0, 26, 0, 0, 0, 0, 36},
		new int[] {0, 0, 0, 0, 6, 0, 0, 0, 0, 16, 0, 0, 0, 0, 26, 0, 0, 0, 0, 36}
	};
	
	/// <summary>
	/// The player's Tapjoy points, as the last Tapjoy event gave them.
	/// </summary>
	public static int num_coins = 0;
	public static int era_unlock_price = 100;
	public static int all_unlock_price = 250;
	public static int buildNumber = 1;
	
	public static string getUrlCurrent()
	{
		return mobileIntegration.MARKET_URL;
	}
	
	public static void goToAppStore()
	{
		Application.OpenURL(getUrlCurrent());
	}
	
	public static string getEraFilename(int world)
	{
		return "era_" + LevelButton[world];
	}
}
