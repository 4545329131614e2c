/*
 * Removes the sibling OpenWebpageOnClick in Awake, so a click instead opens the app's store page
 * through a market URL.
 */
using UnityEngine;

public class GoogleNotSupportedOnClick : MonoBehaviour
{
    [SerializeField] private string _packageName = "unity.evtevo.beatbuddy.android";

    private void Awake()
    {
        Destroy(GetComponent<OpenWebpageOnClick>());
    }

    private void OnClick()
    {
        Application.OpenURL("market://details?id=" + _packageName);
    }
}
