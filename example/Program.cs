// The start: plays the engine's host part for one scene. It builds in code the objects that the
// scene would hold, sets their serialized fields, feeds the input, runs frames and prints what
// the scripts show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The widgets of the hud scene and its two trigger targets.
/// </summary>
public class Hud
{
    /// <summary>
    /// The host keeps these references so it can print, after each frame, what the four health bar
    /// scripts wrote into their widgets. The scripts reach the same objects through the serialized
    /// fields that BuildHud sets.
    /// </summary>
    public UISlider[] Sliders;
    public HealthCircle[] Circles;
    public UIFilledSprite Bar, BarHighlight;
    public UIWidget Dot;
    public GameObject Glow;
    /// <summary>
    /// These are the objects that BuildHud sets as the bars' _onHealthSegmentFull,
    /// _onHealthSegmentEmpty and _onFullHealth targets, so the host can see which script triggered
    /// each one and when.
    /// </summary>
    public TriggerLog Full, Empty;
}

/// <summary>
/// A trigger target of the hud scene: logs and keeps each sender.
/// </summary>
public class TriggerLog : MonoBehaviour
{
    /// <summary>
    /// Every trigger appends its sender, duplicates included and in order, so the host can count
    /// how often each script fired a target.
    /// </summary>
    public readonly List<Object> Senders = new List<Object>();

    /// <summary>
    /// The method is private but still reached: SendMessage finds it by name when
    /// TriggerUtility.Trigger sends "OnTrigger" to this object.
    /// </summary>
    private void OnTrigger(Object sender)
    {
        Senders.Add(sender);
        Debug.Log("Trigger " + name + " from " + sender.GetType().Name);
    }
}

public class Program
{
    public static void Main(string[] args)
    {
        // The invariant culture makes float.Parse of words like "0.5" and the printed floats use a
        // dot as the decimal sign, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var input = args.Skip(1).ToArray();
        // With no arguments the scene name is the empty string, which falls through to the usage
        // line.
        switch (args.Length > 0 ? args[0] : string.Empty)
        {
            case "splash":
                // The word "tv" anywhere after the scene name makes the device a TV. Any other
                // word is ignored.
                Splash(input.Contains("tv"));
                break;
            case "menu":
                Menu(input);
                break;
            case "hud":
                Hud(input);
                break;
            case "loading":
                Loading(input);
                break;
            default:
                Console.WriteLine("scenes: splash [tv] | menu [STAT=AMOUNT | ACHIEVEMENT]... | hud MAX VALUE... | loading PROGRESS...");
                break;
        }
    }

    /// <summary>
    /// This runs at least one frame and keeps going while actions are queued. An action run in one
    /// frame can queue another, which needs a further frame, so the loop ends only when a frame
    /// leaves nothing queued.
    /// </summary>
    public static void RunUntilIdle()
    {
        do
        {
            EngineHost.RunFrame();
        }
        while (EngineHost.Busy);
    }

    /// <summary>
    /// The device's Java side: a TV has no touch, no browser and 2 GiB; a phone has both and 3 GiB.
    /// </summary>
    public static void PlayDevice(bool tv)
    {
        // Device keys are the Java class name, a dot and the member. AndroidJavaClass looks up
        // exactly that string, and any key not set here throws MissingMemberException.
        AndroidJavaClass.Device["com.unity3d.player.UnityPlayer.currentActivity"] = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
        AndroidJavaClass.Device["com.evtevo.TVTools.isTV"] = tv;
        AndroidJavaClass.Device["com.evtevo.TVTools.hasTouch"] = !tv;
        AndroidJavaClass.Device["com.evtevo.TVTools.hasBrowser"] = !tv;
        // The value is a boxed long. 2 << 30 is 2147483648 bytes, which is already past
        // int.MaxValue. A caller must therefore read it as CallStatic<long>, since unboxing to
        // another type throws InvalidCastException.
        AndroidJavaClass.Device["com.evtevo.TVTools.getTotalRam"] = (tv ? 2L : 3L) << 30;
    }

    private static void Splash(bool tv)
    {
        PlayDevice(tv);
        // RunFrame calls Start on the new component before its first Update, so the printout shows
        // what the splash did in that single frame.
        new GameObject("Splash").AddComponent<GoogleNvidiaSplash>();
        EngineHost.RunFrame();
        // Instance adds a GoogleTVHelper on a new object if no script has made one yet.
        var helper = Singleton<GoogleTVHelper>.Instance;
        Console.WriteLine("TV: {0}, touch: {1}, browser: {2}, memory: {3} MB, level loaded: {4}", helper.IsTv,
            helper.HasTouch, helper.HasBrowser, helper.TotalMemory, Application.LoadedLevel);
    }

    public static GameObject StoreButton()
    {
        var button = new GameObject("StoreButton");
        // _url is a private serialized field, so it is set by reflection, as loading the scene
        // would.
        EngineHost.SetField(button.AddComponent<OpenWebpageOnClick>(), "_url", "https://example.com/");
        // SendMessage("OnClick") reaches both components on the button.
        button.AddComponent<GoogleNotSupportedOnClick>();
        return button;
    }

    /// <summary>
    /// Starts GoogleManager. A cloud without achievements first gets the game's, as the Play
    /// console holds them: the ids of GoogleManager's mapping, the counters with their totals.
    /// </summary>
    public static GoogleManager StartGoogle()
    {
        var manager = new GameObject("GoogleManager").AddComponent<GoogleManager>();
        // With no cloud folder set, nothing is seeded. An existing achievements file is left
        // alone, so progress from earlier runs is kept.
        if (GooglePlayCloud.Folder != null && !File.Exists(GooglePlayCloud.AchievementsFile))
        {
            var ids = EngineHost.GetField<Dictionary<string, string>>(manager, "_achievementNameIdMapping");
            // Counters are keyed by achievement name. ToDictionary throws if two stat infos name
            // the same achievement.
            var totals = EngineHost.GetField<Dictionary<Stats, AchievementStatInfo>>(manager, "_statInfos").Values.ToDictionary(o => o.AchievementName, o => o.Total);
            // Each line is "id 0 total False", the layout the Google Play cloud reads back. An
            // achievement with no counter gets total 0.
            File.WriteAllLines(GooglePlayCloud.AchievementsFile,
                ids.Select(o => o.Value + " 0 " + (totals.ContainsKey(o.Key) ? totals[o.Key] : 0) + " False"));
        }

        return manager;
    }

    private static void Menu(string[] input)
    {
        StoreButton().SendMessage("OnClick");
        Console.WriteLine("Opened: " + Application.OpenedUrl);

        var manager = StartGoogle();
        // The handler is added before any frame runs, because the cloud's answers arrive only
        // inside frames and a later subscription could miss them.
        manager.SyncFromCloudReceived += () => Console.WriteLine("SyncFromCloudReceived");
        RunUntilIdle();
        PrintStats();

        foreach (var word in input)
        {
            // A word with exactly one '=' is a stat and any other word is an achievement. For
            // example, "BeatCount=3" calls IncrementStat(Stats.BeatCount, 3f), while "Level_2"
            // unlocks that achievement. Enum.Parse is case-sensitive and throws on an unknown
            // name.
            var stat = word.Split('=');
            if (stat.Length == 2)
            {
                manager.IncrementStat((Stats)Enum.Parse(typeof(Stats), stat[0]), float.Parse(stat[1]));
            }
            else
            {
                manager.UnlockAchievement((Achievement)Enum.Parse(typeof(Achievement), word));
            }
        }

        // The prefs file exists by now: PrintStats called THPlayerPrefs.GetInt, whose first use
        // creates the file when it is missing.
        manager.SaveTHPlayerPrefsToCloud(File.ReadAllText(THPlayerPrefs.FileName));
        if (File.Exists(SaveManager.SaveFileName))
        {
            manager.SaveSaveGameToCloud(File.ReadAllBytes(SaveManager.SaveFileName));
        }

        // A second drain lets the queued saves and their answers finish before the stats are
        // printed again.
        RunUntilIdle();
        PrintStats();
        Object.Destroy(manager.gameObject);
    }

    private static void PrintStats()
    {
        // Each stat is read from the key "stat" plus its name, so BeatCount reads "statBeatCount",
        // with 0 when the key is unset.
        Console.WriteLine("Stats: " + string.Join(", ",
            Enum.GetValues(typeof(Stats)).Cast<Stats>().Select(o => o + " " + THPlayerPrefs.GetInt("stat" + o, 0))));
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // Parenting lets TweenTool.Play and FindChild reach the child from its parent object.
        child.transform.parent = parent.transform;
        return child;
    }

    // A part that the bars play effects on: a stopped tween of each EffectState.
    private static GameObject Effects(GameObject part)
    {
        // Each EffectState value gets one tween whose tweenGroup is the value's number: Active2
        // gives 0 and Unavailable gives 1. The tween stays disabled, so RunFrame skips it, until
        // UITweener.Play enables it.
        foreach (EffectState state in Enum.GetValues(typeof(EffectState)))
        {
            var tween = part.AddComponent<UITweener>();
            tween.tweenGroup = (int)state;
            tween.enabled = false;
        }

        return part;
    }

    /// <summary>
    /// The four health bars, all empty, on a player with maxHealth.
    /// </summary>
    public static Hud BuildHud(int maxHealth)
    {
        // MaxHealthPoints is set before any frame runs, so the bars' Start methods already see it.
        new GameObject("Player").AddComponent<PlayerInteractions>().MaxHealthPoints = maxHealth;
        var hud = new Hud();
        hud.Full = new GameObject("OnFull").AddComponent<TriggerLog>();
        hud.Empty = new GameObject("OnEmpty").AddComponent<TriggerLog>();

        var segments = new GameObject("Segments");
        hud.Sliders = Enumerable.Range(0, 4).Select(o => Effects(Child(segments, "Slider" + o)).AddComponent<UISlider>()).ToArray();
        foreach (var slider in hud.Sliders)
        {
            // The highlight starts inactive, and the hud printout marks a slider with "*" once it
            // is active. FindChild looks it up by this exact name.
            Child(slider.gameObject, "Highlight").SetActive(false);
        }

        var healthbar = segments.AddComponent<Healthbar>();
        // All serialized fields are set before the first RunFrame, as a loaded scene would have
        // them before Start.
        EngineHost.SetField(healthbar, "_sliders", hud.Sliders);
        EngineHost.SetField(healthbar, "_onHealthSegmentFull", hud.Full.gameObject);
        EngineHost.SetField(healthbar, "_onHealthSegmentEmpty", hud.Empty.gameObject);

        var circles = new GameObject("Circles");
        // Each of the five circles is a part carrying the effect tweens, with Circle, Dot and Glow
        // widgets as its children.
        hud.Circles = Enumerable.Range(0, 5).Select(o => Effects(Child(circles, "Circle" + o))).Select(o => new HealthCircle
        {
            Parent = o,
            Circle = Child(o, "Circle").AddComponent<UIWidget>(),
            Dot = Child(o, "Dot").AddComponent<UIWidget>(),
            Glow = Child(o, "Glow").AddComponent<UIWidget>()
        }).ToArray();
        foreach (var circle in hud.Circles)
        {
            // Only the glow starts hidden. Circle and dot keep the widget default alpha of 1.
            circle.Glow.alpha = 0;
        }

        var healthbarNew = circles.AddComponent<HealthbarNew>();
        EngineHost.SetField(healthbarNew, "_circles", hud.Circles);
        EngineHost.SetField(healthbarNew, "_onHealthSegmentFull", hud.Full.gameObject);
        EngineHost.SetField(healthbarNew, "_onHealthSegmentEmpty", hud.Empty.gameObject);

        var filled = new GameObject("Filled");
        hud.Bar = Child(filled, "Bar").AddComponent<UIFilledSprite>();
        hud.BarHighlight = Effects(Child(filled, "Highlight")).AddComponent<UIFilledSprite>();
        // The highlight starts hidden. Both fills start at the UIFilledSprite default of 1.
        hud.BarHighlight.alpha = 0;
        var healthbarNew2 = filled.AddComponent<HealthbarNew2>();
        EngineHost.SetField(healthbarNew2, "_healthBar", hud.Bar);
        EngineHost.SetField(healthbarNew2, "_healthBarHighlight", hud.BarHighlight);

        // Here the effect tweens sit on the bar's own object rather than on a child part.
        var dotBar = Effects(new GameObject("DotBar"));
        hud.Dot = Child(dotBar, "Dot").AddComponent<UIWidget>();
        hud.Glow = Child(dotBar, "Glow");
        hud.Glow.SetActive(false);
        var beatmobile = dotBar.AddComponent<HealthbarBeatmobile>();
        EngineHost.SetField(beatmobile, "_dot", hud.Dot);
        EngineHost.SetField(beatmobile, "_glow", hud.Glow);
        // This bar gets a full-health target only. No empty target is set for it.
        EngineHost.SetField(beatmobile, "_onFullHealth", hud.Full.gameObject);
        return hud;
    }

    private static void Hud(string[] input)
    {
        // The first word is the maximum health. For example, "hud 100 50 0 dead" means a maximum
        // of 100, then health 50, then 0, then death.
        var hud = BuildHud(int.Parse(input[0]));
        var values = PlayerPollingStation.Instance.PlayerValues;
        foreach (var word in input.Skip(1))
        {
            if (word == "dead")
            {
                // "dead" sets only the dead flag, so Health keeps the last value given.
                values.Set(PlayerValuesPollingTypeBool.IsDead, true);
            }
            else
            {
                values.Set(PlayerValuesPollingTypeFloat.Health, float.Parse(word));
            }

            Console.WriteLine("Health " + word);
            // One frame per input value. The first frame also runs every bar's Start.
            EngineHost.RunFrame();
            Console.WriteLine("  Healthbar sliders (* highlighted): " + string.Join(" ", hud.Sliders.Select(o =>
                o.sliderValue + (o.transform.FindChild("Highlight").gameObject.activeSelf ? "*" : ""))));
            Console.WriteLine("  HealthbarNew circles (scale, circle/dot/glow alpha): " + string.Join("  ", hud.Circles.Select(o =>
                string.Format("{0} {1}/{2}/{3}", o.Circle.transform.localScale.x, o.Circle.alpha, o.Dot.alpha, o.Glow.alpha))));
            Console.WriteLine("  HealthbarNew2 fill: bar {0}, highlight {1}", hud.Bar.fillAmount, hud.BarHighlight.fillAmount);
            Console.WriteLine("  HealthbarBeatmobile: dot {0}, glow {1}", hud.Dot.transform.localScale, hud.Glow.activeSelf ? "on" : "off");
        }
    }

    private static void Loading(string[] input)
    {
        var label = new GameObject("Loading").AddComponent<UILabel>();
        label.gameObject.AddComponent<WebPlayerLoading>();
        foreach (var word in input)
        {
            // Only level 1's progress is set. GetStreamProgressForLevel gives 0 for any other
            // level. For example, "loading 0.5 1" prints the label after progress 0.5 and again
            // after progress 1.
            Application.StreamProgress[1] = float.Parse(word);
            EngineHost.RunFrame();
            Console.WriteLine("Label: {0}, level loaded: {1}", label.text, Application.LoadedLevel);
        }
    }
}
