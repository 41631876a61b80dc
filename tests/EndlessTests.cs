/*
 * Drives the GameEndless scene frame by frame through Play and EngineHost, and checks the endless
 * loader, the HUD and the endless goals. The static properties read GameManager.Instance again on
 * every use, so they follow each newly started scene. Most tests call StartRiding first and then
 * move the rider with MoveTo, which also steps one frame so the loader and the goals see the new
 * position. Touch and Play.Send deliver to the Wheel object the contact messages the physics
 * engine would report. Loaded reaches the loader's private patch list through reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using PT = LevelLoaderEndless.ePatchTypes;

/// <summary>
/// The endless road and its goals through the example's GameEndless scene, then the rules they rest on.
/// </summary>
public class EndlessTests
{
    static GameManager Game => GameManager.Instance;
    static LevelLoaderEndless Loader => Object.FindObjectOfType<LevelLoaderEndless>();
    static Transform Rider => Game.m_character.m_transform;
    static HUD Hud => Game.m_hud;
    static int Met => Game.m_achievementManager.m_achievedCount;

    /// <summary>
    /// GetValue hands back a reference to the list the field holds at that moment; the road test
    /// reads it once and checks it again after every move.
    /// </summary>
    static List<Patch> Loaded() => (List<Patch>)typeof(LevelLoaderEndless).GetField("m_loadedPatches", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Loader);

    /// <summary>The scene until the rider sits on the cycle; then the cycle's physics stops, so only the test moves the rider.</summary>
    static void StartRiding(bool keepPrefs = false)
    {
        // Seeding the engine's random generator makes each run draw the same road and traps.
        Random.InitState(7);
        Play.Start("GameEndless", keepPrefs);
        EngineHost.Frame();
        // Waits at most 500 frames for the RIDE state; if it never comes, the loop simply ends and
        // the later asserts fail instead.
        for (int i = 0; i < 500 && Game.m_character.CurrentState() != Character.eStates.RIDE; i++) EngineHost.Frame();
        Game.m_cycle.DeactivatePhysics();
    }

    static void MoveTo(float z)
    {
        // x is set to 0 and y is kept, so only the distance along the road is chosen; the frame
        // that follows lets the loader and the goals react.
        Rider.position = new Vector3(0f, Rider.position.y, z);
        EngineHost.Frame();
    }

    static void Touch(string message, GameObject other)
    {
        Collider collider = other.GetComponent<Collider>();
        // OnCollision handlers take a Collision, so the collider is wrapped in one; OnTrigger
        // handlers take the Collider itself, e.g. "OnTriggerExit" with a shocker passes the
        // shocker's collider.
        Play.Find("Wheel").SendMessage(message, message.StartsWith("OnCollision") ? new Collision(collider) : (object)collider);
        EngineHost.Frame();
    }

    /// <summary>
    /// Takes the first two objects with that name in EngineHost.Objects order, or fewer if fewer
    /// exist.
    /// </summary>
    static GameObject[] Two(string name) => EngineHost.Objects.Where(o => o.name == name).Take(2).ToArray();

    [Fact]
    public void EndlessLaysPatchesAheadCountsDistanceAndCoinsAndTheNextRunStartsAtTheBestSign()
    {
        Random.InitState(7);
        Play.Start("MainMenu");
        Play.Click("Buttons", "OnEndlessPressed");
        // The 1.1 seconds let the menu's fade finish, so the scene switch has happened.
        EngineHost.Run(1.1f);
        Assert.Equal("GameEndless", EngineHost.SceneName);
        EngineHost.Run(3f);
        Assert.Equal(Character.eStates.RIDE, Game.m_character.CurrentState());
        // The loader keeps the current patch at least 12 units ahead of the rider.
        Assert.True(Loader.m_currentPatch.transform.position.z - Rider.position.z >= 12f);
        // The shown distance is the rider's z minus 0.2; e.g. z 12.37 gives 12.17, whose floor is
        // 12 and whose tenths are 1, so the two labels together read 12.1.
        float distance = Rider.position.z - 0.2f;
        Assert.Equal(Mathf.Floor(distance) + "." + Mathf.Floor((distance % 1f) * 10f), Hud.m_distanceLabel.text + Hud.m_distanceDecimalLabel.text);
        Play.Send("Wheel", "OnTriggerEnter", "Coin0");
        Assert.Equal("1", Hud.m_coins.text);
        Assert.True(Hud.m_bestLabel.activeSelf);

        // Hitting the floor ends the run, and the distance ridden so far, above 1 here, becomes
        // the stored best.
        Play.Send("Wheel", "OnCollisionEnter", "Floor0");
        float best = Game.BestDistance;
        Assert.True(best > 1f);
        EngineHost.Run(2f);
        Assert.True(Hud.m_lostPage.gameObject.activeSelf);

        // Restarting with the prefs kept puts the BestSign at exactly the best distance, and the
        // best label starts hidden.
        Play.Start("GameEndless", true);
        Assert.Equal(best, Play.Find("BestSign").transform.position.z);
        Assert.False(Play.Find("BestLabel").activeSelf);
    }

    [Fact]
    public void EndlessGoalsAreMetFromWhatTheWheelTouchesAndTheDistancesRidden()
    {
        StartRiding();
        // All three coins together meet a single goal.
        foreach (string coin in new[] { "Coin0", "Coin1", "Coin2" }) Play.Send("Wheel", "OnTriggerEnter", coin);
        Assert.Equal(1, Met);
        // Leaving two shockers, then hitting two pendulum slabs and two moving slabs, meet three
        // more goals between them.
        foreach (GameObject shocker in Two("Shocker")) Touch("OnTriggerExit", shocker);
        foreach (GameObject slab in Two("PendulumSlab").Concat(Two("MovingSlab"))) Touch("OnCollisionEnter", slab);
        Assert.Equal(4, Met);
        // Riding to 50.5 meets the distance goal; dropping back to 48 is 2.5 units of reverse,
        // which meets the sixth.
        MoveTo(50.5f);
        Assert.Equal(5, Met);
        MoveTo(48f);
        Assert.Contains("Log: Endless goal met: 6 of 6", EngineHost.Logs);
    }

    [Fact]
    public void TheRoadIsLaidEndToEndTiltedWithinRangeRecyclesTheOldestPairPastEightGrowsADryPoolAndLeapfrogsTheFloors()
    {
        StartRiding();
        // Every pooled patch, inactive ones included, gets a 5-degree range, so the tilt check
        // below has a known bound.
        foreach (Patch pooled in Loader.GetComponentsInChildren<Patch>(true)) pooled.m_rotationRange = 5f;
        List<Patch> loaded = Loaded();
        for (float z = 2f; z < 210f; z += 2f)
        {
            List<Patch> before = loaded.ToList();
            MoveTo(z);
            Assert.True(loaded.Count <= 8 && Loader.m_currentPatch.transform.position.z - z >= 12f);
            // up.y is the cosine of the patch's tilt from vertical; requiring at least cos 5.01°
            // allows 5 degrees plus a little rounding.
            Assert.All(loaded, p => Assert.True(p.transform.up.y >= System.Math.Cos(5.01 * System.Math.PI / 180)));
            Assert.All(loaded, p => Assert.True(p.gameObject.activeSelf));
            // Each patch must start where the previous patch's m_end is, to three decimal places.
            for (int i = 1; i < loaded.Count; i++) Assert.Equal(loaded[i - 1].m_end.position.z, loaded[i].transform.position.z, 3);
            // A full list of eight that gained a new last patch must have dropped its two oldest:
            // the other six move to the front and the dropped pair is inactive.
            if (before.Count == 8 && loaded.Last() != before.Last())
            {
                Assert.Equal(before.Skip(2), loaded.Take(6));
                Assert.False(before[0].gameObject.activeSelf || before[1].gameObject.activeSelf);
            }
            // At z 102 the first floor is at 250 while the second is still at 150; by the end the
            // second has jumped to 350, past the first.
            if (z == 102f) Assert.Equal(new[] { 250f, 150f }, Loader.m_floors.Select(f => f.position.z));
        }
        Assert.Equal(new[] { 250f, 350f }, Loader.m_floors.Select(f => f.position.z));
        Assert.DoesNotContain(EngineHost.Logs, l => l.StartsWith("Warning"));

        Transform folder = Loader.transform.Find("Filler");
        int made = folder.childCount;
        Patch clone = null;
        // Clones filler from the pool until the first warning appears, at most six times.
        for (int i = 0; i < 6 && !EngineHost.Logs.Any(l => l.StartsWith("Warning")); i++) clone = Loader.m_patches[0].Clone(0);
        Assert.Equal("Warning: Increase clone count for Filler", EngineHost.Logs.Single(l => l.StartsWith("Warning")));
        // A dry pool grows by exactly one new child, and Clone returns that new, active patch.
        Assert.Equal(made + 1, folder.childCount);
        Assert.True(clone == folder.GetChild(made).GetComponent<Patch>() && clone.gameObject.activeSelf);
    }

    [Fact]
    public void TrapsAreEasyBeforeTheMediumDistanceThenMediumAndHardAsDrawn()
    {
        StartRiding();
        List<KeyValuePair<int, PT>> traps = new List<KeyValuePair<int, PT>>();
        for (float z = 2f; z < 300f; z += 2f)
        {
            Patch last = Loader.m_currentPatch;
            MoveTo(z);
            // The patches laid during this move are the ones after the patch that was current
            // before it.
            List<Patch> laid = Loaded().SkipWhile(p => p != last).Skip(1).ToList();
            // The band follows the rider's z when the patches are laid: 0 up to m_disMedium, 1 up
            // to m_disHard, 2 beyond.
            int band = z > Loader.m_disHard ? 2 : z > Loader.m_disMedium ? 1 : 0;
            // Patches come in pairs, a trap and then a filler; an odd count would make laid[i + 1]
            // throw.
            for (int i = 0; i < laid.Count; i += 2)
            {
                Assert.Equal(PT.Filler, laid[i + 1].m_type);
                traps.Add(new KeyValuePair<int, PT>(band, laid[i].m_type));
            }
        }
        // For each band, the distinct trap types drawn, in enum order.
        PT[][] drawn = traps.GroupBy(t => t.Key).OrderBy(g => g.Key).Select(g => g.Select(t => t.Value).Distinct().OrderBy(t => t).ToArray()).ToArray();
        Assert.Equal(new[] { new[] { PT.Easy }, new[] { PT.Easy, PT.Medium }, new[] { PT.Easy, PT.Medium, PT.Hard } }, drawn);
    }

    [Fact]
    public void AGoalIsCountedOnceHoweverOftenItsThresholdIsPassedOrItsObjectTouched()
    {
        StartRiding();
        // Leaving the same shocker twice meets nothing, unlike the two different shockers in the
        // goals test.
        GameObject shocker = Two("Shocker")[0];
        Touch("OnTriggerExit", shocker);
        Touch("OnTriggerExit", shocker);
        Assert.Equal(0, Met);
        // Passing 50 meets the distance goal; going on to 60 passes it again without a second
        // count.
        MoveTo(50f);
        MoveTo(60f);
        Assert.Equal(1, Met);
        // Going back from 60 to 45 meets the reverse goal; the later trip back to 40 doesn't count
        // it again.
        MoveTo(45f);
        MoveTo(55f);
        MoveTo(40f);
        Assert.Equal(2, Met);
    }

    [Fact]
    public void ReverseDistanceAddsUpTheBackwardStepsOnly()
    {
        StartRiding();
        float z = Rider.position.z;
        // The backward steps are 1.5 and then 0.4 (from +1.5 to +1.1), 1.9 in all, which is not
        // enough; the 3-unit forward step adds nothing.
        MoveTo(z - 1.5f);
        MoveTo(z + 1.5f);
        MoveTo(z + 1.1f);
        Assert.Equal(0, Met);
        // Another 0.2 back brings the sum to 2.1, which meets the goal.
        MoveTo(z + 0.9f);
        Assert.Equal(1, Met);
    }

    [Fact]
    public void ACoinCountsOnceAndComesBackWhenItsPatchIsReused()
    {
        StartRiding();
        // The first filler patch that holds a coin; that coin is touched twice but counted once.
        Coin coin = Loaded().Where(p => p.m_type == PT.Filler).Select(p => p.GetComponentInChildren<Coin>()).First(c => c != null);
        Patch patch = coin.GetComponentInParent<Patch>();
        Touch("OnTriggerEnter", coin.gameObject);
        Touch("OnTriggerEnter", coin.gameObject);
        Assert.Equal("1", Hud.m_coins.text);

        bool recycled = false;
        // Steps ahead until the patch has been seen inactive (recycled) and then active again,
        // giving up at 2000.
        for (float z = 4f; z < 2000f && !(recycled && patch.gameObject.activeSelf); z += 4f)
        {
            MoveTo(z);
            recycled |= !patch.gameObject.activeSelf;
        }
        Assert.True(recycled && patch.gameObject.activeSelf);
        // The same coin on the reused patch counts again.
        Touch("OnTriggerEnter", coin.gameObject);
        Assert.Equal("2", Hud.m_coins.text);
    }

    [Fact]
    public void TheBestDistanceIsStoredOnlyWhenBeatenAndItsLabelShowsNearIt()
    {
        // Starts the scene once so that BestDistance can be set to 30 and then kept by the restart
        // below.
        Play.Start("GameEndless");
        Game.BestDistance = 30f;
        StartRiding(true);
        // The best label stays hidden at 29.4 and shows at 29.6, once the rider is close enough
        // below the best of 30.
        MoveTo(29.4f);
        Assert.False(Hud.m_bestLabel.activeSelf);
        MoveTo(29.6f);
        Assert.True(Hud.m_bestLabel.activeSelf);
        // A fall short of 30 leaves the stored best at 30.
        Game.m_cycle.Fall();
        EngineHost.Frame();
        Assert.Equal(30f, Game.BestDistance);
    }
}
