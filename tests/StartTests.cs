// The start, the wait animation, the back key and the way back to the mobile app.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// These facts drive the game from its first scene through Start, which loads scene 0 and then
/// checks for a saved session.
/// </summary>
public class StartTests : Play
{
    [Fact]
    public void WithoutASessionTheLoginPageOpens()
    {
        // Play's constructor deletes the prefs file, so there is no stored session.
        Start();
        Assert.Equal("LoginScene", Scene);
        Assert.True(Shown("LoginPage/loginPage"));
    }

    [Fact]
    public void ARememberedSessionOpensTheAvatarCreator()
    {
        Start();
        // Remember me turns on the toggle animation and makes the login store the session.
        Do("LoginPage OnRememberMe");
        Assert.True(Get<Animator>("LoginPage/toggleAnim").GetBool("On"));
        TypeAndLogIn();
        string session = Manager.Instance.sessionID;

        // Resetting the host and restarting the service on its kept state file acts as a second
        // run. The stored session is still valid and skips the login page.
        Host.Reset();
        RestartService();
        Start();
        Assert.Equal("AvatarCreatorScene", Scene);
        Assert.Equal(session, Manager.Instance.sessionID);
        Assert.Equal("0 SP", Text("AvatarCreator/socialPointsAmount"));
        Do("AvatarCreator SelectGender Male");
        Assert.False(Shown("AvatarCreator/errorMsg"));
        Assert.Equal(2, AvatarWheel.Instance.avatars.Count);
    }

    [Theory]
    [InlineData(0.5f, "9:16")]
    [InlineData(0.625f, "10:16")]
    [InlineData(0.66f, "2:3")]
    [InlineData(0.75f, "3:4")]
    [InlineData(0.8f, "4:5")]
    [InlineData(1f, null)]
    public void TheScreensAspectPicksTheViewLayout(float aspect, string layout)
    {
        Camera.main.aspect = aspect;
        Start();
        string[] layouts = { "9:16", "10:16", "2:3", "3:4", "4:5" };
        // The log must hold exactly the expected layout name, once, and no other. For 0.625 that
        // is only "10:16", and for 1 it is none.
        Assert.Equal(layouts.Where(l => l == layout), Host.log.Where(layouts.Contains));
        if (layout == null) return;
        // For example, "3:4" becomes the private fields male_3_4 and female_3_4, and their values
        // must be the very objects used as male and female.
        FieldInfo male = typeof(Manager).GetField("male_" + layout.Replace(':', '_'), BindingFlags.NonPublic | BindingFlags.Instance);
        FieldInfo female = typeof(Manager).GetField("female_" + layout.Replace(':', '_'), BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Same(male.GetValue(Manager.Instance), Manager.Instance.male);
        Assert.Same(female.GetValue(Manager.Instance), Manager.Instance.female);
    }

    [Fact]
    public void TheWaitMessageCyclesItsFramesWhileItIsShown()
    {
        Start();
        Image image = Get<Image>("LoginPage/waitMsg/image");
        var frames = new List<string>();
        Find("LoginPage/waitMsg").SetActive(true);
        // Forty frames are stepped, and a sprite name is recorded each time it changes. The cycle
        // starts at frame 2 and wraps back to frame 1.
        for (int i = 0; i < 40; i++)
        {
            Host.Frame();
            if (image.sprite && (frames.Count == 0 || frames[^1] != image.sprite.name)) frames.Add(image.sprite.name);
        }
        Assert.Equal(new[] { "frame 2", "frame 3", "frame 4", "frame 1" }, frames.Take(4));

        // While hidden, the animation stops, so the sprite stays on its last frame.
        Find("LoginPage/waitMsg").SetActive(false);
        string last = image.sprite.name;
        for (int i = 0; i < 40; i++) Host.Frame();
        Assert.Equal(last, image.sprite.name);
    }

    [Fact]
    public void TheBackKeyOnTheLoginPageAsksToQuit()
    {
        Start();
        // The "key Escape" line acts as the back key.
        Do("key Escape");
        Assert.True(Shown("LoginPage/exitMessage"));
        Do("LoginPage ExitMessagecancel");
        Assert.False(Shown("LoginPage/exitMessage"));
        Do("key Escape", "LoginPage ExitMessageOkay");
        Assert.Contains("Application.Quit", Host.log);
    }

    [Fact]
    public void TheBackKeyInTheAvatarCreatorQuitsOrLogsOut()
    {
        Start();
        // Remember me stores a session, so logging out at the end must remove it.
        Do("LoginPage OnRememberMe");
        TypeAndLogIn();
        Do("key Escape");
        Assert.True(Shown("AvatarCreator/exitMessage"));
        Do("AvatarCreator ExitMessagecancel");
        Assert.False(Shown("AvatarCreator/exitMessage"));
        // Quit is only logged, so the scene stays open for the logout that follows.
        Do("AvatarCreator ExitMessageQuit");
        Assert.Contains("Application.Quit", Host.log);

        Do("AvatarCreator ExitMessageLogOut");
        Assert.Equal("LoginScene", Scene);
        Assert.False(PlayerPrefs.HasKey("Session"));
    }

    [Fact]
    public void BackToTheMobileAppRunsItOrOpensItsStorePage()
    {
        LogIn();
        // With the app not installed, its store page is opened. After the package is added to
        // installedPackages, the app itself is run and no wait message is left open.
        Do("AvatarCreator BackToRalvirelMobile");
        Assert.Contains("Application.OpenURL market://details?id=com.norrovio.yobsnmobilev1", Host.log);

        AndroidNativeUtility.installedPackages.Add("com.norrovio.yobsnmobilev1");
        Do("AvatarCreator BackToRalvirelMobile");
        Assert.Contains("RunPackage com.norrovio.yobsnmobilev1", Host.log);
        Assert.False(Shown("AvatarCreator/pleaseWaitMsg"));
    }
}
