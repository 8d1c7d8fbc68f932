/*
 * Holds the game's fixed user-facing messages, the store product ids for three storefronts, and
 * the resource folder name used to build prefab paths. Each of the four Iapid properties asks
 * getPlatformCode which storefront is active on every read and returns the matching product id.
 * Any value outside the three enum members falls back to the iOS id. getPlatformCode returns early
 * in the Unity editor; on other platforms it reads a static int from an object obtained through
 * AndroidHelper.
 */
using UnityEngine;


public class AppConfigs
{
    /// <summary>
    /// The getters compare against these members by name; the explicit values 0 to 2 are not used
    /// in the shown code.
    /// </summary>
    public enum PlatFormType
    {
        Unity_IOS = 0,
        Unity_GOOGLEPLAY = 1,
        Unity_AMAZON = 2
    }

    public const string Privacy_Url = "https://www.weltanor.net/privacy/";
    public const string Video_NotAvailable = " Sorry! There is no video clip available.";
    public const string Net_NotAvailable = "Unlocking requires an internet connection yet it seems like you are not connected to the internet. Please check your settings or try again later.";
    public const string Coins_NotEnough = "Sorry, you don't have enough coins!Keep playing to earn more coins.";
    public const string GoMap_tips = "Are you sure you want to return to the map?";
    public const string SkipLevel_tips = "You have not used all of the tools! Are you sure you want to skip current level? ";
    public const string UnlockDayByVideo = "You didn't finish the previous level.Do you want to watch the video to unlock this level?";


    /// <summary>
    /// Each storefront has its own group of the same four packages: unlock all, food, decorations
    /// and no ads. Each getter picks one id from the group chosen by getPlatformCode.
    /// </summary>
    public static string ios_full_version = "com.dorrivo.vipmovienightparty.unlockall";
    public static string ios_all_food = "com.dorrivo.vipmovienightparty.food";
    public static string ios_all_decoration = "com.dorrivo.vipmovienightparty.decorations";
    public static string ios_no_ads = "com.dorrivo.vipmovienightparty.noads";

    public static string gp_full_version = "net.weltanor.vip_movie_night_party.unlockall";
    public static string gp_all_food = "net.weltanor.vip_movie_night_party.food";
    public static string gp_all_decoration = "net.weltanor.vip_movie_night_party.decorations";
    public static string gp_no_ads = "net.weltanor.vip_movie_night_party.noads";

    public static string amazon_full_version = "net.weltanor.vip_movie_nightparty.unlockall";
    public static string amazon_all_food = "net.weltanor.vip_movie_nightparty.food";
    public static string amazon_all_decoration = "net.weltanor.vip_movie_nightparty.decorations";
    public static string amazon_no_ads = "net.weltanor.vip_movie_nightparty.noads";
    /// <summary>
    /// Other classes build resource paths as Product_Name + "/Prefab/&lt;name&gt;", so changing
    /// this value moves every prefab lookup.
    /// </summary>
    public static string Product_Name = "galvivex";

    public static string Iapid_food
    {
        get
        {
            // The platform is recomputed on each access, so outside the editor every read calls
            // into the Android-side object and writes a log line.
            PlatFormType state = getPlatformCode();
            if (state == PlatFormType.Unity_IOS)
                return ios_all_food;
            else if (state == PlatFormType.Unity_GOOGLEPLAY)
            {
                return gp_all_food;
            }
            else if (state == PlatFormType.Unity_AMAZON)
            {
                return amazon_all_food;
            }
            // Reached only if state matches none of the three members.
            return ios_all_food;
        }
    }

    public static string Iapid_decoration
    {
        get
        {
            PlatFormType state = getPlatformCode();
            if (state == PlatFormType.Unity_IOS)
                return ios_all_decoration;
            else if (state == PlatFormType.Unity_GOOGLEPLAY)
            {
                return gp_all_decoration;
            }
            else if (state == PlatFormType.Unity_AMAZON)
            {
                return amazon_all_decoration;
            }
            return ios_all_decoration;
        }
    }

    public static string Iapid_ads
    {
        get
        {
            PlatFormType state = getPlatformCode();
            if (state == PlatFormType.Unity_IOS)
                return ios_no_ads;
            else if (state == PlatFormType.Unity_GOOGLEPLAY)
            {
                return gp_no_ads;
            }
            else if (state == PlatFormType.Unity_AMAZON)
            {
                return amazon_no_ads;
            }
            return ios_no_ads;
        }
    }

    public static string Iapid_unlockall
    {
        get
        {
            PlatFormType state = getPlatformCode();
            if (state == PlatFormType.Unity_IOS)
                return ios_full_version;
            else if (state == PlatFormType.Unity_GOOGLEPLAY)
            {
                return gp_full_version;
            }
            else if (state == PlatFormType.Unity_AMAZON)
            {
                return amazon_full_version;
            }
            return ios_full_version;
        }
    }

    public static PlatFormType getPlatformCode()
    {
        // In the Windows or macOS editor this returns Google Play without touching the Android
        // object, so editor runs use the Google Play ids.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            return PlatFormType.Unity_GOOGLEPLAY;
        // Reads the static int field platformCode from the object returned by AndroidHelper; this
        // path runs on every non-editor platform.
        int platformCode = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
        Debug.Log("platformCode---------->" + platformCode);
        // Starts as Google Play. 32 also maps to Google Play and 33 maps to Amazon, while any
        // other code, such as 0, stays Google Play. This method therefore yields only
        // Unity_GOOGLEPLAY or Unity_AMAZON.
        PlatFormType platformState = PlatFormType.Unity_GOOGLEPLAY;
        switch (platformCode)
        {
            case 32:
                platformState = PlatFormType.Unity_GOOGLEPLAY;
                break;
            case 33:
                platformState = PlatFormType.Unity_AMAZON;
                break;
            default:
                break;
        }
        return platformState;
    }
}
