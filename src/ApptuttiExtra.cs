/*
 * Bridges Unity to an Android Java class. Each working method fetches the current Android activity
 * from UnityPlayer's static currentActivity field and passes it to a static method of ExtraAT; the
 * second method also passes a key and an ExtraListener. ExtraListener is a proxy for the Java
 * listener interface, so Java calls to onSuccess or onFailure reach the C# delegates given to its
 * constructor.
 */
using UnityEngine;

public class ApptuttiExtra
{
    public static void Extra_Method_One()
    {
        AndroidJavaClass unity_player_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unity_player_class.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass extra_at_class = new AndroidJavaClass("com.apptutti.sdk.extra.ExtraAT");
        extra_at_class.CallStatic("ext_method_one", activity);
    }

    public static void Extra_Method_Two(string key, ExtraListener extraListener)
    {
        AndroidJavaClass unity_player_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unity_player_class.GetStatic<AndroidJavaObject>("currentActivity");
        
        AndroidJavaClass extra_at_class = new AndroidJavaClass("com.apptutti.sdk.extra.ExtraAT");
        extra_at_class.CallStatic("ext_method_two", activity, key, extraListener);
    }

    public static void Extra_Method_Three()
    {
    }

    public static void Extra_Method_Four()
    {
    }
}

/// <summary>
/// Java invokes these proxy methods by name, so onSuccess and onFailure must keep their exact names
/// and parameter lists.
/// </summary>
public class ExtraListener : AndroidJavaProxy
{
    internal System.Action onSuccessAction;
    internal System.Action<string> onFailureAction;

    public ExtraListener(System.Action onSuccessAction, System.Action<string> onFailureAction)
        : base("com.apptutti.sdk.extra.ExtraListener")
    {
        this.onSuccessAction = onSuccessAction;
        this.onFailureAction = onFailureAction;
    }

    public void onSuccess()
    {
        onSuccessAction();
    }

    public void onFailure(string message)
    {
        onFailureAction(message);
    }
}
