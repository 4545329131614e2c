/*
 * Tests the HUD's health bar variants built by Program.BuildHud: segment sliders, circles, a
 * filled bar with a highlight, and a scaled dot. Each step sets the polled health and runs one
 * frame. Effects are read from which tweens got enabled and from the senders that the Full and
 * Empty triggers record.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests : EngineTest
{
    private readonly Hud _hud;

    public HudTests()
    {
        _hud = Program.BuildHud(100);
    }

    private void Frame(float health)
    {
        PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.Health, health);
        EngineHost.RunFrame();
    }

    // Whether the part's tween of that state has played since the last look.
    private static bool Played(GameObject part, EffectState state)
    {
        // Single throws unless the part has exactly one tween for that state. Disabling the tween
        // after the read means the next look sees only new plays.
        var tween = part.GetComponentsInChildren<UITweener>(true).Single(o => o.tweenGroup == (int)state);
        var played = tween.enabled;
        tween.enabled = false;
        return played;
    }

    private static int Count<T>(TriggerLog trigger)
    {
        return trigger.Senders.OfType<T>().Count();
    }

    [Fact]
    public void SegmentBarFillsFullSlidersAndThePartialOne()
    {
        Frame(60);

        // 100 over four sliders is 25 each, so 60 fills two sliders, leaves the third at 0.4 and
        // the fourth empty. Highlights show only on the full sliders.
        Assert.Equal(new[] { 1, 1, 0.4f, 0 }, _hud.Sliders.Select(o => o.sliderValue));
        Assert.Equal(new[] { true, true, false, false },
            _hud.Sliders.Select(o => o.transform.FindChild("Highlight").gameObject.activeSelf));

        Frame(120);

        Assert.All(_hud.Sliders, o => Assert.Equal(1, o.sliderValue));
        // Health above the total fills every slider and logs no error from Update.
        Assert.DoesNotContain("Healthbar.Update", Log);
    }

    [Fact]
    public void SegmentEffectsFireOnlyWhenASegmentChangesState()
    {
        Frame(100);
        Frame(100);

        Assert.All(_hud.Sliders, o => Assert.True(Played(o.gameObject, EffectState.Active2)));
        // Four senders, not eight: the second frame at 100 changed no segment, so nothing fired
        // again.
        Assert.Equal(4, Count<Healthbar>(_hud.Full));

        Frame(60);
        Frame(60);

        // Going to 60 takes only the third and fourth sliders out of full, so only they play
        // Unavailable and Empty gets two senders.
        Assert.Equal(new[] { false, false, true, true }, _hud.Sliders.Select(o => Played(o.gameObject, EffectState.Unavailable)));
        Assert.False(Played(_hud.Sliders[0].gameObject, EffectState.Active2));
        Assert.Equal(2, Count<Healthbar>(_hud.Empty));
        Assert.Equal(4, Count<Healthbar>(_hud.Full));
    }

    [Fact]
    public void CircleBarShowsGlowScaledCircleAndDots()
    {
        Frame(50);

        // Five circles of 20 each: 50 fills two, which show the glow at scale 40. The third is
        // half full, so its scale is 7 + (40 - 7) * 0.5 = 23.5, and the rest show the dot at 7.
        Assert.Equal(new[] { 40, 40, 23.5f, 7, 7 }, _hud.Circles.Select(o => o.Circle.transform.localScale.x));
        Assert.Equal(new[] { "0/0/1", "0/0/1", "1/0/0", "0/1/0", "0/1/0" },
            _hud.Circles.Select(o => o.Circle.alpha + "/" + o.Dot.alpha + "/" + o.Glow.alpha));
        Assert.Equal(new[] { true, true, false, false, false }, _hud.Circles.Select(o => Played(o.Parent, EffectState.Active2)));

        Frame(30);
        Frame(30);

        // At 30, only the second circle drops from full, so it alone plays Unavailable.
        Assert.Equal(new[] { false, true, false, false, false }, _hud.Circles.Select(o => Played(o.Parent, EffectState.Unavailable)));
        Assert.Equal(1, Count<HealthbarNew>(_hud.Empty));
        Assert.Equal(2, Count<HealthbarNew>(_hud.Full));

        Frame(120);

        Assert.All(_hud.Circles, o => Assert.Equal(1, o.Glow.alpha));
        Assert.DoesNotContain("HealthbarNew.Update", Log);
    }

    [Fact]
    public void FilledBarFollowsHealthIsEmptyWhenDeadAndFlashesOnHeal()
    {
        var highlight = _hud.BarHighlight.gameObject;
        Frame(50);

        Assert.Equal(0.5f, _hud.Bar.fillAmount);
        Assert.Equal(0.5f, _hud.BarHighlight.fillAmount);
        Assert.True(Played(highlight, EffectState.Active2));
        Assert.True(Played(highlight, EffectState.Unavailable));

        _hud.BarHighlight.alpha = 1;
        Frame(70);

        Assert.False(Played(highlight, EffectState.Active2));
        Assert.True(Played(highlight, EffectState.Unavailable));

        // Being dead empties the bar whatever the health, and Unavailable does not play.
        PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsDead, true);
        Frame(70);

        Assert.Equal(0, _hud.Bar.fillAmount);
        Assert.False(Played(highlight, EffectState.Unavailable));
    }

    [Fact]
    public void DotBarScalesGlowsOncePerRefillAndFlashesOnDamage()
    {
        var dotBar = _hud.Dot.transform.parent.gameObject;
        Frame(0);

        Assert.Equal(7, _hud.Dot.transform.localScale.x);

        Frame(100);
        Frame(100);

        // The scale runs from 7 at zero health to 84 at full. The glow and the Full trigger fire
        // once across two full frames, and fire again only after a drop and a refill.
        Assert.Equal(84, _hud.Dot.transform.localScale.x);
        Assert.True(_hud.Glow.activeSelf);
        Assert.True(Played(dotBar, EffectState.Active2));
        Assert.Equal(1, Count<HealthbarBeatmobile>(_hud.Full));

        Frame(50);

        Assert.False(_hud.Glow.activeSelf);
        Assert.True(Played(dotBar, EffectState.Unavailable));

        Frame(100);

        Assert.True(Played(dotBar, EffectState.Active2));
        Assert.Equal(2, Count<HealthbarBeatmobile>(_hud.Full));
    }
}
