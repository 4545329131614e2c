using UnityEngine;

/// <summary>
/// Opens _url when the button is clicked.
/// </summary>
public class OpenWebpageOnClick : MonoBehaviour
{
    [SerializeField] private string _url;

    private void OnClick()
    {
        Application.OpenURL(_url);
    }
}
