using UnityEngine;

/// <summary>
/// App Store product ids, passed as the iOS id for each item. They must match the store entries
/// exactly.
/// </summary>
public class IAPForIos {
	public const string episode2Unlock = "chapter2Unlock"; // iOS ONLY
	public const string episode2DiscountedUnlock = "chapterTwoDiscountedUnlocked"; 
	public const string episode3Unlock = "chapter3Unlock"; // iOS ONLY
	public const string episode4Unlock = "chapter4Unlock"; // iOS ONLY
	public const string episode5Unlock = "chapter5Unlock"; // iOS ONLY
	public const string episode6Unlock = "chapter6Unlock"; // iOS ONLY
	public const string episode7Unlock = "chapter7Unlock"; // iOS ONLY
	public const string bundleUnlock = "bundleUnlock"; // iOS ONLY
}
