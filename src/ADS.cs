/*
 * Lazily created singleton that forwards ad and exit requests from Unity to the Android side. Each
 * public method gets the current activity from the UnityPlayer Java class and calls the Java
 * method of the same name on it, passing the string arguments through unchanged. The using
 * declarations release both Java references when the method returns. Nothing is returned or
 * awaited, so no result comes back through these calls.
 */
using UnityEngine;
public class ADS
{
    private static ADS self = null;
    /// <summary>
    /// A private constructor means the only instance is the one that Instance creates.
    /// </summary>
    private ADS() { }
    public static ADS Instance
    {
        get
        {
            if (self == null)
            {
                self = new ADS();
            }
            return self;    
        }
    }
    public void showVideoADS(string gameName, string callback, string parma) 
    {
        log("-------showVideoADS----------gameName:" + gameName + " , callback:" + callback + " , parma:" + parma);
        using AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showVideoADS",gameName, callback, parma);
    }
    public void showADS(string parma)
    {
        log("-------showADS----------"+parma);
        using AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showADS", parma);
    }

    public void showBannerADS(string parma)
    {
        log("-------showBannerADS----------" + parma);
        using AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showBannerADS", parma);
    }
    public void closeBannerADS(string parma)
    {
        log("-------closeBannerADS----------" + parma);
        using AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("closeBannerADS", parma);
    }

    /// <summary>
    /// Unlike the other calls, exitGame writes no log line.
    /// </summary>
    public void exitGame(string parma) 
    {
        using AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("exitGame", parma);
    }
    public void log(object obj)
    {
        Debug.Log(obj);
    }
}
