/*
 * Asks an Android Java helper class, once and only in Awake of the kept singleton, whether the
 * device is a TV, has touch input and has a browser, and how much total RAM it has. It caches the
 * four answers. The properties only return those cached values, so they read false and zero on an
 * instance that is not the kept singleton.
 */
using UnityEngine;

public class GoogleTVHelper : Singleton<GoogleTVHelper>
{
    private AndroidJavaClass _tvHelper;
    private bool _isTV;
    private bool _hasTouch;
    private bool _hasBrowser;
    private long _totalMemory;

    public bool IsTv { get { return _isTV; } }
    public bool HasTouch { get { return _hasTouch; } }
    public bool HasBrowser { get { return _hasBrowser; } }
    public long TotalMemory { get { return _totalMemory; } }

    protected override void Awake()
    {
        base.Awake();

        if (_instance == this)
        {
            _tvHelper = new AndroidJavaClass("com.evtevo.TVTools");
            Debug.Log("Android class BReceiver: " + _tvHelper);

            // The using blocks release the Java references to UnityPlayer and the current activity
            // once the calls are done.
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var androidActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    _isTV = _tvHelper.CallStatic<bool>("isTV", androidActivity);
                    _hasTouch = _tvHelper.CallStatic<bool>("hasTouch", androidActivity);
                    _hasBrowser = _tvHelper.CallStatic<bool>("hasBrowser", androidActivity);

                    _totalMemory = _tvHelper.CallStatic<long>("getTotalRam", androidActivity);
                    // Divides by 1024 twice with integer truncation, so 3,000,000,000 becomes
                    // 2861.
                    _totalMemory = _totalMemory / 1024 / 1024;

                    Debug.Log(string.Format("XXXXXXXXX TV: {0}  - Touch: {1}  - Browser: {2}  - RAM: {3}",_isTV, _hasTouch, _hasBrowser, _totalMemory));
                }
            }
        }
    }
}
