/*
 * Drives the pause page, its confirmation dialog and the physics settings page through UI clicks
 * on a level-3 run. The tests check the time scale, which pages are visible, which scene loads
 * after a confirmed dialog, and how slider changes reach the stored prefs and the cycle's physics
 * settings. Each test starts from Play.Level, which resets the engine, loads GameLoader at level 3
 * and runs four seconds, so every click assumes a level already in play.
 */
using UnityEngine;
using Xunit;

/// <summary>The pause and the physics settings page.</summary>
public class PauseTests
{
    static GameManager Game => GameManager.Instance;

    [Fact]
    public void PauseFreezesTimeContinueResumesAndRestartReloadsTheLevel()
    {
        Play.Level(3);
        Play.Click("HUD", "OnPausePressed");
        Assert.Equal(0f, Time.timeScale);
        // Pausing hides the HUD as well as stopping time, and continuing has to restore both.
        Assert.False(Game.m_hud.gameObject.activeSelf);
        Play.Click("PausePage", "OnContinuePressed");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Game.m_hud.gameObject.activeSelf);

        // The application-pause message with "true", sent to the HUD, has to open the pause page
        // just as the pause button does.
        Play.Click("HUD", "OnApplicationPause", "true");
        Assert.True(Play.Find("PausePage").activeSelf);
        Play.Click("PausePage", "OnRestartPressed");
        // Declining closes the dialog without reloading, so the second restart press below has to
        // open the dialog again.
        Play.Click("Dialog", "OnNoPressed");
        Assert.False(Play.Find("Dialog").activeSelf);
        Play.Click("PausePage", "OnRestartPressed");
        Play.Click("Dialog", "OnYesPressed");
        // Confirming a restart puts time back to 1 before the reload, and the 1.2 seconds run
        // below let the same level number load and the rider start running.
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Run(1.2f);
        Assert.Equal("GameLoader", EngineHost.SceneName);
        Assert.Equal(3, Game.m_level.m_levelNo);
        Assert.Equal(Character.eStates.RUN, Game.m_character.CurrentState());
    }

    [Theory]
    [InlineData("OnMenuPressed", IngameDialog.eDialogType.GoToMenu, "MainMenu")]
    [InlineData("OnRestartPressedEndless", IngameDialog.eDialogType.RestartEndless, "GameEndless")]
    public void EachDialogTypeLoadsItsScene(string button, IngameDialog.eDialogType type, string scene)
    {
        Play.Level(3);
        Play.Click("HUD", "OnPausePressed");
        Play.Click("PausePage", button);
        // The pressed button decides the dialog type, and on yes the type alone decides which
        // scene loads.
        Assert.Equal(type, Play.Get<IngameDialog>("Dialog").m_type);
        Play.Click("Dialog", "OnYesPressed");
        EngineHost.Run(1.2f);
        Assert.Equal(scene, EngineHost.SceneName);
    }

    [Fact]
    public void SettingsShowTheStoredValuesAndPlayHandsThemToTheCycle()
    {
        Play.Level(3);
        // This is set before the page opens, so the slider has to show the stored 4 and not a
        // default. Index 1 is the stability factor, the second handler in
        // ResetRestoresEveryDefault.
        Game.StabilityFactor = 4f;
        Play.Click("HUD", "OnPausePressed");
        Play.Click("PausePage", "OnSettingsPressed");
        SettingPage settings = Play.Get<SettingPage>("SettingPage");
        Assert.Equal(4f, settings.m_sliders[1].m_slider.value);
        Assert.Equal("4", settings.m_sliders[1].m_value.text);
        Play.Click("SettingPage", "OnFallAngleChanged", "0.9");
        // The fall-angle handler writes its value to the FallArea prefs key at once, before Play
        // is pressed.
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("FallArea", 0f));
        Play.Click("SettingPage", "OnForceMaxChanged", "25");
        Play.Click("SettingPage", "OnPlayPressed");
        Assert.False(settings.gameObject.activeSelf);
        Assert.True(Play.Find("PausePage").activeSelf);
        Play.Click("PausePage", "OnContinuePressed");
        // Half a second of play lets the cycle take up the stored values: fall angle 0.9 becomes
        // m_maxStabilityAngle, stability 4 becomes m_stabilityFactorBackup and force max 25
        // becomes m_maxForce.
        EngineHost.Run(0.5f);
        Cycle.PhysicsSettings physics = Game.m_cycle.m_settings;
        Assert.Equal(0.9f, physics.m_maxStabilityAngle);
        Assert.Equal(4f, physics.m_stabilityFactorBackup);
        Assert.Equal(25f, physics.m_maxForce);
    }

    [Fact]
    public void ResetRestoresEveryDefault()
    {
        Play.Level(3);
        Play.Click("HUD", "OnPausePressed");
        Play.Click("PausePage", "OnSettingsPressed");
        string[] handlers = { "OnFallAngleChanged", "OnStabilityFactorChanged", "OnSeatCounterPushChanged", "OnSeatCounterPushBackChanged", "OnForceChanged", "OnForceMaxChanged" };
        foreach (string handler in handlers)
        {
            // 99 differs from every default, so the reset below has to change each value.
            Play.Click("SettingPage", handler, "99");
        }
        Play.Click("SettingPage", "OnPlayPressed");
        Play.Click("PausePage", "OnSettingsPressed");
        SettingPage settings = Play.Get<SettingPage>("SettingPage");
        Assert.Equal(99f, Game.ForceMax);

        Play.Click("SettingPage", "OnResetPressed");
        float[] defaults = { Game.FallAreaDefault, Game.StabilityFactorDefault, Game.SeatCounterPushDefault, Game.SeatCounterPushBackDefault, Game.ForceDefault, Game.ForceMaxDefault };
        float[] stored = { Game.FallArea, Game.StabilityFactor, Game.SeatCounterPush, Game.SeatCounterPushBack, Game.Force, Game.ForceMax };
        // Slider i belongs to handler i above, so the reset must restore the stored values and the
        // sliders alike.
        Assert.Equal(defaults, stored);
        for (int i = 0; i < defaults.Length; i++)
        {
            Assert.Equal(defaults[i], settings.m_sliders[i].m_slider.value);
        }
    }
}
