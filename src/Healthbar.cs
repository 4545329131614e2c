/*
 * Draws a segmented health bar by splitting health into equal slices, one per slider, and filling
 * the sliders front to back from the current health each frame. Each slider's Highlight child also
 * records whether the slider was full last frame. Because of this, the full and empty effects and
 * triggers fire only on the frame a segment changes state.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// A plain serializable set of widget references for one health circle. HealthbarNew reads Parent,
/// Circle, Dot and Glow from it.
/// </summary>
[System.Serializable]
public class HealthCircle
{
    [SerializeField]
    public GameObject Parent;
    [SerializeField]
    public UIWidget Circle;
    [SerializeField]
    public UIWidget Dot;
    [SerializeField]
    public UIWidget Glow;
}

public class Healthbar : MonoBehaviour
{
    [SerializeField]
    private UISlider[] _sliders;
    [SerializeField]
    private GameObject _onHealthSegmentFull, _onHealthSegmentEmpty;

    private GameObject[] _highlights;
    private float _healthPerSlider;

    private void Start()
    {
        // Each slider covers an equal share. For example, 100 health over 4 sliders gives 25 each.
        // A MaxHealthPoints value that does not divide evenly is truncated, so all sliders are
        // full a little before the maximum.
        _healthPerSlider = PlayerInteractions.Instance.MaxHealthPoints / _sliders.Length;
        // Every slider needs a child named Highlight. Without one, FindChild returns null and
        // reading gameObject throws here.
        _highlights = _sliders.Select(o => o.transform.FindChild("Highlight").gameObject).ToArray();
    }

    private void Update()
    {
        var health = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this);

        // With 25 health per slider, four sliders and 60 health, the first loop fills sliders 0
        // and 1, the partial step sets slider 2 to 0.4, and the last loop empties slider 3.
        var currentSlider = 0;
        // Health above the total of all sliders leaves every slider full.
        while (health >= _healthPerSlider && currentSlider < _sliders.Length)
        {
            var highlight = _highlights[currentSlider];

            var isHighlightAlreadyActive = highlight.activeSelf;
            highlight.SetActive(true);

            if (!isHighlightAlreadyActive)
            {
                TweenTool.Play(_sliders[currentSlider].gameObject, (int)EffectState.Active2);
                TriggerUtility.Trigger(_onHealthSegmentFull, this);
            }

            _sliders[currentSlider++].sliderValue = 1;
            health -= _healthPerSlider;
        }

        // A partly filled segment has its highlight switched off, so it counts as not full and
        // plays the empty effect if it was full before.
        if (health > 0 && currentSlider < _sliders.Length)
        {
            var highlight = _highlights[currentSlider];

            var isHighlightAlreadyActive = highlight.activeSelf;
            highlight.SetActive(false);

            if (isHighlightAlreadyActive)
            {
                TweenTool.Play(_sliders[currentSlider].gameObject, (int)EffectState.Unavailable);
                TriggerUtility.Trigger(_onHealthSegmentEmpty, this);
            }

            _sliders[currentSlider++].sliderValue = health / _healthPerSlider;
        }

        while (currentSlider < _sliders.Length)
        {
            var highlight = _highlights[currentSlider];

            var isHighlightAlreadyActive = highlight.activeSelf;
            highlight.SetActive(false);

            if (isHighlightAlreadyActive)
            {
                TweenTool.Play(_sliders[currentSlider].gameObject, (int)EffectState.Unavailable);
                TriggerUtility.Trigger(_onHealthSegmentEmpty, this);
            }

            _sliders[currentSlider++].sliderValue = 0;
        }
    }
}
