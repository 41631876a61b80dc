/*
 * Plays numbered levels of the GameLoader scene, either through the menu buttons or directly
 * through Play.Level, and drives them with EngineHost frames, keys and screen presses. The asserts
 * read the rider's state, the cycle's supports, wheel and seat, the HUD's star slots and its win
 * and lost pages, and the stars and hats stored in PlayerPrefs. Several tests send contact
 * messages to the Wheel, in place of physics, to pick up stars or reach the jewel.
 */
using UnityEngine;
using Xunit;

/// <summary>Playing a level: the ride, the finish and the stars.</summary>
public class LevelTests
{
    static GameManager Game => GameManager.Instance;

    [Fact]
    public void LevelButtonLoadsTheLevelAndTheRiderGetsOnTheCycle()
    {
        Play.Start("MainMenu");
        Play.Click("Buttons", "OnPlayPressed");
        Play.Click("Buttons", "OnLevelPressed", "3");
        // The 1.2 seconds cover the fade and the loading of GameLoader at level 3.
        EngineHost.Run(1.2f);
        Assert.Equal("GameLoader", EngineHost.SceneName);
        Assert.Equal(3, Game.m_level.m_levelNo);
        Play.Find("Floor3(Clone)");
        Assert.Equal("CartoonCow(Clone)", Game.m_character.name);
        // The jewel's first child is hidden and its second holds the hat 2 model, the hat that
        // winning level 3 unlocks in the jewel test below.
        Transform jewel = Game.m_lastBlock.m_jewel;
        Assert.False(jewel.GetChild(0).gameObject.activeSelf);
        Assert.Equal("Hat2(Clone)", jewel.GetChild(1).name);
        Assert.True(Play.Find("Message3").activeInHierarchy);
        // The rider runs to the cycle first and is riding within four seconds.
        Assert.Equal(Character.eStates.RUN, Game.m_character.CurrentState());
        EngineHost.Run(4f);
        Assert.Equal(Character.eStates.RIDE, Game.m_character.CurrentState());
        Assert.True(Game.m_cycle.m_active);
    }

    /// <summary>
    /// Columns: front and rear support wheels shown at the start, then front and rear supports
    /// still enabled after 2.5 seconds; level 1 drops its front support, level 2 starts with the
    /// rear only and drops it, level 3 has none.
    /// </summary>
    [Theory]
    [InlineData(0, true, true, true, true)]
    [InlineData(1, true, true, false, true)]
    [InlineData(2, false, true, false, false)]
    [InlineData(3, false, false, false, false)]
    public void SupportsFollowTheLevel(int level, bool front, bool rear, bool frontAfter, bool rearAfter)
    {
        Play.Level(level);
        Cycle.Supporters[] supports = Game.m_cycle.m_supporters;
        Assert.Equal(front, supports[0].m_wheelRB.gameObject.activeSelf);
        Assert.Equal(rear, supports[1].m_wheelRB.gameObject.activeSelf);
        EngineHost.Run(2.5f);
        Assert.Equal(frontAfter, supports[0].Enabled());
        Assert.Equal(rearAfter, supports[1].Enabled());
    }

    [Fact]
    public void LeaningPushesTheWheelAndTiltingTooFarFalls()
    {
        Play.Level(3);
        Cycle cycle = Game.m_cycle;
        float z = cycle.m_wheel.position.z;
        // Holding D for 0.3 seconds pushes the wheel forward and turns the seat with negative
        // angular velocity about x.
        EngineHost.SetKey(KeyCode.D, true);
        EngineHost.Run(0.3f);
        EngineHost.SetKey(KeyCode.D, false);
        Assert.True(cycle.m_wheel.position.z > z);
        Assert.True(cycle.m_seatRigidbody.angularVelocity.x < 0f);
        // A press at (100, 300) held for half a second sets the wheel rolling backwards.
        EngineHost.SetPress(true, new Vector2(100f, 300f));
        EngineHost.Run(0.5f);
        EngineHost.SetPress(false, Vector2.zero);
        Assert.True(cycle.m_wheelRigidbody.velocity.z < 0f);
        float distance = (Game.m_lastBlock.m_jewel.position - cycle.m_wheel.position).magnitude;
        // Music volume rises by 0.05 per unit of distance to the jewel and is capped at 1; e.g. 12
        // units give 0.6, and 20 or more give 1.
        Assert.Equal(Mathf.Clamp01(distance * 0.05f), Play.Get<AudioSource>("Music").volume, 2);

        // Holding D for three seconds tips the cycle too far; the lost page follows within two
        // more seconds and the music stops.
        EngineHost.SetKey(KeyCode.D, true);
        EngineHost.Run(3f);
        Assert.Equal(Character.eStates.FALL, Game.m_character.CurrentState());
        EngineHost.Run(2f);
        Assert.True(Game.m_hud.m_lostPage.gameObject.activeSelf);
        Assert.False(Play.Get<AudioSource>("Music").isPlaying);
    }

    [Fact]
    public void FallComesOnlyPastTheFallAngleAndAResetPutsTheRollingColliderBack()
    {
        Play.Level(3);
        Cycle cycle = Game.m_cycle;
        // A 30-degree tilt forward stays upright, while -34 degrees falls, and the fall is
        // recorded as backwards.
        cycle.m_seat.rotation = Quaternion.Euler(30f, 0f, 0f);
        EngineHost.Frame();
        Assert.False(cycle.m_falling);
        cycle.m_seat.rotation = Quaternion.Euler(-34f, 0f, 0f);
        EngineHost.Frame();
        Assert.True(cycle.m_falling);
        Assert.Equal(Cycle.eSide.Backwards, cycle.m_fallDirection);
        // Resetting the level turns the wheel's sphere collider back on and its mesh collider off.
        Game.m_level.Reset();
        Assert.True(cycle.m_wheel.GetComponent<SphereCollider>().enabled);
        Assert.False(cycle.m_wheel.GetComponent<MeshCollider>().enabled);
    }

    [Fact]
    public void KeysVAndCPopTheSupports()
    {
        Play.Level(0);
        // The level 0 message is dismissed first; each key is then held for one frame and released
        // for one frame.
        Play.Click("InfoMessage", "OnPressedLevel0");
        EngineHost.Run(3f);
        foreach (KeyCode key in new[] { KeyCode.V, KeyCode.C })
        {
            EngineHost.SetKey(key, true);
            EngineHost.Frame();
            EngineHost.SetKey(key, false);
            EngineHost.Frame();
        }
        Assert.False(Game.m_cycle.m_supporters[0].Enabled());
        Assert.False(Game.m_cycle.m_supporters[1].Enabled());
    }

    [Fact]
    public void ReachingTheJewelWinsAndNextLevelLoadsTheNextOne()
    {
        Play.Level(3);
        // The star is picked up before the jewel, so the win stores one star for level 3.
        Play.Send("Wheel", "OnTriggerEnter", "Star0");
        Play.Send("Wheel", "OnTriggerEnter", "Jewel");
        Assert.Equal(Character.eStates.JUMP_OFF, Game.m_character.CurrentState());
        // The fallback values make a missing key fail: a missing star count reads 0, a missing hat
        // lock reads 1 (locked) and a missing current hat reads -1.
        Assert.Equal(1, PlayerPrefs.GetInt("StarsGained3", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("HatLock2", 1));
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentHat", -1));
        // Eight seconds take the rider from jumping off to picking up the jewel, with the win page
        // up; touching the jewel again doesn't restart the sequence.
        EngineHost.Run(8f);
        Assert.Equal(Character.eStates.PICK_JEWEL, Game.m_character.CurrentState());
        Assert.True(Game.m_hud.m_winPage.gameObject.activeSelf);
        Play.Send("Wheel", "OnTriggerEnter", "Jewel");
        Assert.Equal(Character.eStates.PICK_JEWEL, Game.m_character.CurrentState());

        // Next level loads level 4 after the 1.2-second transition.
        Play.Click("WinPage", "OnNextLevel");
        EngineHost.Run(1.2f);
        Assert.Equal(4, Game.m_level.m_levelNo);
    }

    [Fact]
    public void WinningKeepsABetterStarCountAndTheHatWhenAutoSwitchIsOff()
    {
        Play.Level(3);
        // The two stars already stored beat the one picked up now and are kept; with auto-switch
        // off, hat 2 is unlocked but hat 5 stays selected.
        PlayerPrefs.SetInt("StarsGained3", 2);
        PlayerPrefs.SetInt("CurrentHat", 5);
        Game.AutoSwitchHats = false;
        Play.Send("Wheel", "OnTriggerEnter", "Star0");
        Play.Send("Wheel", "OnTriggerEnter", "Jewel");
        Assert.Equal(2, PlayerPrefs.GetInt("StarsGained3", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("HatLock2", 1));
        Assert.Equal(5, PlayerPrefs.GetInt("CurrentHat", -1));
    }

    [Fact]
    public void StarPickedFliesOffAndATimedOutStarPopsTheLastSlot()
    {
        Play.Level(3);
        Star star = Play.Get<Star>("Star0");
        // The star's timer has started counting down; its colour is (1, fill, fill), e.g. a fill
        // of 0.5 gives (1, 0.5, 0.5), going from white toward red.
        Assert.True(star.m_timerImage.fillAmount < 1f);
        Assert.Equal(new Color(1f, star.m_timerImage.fillAmount, star.m_timerImage.fillAmount), star.m_timerImage.color);
        Play.Send("Wheel", "OnTriggerEnter", "Star0");
        Assert.True(Game.m_hud.m_stars[0].gameObject.activeSelf);
        EngineHost.Run(0.5f);
        // Unity's == reports a destroyed object as null, so this checks that the star was
        // destroyed within half a second.
        Assert.True(star == null);

        Rigidbody late = Play.Get<Rigidbody>("Star1");
        // Star1, left alone for 17 seconds, times out: it drops (no longer kinematic), and the
        // HUD's last slot, index 2, is hidden while slot 1 stays.
        EngineHost.Run(17f);
        Assert.False(late.isKinematic);
        Assert.False(Game.m_hud.m_starsBase[2].gameObject.activeSelf);
        Assert.True(Game.m_hud.m_starsBase[1].gameObject.activeSelf);
    }

    [Fact]
    public void PopStarTakesSlotsFromTheLastAndNotWhileTheHudIsHidden()
    {
        Play.Level(3);
        HUD hud = Game.m_hud;
        // Two pops hide slot 2 and then slot 1; slot 0 remains.
        hud.PopStar();
        hud.PopStar();
        Assert.False(hud.m_starsBase[1].gameObject.activeSelf);
        Assert.True(hud.m_starsBase[0].gameObject.activeSelf);
        EngineHost.Run(3f);
        Assert.True(hud.m_starsBase[0].localPosition.x > -20f);
        // After the pause button, PopStar leaves slot 0 shown.
        hud.OnPausePressed();
        hud.PopStar();
        Assert.True(hud.m_starsBase[0].gameObject.activeSelf);
    }
}
