/*
 * Shows health as a row of circles, each covering an equal slice of the maximum. Full circles show
 * their glow at maximum scale. The partly filled circle is scaled by its fraction, and the
 * remaining circles show only their dot. A glow alpha of at least 1 records that the circle was
 * full last frame, so the full and empty effects fire only on state changes.
 */
using UnityEngine;


public class HealthbarNew : MonoBehaviour
{
    [SerializeField]
    private HealthCircle[] _circles;
    [SerializeField]
    private GameObject _onHealthSegmentFull, _onHealthSegmentEmpty;

    private float _healthPerCircle;
    private Vector3 _maxScale = new Vector3(40, 40, 0), _minScale = new Vector3(7, 7, 0);

    private void Start()
    {
        // Integer-valued or fractional, the slice is MaxHealthPoints divided evenly by the number
        // of circles. For example, 80 over four circles gives 20 each.
        _healthPerCircle = PlayerInteractions.Instance.MaxHealthPoints/_circles.Length;
    }

    private void Update()
    {
        var health = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this);

        var currentCircle = 0;
        // With 20 per circle and 50 health, circles 0 and 1 are full, and circle 2 gets half its
        // slice, giving a scale of 23.5 (Lerp from 7 to 40 at 0.5). Circle 3 shows its dot.
        while (health >= _healthPerCircle && currentCircle < _circles.Length)
        {
            var wasFullHealthBeforeUpdate = _circles[currentCircle].Glow.alpha >= 1;
            _circles[currentCircle].Glow.alpha = 1;

            if (!wasFullHealthBeforeUpdate)
            {
                TweenTool.Play(_circles[currentCircle].Parent, (int)EffectState.Active2);
                TriggerUtility.Trigger(_onHealthSegmentFull, this);
            }

            // A full circle keeps maximum scale but has its circle and dot alpha at 0, so only the
            // glow is visible.
            _circles[currentCircle].Circle.transform.localScale = _maxScale;
            health -= _healthPerCircle;

            _circles[currentCircle].Circle.alpha = 0;
            _circles[currentCircle++].Dot.alpha = 0;
        }

        if (health > 0 && currentCircle < _circles.Length)
        {
            var wasFullHealthBeforeUpdate = _circles[currentCircle].Glow.alpha >= 1;

            _circles[currentCircle].Glow.alpha = 0;

            if (wasFullHealthBeforeUpdate)
            {
                TweenTool.Play(_circles[currentCircle].Parent, (int)EffectState.Unavailable);
                TriggerUtility.Trigger(_onHealthSegmentEmpty, this);
            }

            _circles[currentCircle].Circle.transform.localScale = Vector3.Lerp(_minScale, _maxScale,
                health / _healthPerCircle);

            _circles[currentCircle].Circle.alpha = 1;
            _circles[currentCircle++].Dot.alpha = 0;
        }

        while (currentCircle < _circles.Length)
        {
            var wasFullHealthBeforeUpdate = _circles[currentCircle].Glow.alpha >= 1;
            _circles[currentCircle].Glow.alpha = 0;

            if (wasFullHealthBeforeUpdate)
            {
                TweenTool.Play(_circles[currentCircle].Parent, (int)EffectState.Unavailable);
                TriggerUtility.Trigger(_onHealthSegmentEmpty, this);
            }


            // Empty circles reset to minimum scale and show only the dot.
            _circles[currentCircle].Circle.transform.localScale = _minScale;

            _circles[currentCircle].Circle.alpha = 0;
            _circles[currentCircle++].Dot.alpha = 1;
        }
    }
}
