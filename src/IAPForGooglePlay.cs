/*
 * Holds the store product ID strings for the episode unlock purchases, among them a discounted
 * episode two unlock and a bundle; the class has no other members.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPForGooglePlay
{
    public const string episode2Unlock = "chapter_2_unlock";
    public const string episode2DiscountedUnlock = "chapter_2_discounted_unlock";
    public const string episode3Unlock = "chapter_3_unlock";
    public const string episode4Unlock = "chapter_4_unlock";
    public const string episode5Unlock = "chapter_5_unlock";
    public const string episode6Unlock = "chapter_6_unlock";
    public const string episode7Unlock = "chapter_7_unlock";
    public const string bundleUnlock = "bundle_unlock";
}
