/*
 * Drives the MainMenu scene through its button handlers and checks which GUI pages are active, how
 * they fade, the shop, the hats page and what is stored in PlayerPrefs. Press clicks a handler and
 * runs long enough for the page change to finish before the next assert; the fade test clicks and
 * runs shorter times instead. Play.Start with its second argument true restarts the scene with the
 * stored prefs kept. The launch count, character and language tests use this to check what
 * survives a restart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu, the character shop and the hats through the example's MainMenu scene, then the rules they rest on.
/// </summary>
public class MenuTests
{
    /// <summary>The names of the GUI pages shown (active), in eState order.</summary>
    static string Shown()
    {
        // Pages in the middle of a fade both count, e.g. "MainMenu,Shop" during a switch.
        return string.Join(",", GameManager.Instance.m_guiManager.m_stateObjects.Where(p => p.gameObject.activeSelf).Select(p => p.name));
    }

    static string[] Visible(Transform[] models)
    {
        // The names of the models whose own object is active, in array order.
        return models.Where(m => m.gameObject.activeSelf).Select(m => m.name).ToArray();
    }

    /// <summary>Presses a main-menu button and lets the cross-fade finish.</summary>
    static void Press(string handler, string objectName = "Buttons")
    {
        Play.Click(objectName, handler);
        // The 1.1 seconds are well past the 0.3 seconds within which the fade test sees a switch
        // complete.
        EngineHost.Run(1.1f);
    }

    [Fact]
    public void MenuOpensHelpOnTheFirstLaunchThenTheMainMenuAndItsPiecesMove()
    {
        Play.Start("MainMenu");
        // On the first launch the Help page is shown instead of the main menu.
        Assert.Equal("Help", Shown());
        Assert.Equal(1, GameManager.Instance.LaunchedTimes);
        Transform wheel = Play.Find("HelpWheel").transform;
        Vector3 up = wheel.up;
        EngineHost.Run(0.1f);
        // The help wheel turns within a tenth of a second.
        Assert.True((wheel.up - up).magnitude > 0.01f);

        Press("OnGotItPressed");
        Assert.Equal("MainMenu", Shown());
        Assert.Equal(1f, Play.Get<CanvasGroup>("MainMenu").alpha);
        Press("OnShopPressed");
        Assert.Equal("Shop", Shown());
        Press("OnBackPressed", "GUI");
        Assert.Equal("MainMenu", Shown());
        Assert.Null(Program.Find("Splash"));

        Outline outline = Play.Get<Outline>("PlayButton");
        HashSet<bool> blinks = new HashSet<bool>();
        // Over 20 frames the play button's outline must be seen both on and off.
        for (int i = 0; i < 20; i++)
        {
            EngineHost.Frame();
            blinks.Add(outline.enabled);
        }
        Assert.Equal(2, blinks.Count);

        // No menu button shows About: its button calls the GUI's RequestState directly.
        GameManager.Instance.m_guiManager.RequestState(GuiManager.eState.About);
        Scrollbar bar = Play.Get<ScrollRect>("Credits").verticalScrollbar;
        EngineHost.Run(3.5f);
        // The credits stay at the top (value 1) for the first 3.5 seconds, then scroll down to
        // between 0.5 and 0.99 by five seconds.
        Assert.Equal(1f, bar.value);
        EngineHost.Run(1.5f);
        Assert.InRange(bar.value, 0.5f, 0.99f);

        // Restarting with the prefs kept skips Help, counts a second launch and hides the logo.
        Play.Start("MainMenu", true);
        Assert.Equal("MainMenu", Shown());
        Assert.Equal(2, GameManager.Instance.LaunchedTimes);
        Assert.False(Play.Find("Logo").activeSelf);
    }

    [Fact]
    public void ShopBuysACharacterPlaysItsAnimatorAndGoesBack()
    {
        Play.Start("MainMenu");
        Assert.Equal(Character.eCharacterType.Cow, GameManager.Instance.CurrentCharacter);
        Press("OnGotItPressed");
        Press("OnShopPressed");
        Shop shop = Play.Get<Shop>("Shop");
        // Paging to "0 2" shows only the pig model and the platform.
        Play.Click("Shop", "OnPageReach", "0 2");
        Assert.Equal(new[] { "ShopPig" }, Visible(shop.m_characters));
        Assert.True(shop.m_platform.gameObject.activeSelf);

        // Buying character 3 stores it, sets the sheep's animator to state 1 and shows the sheep
        // on the Levels page.
        shop.OnBuyButton(3);
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentCharacter"));
        Assert.Equal(1, Play.Get<Animator>("ShopSheep").GetInteger("State"));
        Assert.Equal(new[] { "LevelsSheep" }, Visible(Play.Get<GuiLevel>("Levels").m_characters));
        // The shop keeps its page and state 1 past 1.4 seconds; by 2.7 seconds the animator is
        // back at 0 and the main menu is shown.
        EngineHost.Run(1.4f);
        Assert.Equal(1, Play.Get<Animator>("ShopSheep").GetInteger("State"));
        Assert.Equal("Shop", Shown());
        EngineHost.Run(1.3f);
        Assert.Equal(0, Play.Get<Animator>("ShopSheep").GetInteger("State"));
        Assert.Equal("MainMenu", Shown());
    }

    [Fact]
    public void FirstLaunchSetsTheDefaultCharacterOnlyWhileLevel4IsLocked()
    {
        Play.Start("MainMenu");
        GameManager.Instance.CurrentCharacter = Character.eCharacterType.Bull;
        // While Locked4 isn't set to 0, a restart sets the character back to Cow; once Locked4 is
        // 0, the chosen Bull is kept.
        Play.Start("MainMenu", true);
        Assert.Equal(Character.eCharacterType.Cow, GameManager.Instance.CurrentCharacter);

        PlayerPrefs.SetInt("Locked4", 0);
        GameManager.Instance.CurrentCharacter = Character.eCharacterType.Bull;
        Play.Start("MainMenu", true);
        Assert.Equal(Character.eCharacterType.Bull, GameManager.Instance.CurrentCharacter);
    }

    [Fact]
    public void HatCardsShowTheirStateAndAnUnlockedHatIsSelected()
    {
        Play.Start("MainMenu");
        // A value of 0 unlocks hats 1 and 2; hat 0 stays locked, and its card names the level that
        // unlocks it.
        PlayerPrefs.SetInt("HatLock1", 0);
        PlayerPrefs.SetInt("HatLock2", 0);
        Press("OnGotItPressed");
        Press("OnHatsPressed");
        Assert.Equal("Unlocks in\nlevel2", Play.Get<Text>("Hat0Text").text);
        Assert.True(Play.Find("Hat0Locked").activeSelf);
        Assert.Equal("Select", Play.Get<Text>("Hat1Text").text);
        Assert.False(Play.Find("Hat1Locked").activeSelf);
        Toggle autoSwitch = Play.Get<Toggle>("AutoSwitch");
        Assert.True(autoSwitch.isOn);

        // Selecting hat 2 stores it, turns auto-switch off and goes back to the main menu.
        Press("OnSelect", "Hat2");
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentHat"));
        Assert.False(autoSwitch.isOn);
        Assert.False(GameManager.Instance.AutoSwitchHats);
        Assert.Equal("MainMenu", Shown());

        Press("OnHatsPressed");
        Assert.Equal("Select", Play.Get<Text>("Hat1Text").text);
        Assert.Equal("Selected", Play.Get<Text>("Hat2Text").text);
        // The toggle turns auto-switch back on and stores it as 1.
        Play.Click("AutoSwitch", "OnToggleAutoSwitch");
        Assert.True(autoSwitch.isOn);
        Assert.Equal(1, PlayerPrefs.GetInt("AutoSwitchHats"));
    }

    [Fact]
    public void ALockedHatIsRefusedWithTheErrorSound()
    {
        Play.Start("MainMenu");
        Press("OnHatsPressed");
        Assert.False(Play.Get<AudioSource>("Error").isPlaying);
        // A locked hat plays the error sound and writes no prefs, and the Hats page stays.
        Play.Click("Hat0", "OnSelect");
        Assert.True(Play.Get<AudioSource>("Error").isPlaying);
        Assert.False(PlayerPrefs.HasKey("CurrentHat"));
        Assert.False(PlayerPrefs.HasKey("AutoSwitchHats"));
        EngineHost.Run(1.1f);
        Assert.Equal("Hats", Shown());
    }

    [Fact]
    public void BackReturnsOnlyOneLevel()
    {
        Play.Start("MainMenu");
        // Back on the first page has nothing to return to, so Help stays.
        Press("OnBackPressed", "GUI");
        Assert.Equal("Help", Shown());
        Press("OnGotItPressed");
        Press("OnPlayPressed");
        Press("OnShopPressed");
        // Only the last page is remembered: Back from Shop gives Levels, and a second Back returns
        // to Shop, not to the main menu.
        Press("OnBackPressed", "GUI");
        Assert.Equal("Levels", Shown());
        Press("OnBackPressed", "GUI");
        Assert.Equal("Shop", Shown());
    }

    [Fact]
    public void TheOldPageFadesOutAndIsHiddenOnlyAtZero()
    {
        Play.Start("MainMenu");
        Press("OnGotItPressed");
        CanvasGroup menu = Play.Get<CanvasGroup>("MainMenu");
        CanvasGroup shop = Play.Get<CanvasGroup>("Shop");
        Play.Click("Buttons", "OnShopPressed");
        // A tenth of a second into the switch, both pages are shown at about half alpha.
        EngineHost.Run(0.1f);
        Assert.Equal("MainMenu,Shop", Shown());
        Assert.InRange(menu.alpha, 0.4f, 0.6f);
        Assert.InRange(shop.alpha, 0.4f, 0.6f);
        // By 0.3 seconds the old page has reached alpha 0, and only then is it hidden.
        EngineHost.Run(0.2f);
        Assert.Equal("Shop", Shown());
        Assert.Equal(0f, menu.alpha);
        Assert.Equal(1f, shop.alpha);
    }

    [Fact]
    public void TheLanguageStepsToGermanWrapsToEnglishAndIsStored()
    {
        Play.Start("MainMenu");
        // Each press steps the language: from English to German, then wrapping back to English.
        Play.Click("Buttons", "OnLanguagePressed");
        Assert.Equal(GameManager.eLanguage.German, GameManager.Instance.Language);
        Play.Click("Buttons", "OnLanguagePressed");
        Assert.Equal(GameManager.eLanguage.English, GameManager.Instance.Language);
        Play.Click("Buttons", "OnLanguagePressed");
        // A third press sets German, and a restart with the prefs kept reads it back.
        Play.Start("MainMenu", true);
        Assert.Equal(GameManager.eLanguage.German, GameManager.Instance.Language);
    }
}
