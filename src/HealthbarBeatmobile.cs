/*
 * Shows health as a single dot whose scale grows with the health fraction, and plays a hit effect
 * on any drop in health. When health reaches the maximum, it switches a glow on and fires an
 * effect and a trigger.
 */
using UnityEngine;

public class HealthbarBeatmobile : MonoBehaviour
{
    [SerializeField]
    private UIWidget _dot;
    [SerializeField]
    private GameObject _glow, _onFullHealth;

    private Vector3 _maxScale = new Vector3(84, 84, 0), _minScale = new Vector3(7, 7, 0);

    private float _lastHealth;

    private void Update()
    {
        var health = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this);
        // _lastHealth starts at 0, so the first frame never counts as a drop.
        if (health < _lastHealth)
        {
            TweenTool.Play(gameObject, (int)EffectState.Unavailable);
        }

        _lastHealth = health;
        var amount = health / PlayerInteractions.Instance.MaxHealthPoints;
        // The glow's active state records full health from the previous frame, so the full-health
        // effect fires only on the frame health first reaches the maximum.
        var wasFullHealthBeforeUpdate = _glow.activeSelf;

        if (amount >= 1)
        {
            _glow.SetActive(true);
            if (!wasFullHealthBeforeUpdate)
            {
                TweenTool.Play(gameObject, (int)EffectState.Active2);
                TriggerUtility.Trigger(_onFullHealth, this);
            }
        }
        else if (wasFullHealthBeforeUpdate)
        {
            _glow.SetActive(false);
        }

        // Vector3.Lerp clamps amount to 0..1. With a maximum of 100 and 50 health, the scale is
        // 45.5 on x and y.
        _dot.transform.localScale = Vector3.Lerp(_minScale, _maxScale, amount);
    }
}
