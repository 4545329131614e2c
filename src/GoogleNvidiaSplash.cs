/*
 * On start, plays a full-screen splash movie only when GoogleTVHelper reports the device as a TV;
 * any input cancels the movie.
 */
using UnityEngine;

public class GoogleNvidiaSplash : MonoBehaviour
{
    private void Start()
    {
        Debug.Log("Google TV: " + Singleton<GoogleTVHelper>.Instance.IsTv);
        if (Singleton<GoogleTVHelper>.Instance.IsTv)
        {
            var result = Handheld.PlayFullScreenMovie("nvidiasplash.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput,
                    FullScreenMovieScalingMode.AspectFit);
            Debug.Log("XXXXX RESULT: " + result);
        }

        // Reached on every device, so the menu scene loads whether or not the movie played.
        Application.LoadLevel("Level_Menu_new");
    }
}
