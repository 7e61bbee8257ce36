/*
 * Holds build flags, in-app package sizes and prices as public static fields, so every script
 * reads and writes one shared copy of each value without needing an instance. The class has no
 * methods, so nothing here checks or derives these values; they keep whatever any caller assigns
 * last.
 */
using UnityEngine;

public class GlobalData : MonoBehaviour
{
    /// <summary>
    /// All platform flags start false while isLite starts true, and nothing here stops several of
    /// them being true at once.
    /// </summary>
    public static bool 	isPaidAndroidVersion = false;
	public static bool 	isPaidIOSVersion = false;
	public static bool 	isAmazon = false;
	public static bool 	isBigFishPC = false;
	public static bool  isPCVersion = false;
	public static bool	isLite = true;
	
	public static bool 	m_hasAppoxeeNumberChanged = false;
	/// <summary>
	/// This is an int, not a bool, and starts at 1.
	/// </summary>
	public static int 	enableAds = 1;
	
	public static int	initialSolutionsInApp = 2;
	public static int	initialSlowMotionsInApp = 4;
	public static int 	initialSkipsInApp = 3;
	/// <summary>
	/// Package sizes rise by tier: 5 for the base packs, then 20 for medium, then 45 for large.
	/// </summary>
	public static int	numInAppsSolutionsPackage = 5;
	public static int	numInAppsSlowMotionsPackage = 5;
	public static int	numInAppsSkipsPackage = 5;

	public static int	numInAppsSolutionsPackageMedium = 20;
	public static int	numInAppsSlowMotionsPackageMedium = 20;
	public static int	numInAppsSkipsPackageMedium = 20;

	public static int	numInAppsSolutionsPackageLarge = 45;
	public static int	numInAppsSlowMotionsPackageLarge = 45;
	public static int	numInAppsSkipsPackageLarge = 45;

	/// <summary>
	/// Solutions, speed control and skips each have four tiers priced alike: 0.99, 2.99, 4.99 and
	/// 9.99.
	/// </summary>
	public static float pricePackageSolutions = 0.99f;
	public static float pricePackageSolutionsMedium = 2.99f;
	public static float pricePackageSolutionsLarge = 4.99f;
	public static float pricePackageSolutionsUnlimited = 9.99f;

	public static float pricePackageSpeedControl = 0.99f;
	public static float pricePackageSpeedControlMedium = 2.99f;
	public static float pricePackageSpeedControlLarge = 4.99f;
	public static float pricePackageSpeedControlUnlimited = 9.99f;

	public static float pricePackageSkips = 0.99f;
	public static float pricePackageSkipsMedium = 2.99f;
	public static float pricePackageSkipsLarge = 4.99f;
	public static float pricePackageSkipsUnlimited = 9.99f;
	
	public static float priceUnlockUK = 0.99f;
	public static float priceUnlockAustralia = 0.99f;
	public static float priceUnlockGermany = 0.99f;
	public static float priceUnlockAll = 1.99f;
	public static float priceUKLevelPack = 0.99f;
	public static float priceAustraliaLevelPack = 0.99f;
	public static float priceGermanyLevelPack = 0.99f;
	public static float priceAllLevelPack = 2.99f;
	
	public static float priceLevelPack = 1.99f;
	public static float priceExtraLevelPack = 4.99f;
	public static float priceSuperLevelPack = 7.99f;
	public static float priceUltimateLevelPack = 19.99f;
	
	public static bool notGeniune = false;
	
	/// <summary>
	/// This is an int that starts at 0.
	/// </summary>
	public static int unlockAllLevels = 0;
}
