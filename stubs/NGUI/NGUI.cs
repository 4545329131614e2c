// Stand-in for the NGUI widget library: plain fields that the scripts set; it draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
}

public class UISlider : MonoBehaviour
{
    public float sliderValue;
}

public class UIFilledSprite : UIWidget
{
    public float fillAmount = 1f;
}

public class UITweener : MonoBehaviour
{
    public int tweenGroup;

    // Nothing animates here, so there is nothing to rewind.
    public void Reset()
    {
    }

    public void Play(bool forward)
    {
        enabled = true;
        Debug.Log("Tween " + gameObject.name + " group " + tweenGroup);
    }
}

public class UILabel : UIWidget
{
    public string text;
}
