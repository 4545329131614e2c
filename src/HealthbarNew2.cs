/*
 * Fills two sprites with the fraction of maximum health, treating a dead player as having zero
 * health. On any frame where health rises, it plays highlight effects on the highlight sprite.
 */
using System;
using UnityEngine;


public class HealthbarNew2 : MonoBehaviour
{
    [SerializeField] private UIFilledSprite _healthBar;
    [SerializeField] private UIFilledSprite _healthBarHighlight;
  
    private float _maxHealth;
    private float _lastHealth;

    private void Start()
    {
        _maxHealth = PlayerInteractions.Instance.MaxHealthPoints;
    }

    private void Update()
    {
        var health = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this);
        // Death forces the bar to empty, whatever health value is still reported.
        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this))
        {
            health = 0;
        }

        // Only a strict increase counts as a heal. Since _lastHealth starts at 0, any positive
        // health on the first frame counts.
        var healedToAnyValue = health > _lastHealth;
        _lastHealth = health;
        

        var amount = health / _maxHealth;

        _healthBar.fillAmount = amount;
        _healthBarHighlight.fillAmount = amount;

        if (healedToAnyValue)
        {
            // Active2 plays only when the highlight is fully transparent. Unavailable then plays
            // on every heal, including right after Active2.
            if (Math.Abs(_healthBarHighlight.alpha) < float.Epsilon)
            {
                TweenTool.Play(_healthBarHighlight.gameObject, (int)EffectState.Active2);
            }

            TweenTool.Play(_healthBarHighlight.gameObject, (int) EffectState.Unavailable);


        }
    }
}
