/*
 * Checks device-dependent scripts on scenes built by Program or by hand: the TV helper's cached
 * device answers, the splash that plays a movie only on TV before the menu, the store and webpage
 * buttons, and the web player's loading label.
 */
using UnityEngine;
using Xunit;

public class DeviceTests : EngineTest
{
    [Fact]
    public void TvHelperReadsTheDeviceOnceInMegabytes()
    {
        Program.PlayDevice(true);

        var helper = Singleton<GoogleTVHelper>.Instance;
        // Changing the device answer after the helper exists must not change IsTv, which shows
        // that the helper read the device only once.
        AndroidJavaClass.Device["com.evtevo.TVTools.isTV"] = false;

        Assert.True(Singleton<GoogleTVHelper>.Instance.IsTv);
        Assert.False(helper.HasTouch);
        Assert.False(helper.HasBrowser);
        Assert.Equal(2048, helper.TotalMemory);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SplashPlaysTheMovieOnlyOnTvAndThenLoadsTheMenu(bool tv)
    {
        Program.PlayDevice(tv);

        new GameObject("Splash").AddComponent<GoogleNvidiaSplash>();
        EngineHost.RunFrame();

        Assert.Equal(tv, Log.Contains("PlayFullScreenMovie nvidiasplash.mp4"));
        Assert.Equal("Level_Menu_new", Application.LoadedLevel);
    }

    [Fact]
    public void StoreButtonOpensOnlyTheStorePage()
    {
        var button = Program.StoreButton();
        EngineHost.SetField(button.GetComponent<GoogleNotSupportedOnClick>(), "_packageName", "com.example.game");
        new GameObject("Webpage").AddComponent<OpenWebpageOnClick>();

        button.SendMessage("OnClick");

        // The button's object has no webpage component, and SendMessage reaches only that object's
        // own components, so the separate Webpage object never opens its page and only the store
        // link opens.
        Assert.Null(button.GetComponent<OpenWebpageOnClick>());
        Assert.Equal("market://details?id=com.example.game", Application.OpenedUrl);
        Assert.DoesNotContain("https://example.com/", Log);

        var webpage = new GameObject("Webpage");
        EngineHost.SetField(webpage.AddComponent<OpenWebpageOnClick>(), "_url", "https://example.com/page");
        webpage.SendMessage("OnClick");

        Assert.Equal("https://example.com/page", Application.OpenedUrl);
    }

    [Fact]
    public void WebPlayerShowsProgressUntilLevelOneCanLoad()
    {
        var label = new GameObject("Loading").AddComponent<UILabel>();
        label.gameObject.AddComponent<WebPlayerLoading>();

        // A stream progress of 0.42 for level 1 shows as 42% and loads nothing; at 1 the level
        // named 1 loads.
        Application.StreamProgress[1] = 0.42f;
        EngineHost.RunFrame();

        Assert.Equal("42%", label.text);
        Assert.Null(Application.LoadedLevel);

        Application.StreamProgress[1] = 1;
        EngineHost.RunFrame();

        Assert.Equal("1", Application.LoadedLevel);
    }
}
