/*
 * Rides each obstacle level while standing in for the physics engine. Play.Send delivers the
 * trigger and collision messages the engine would report, and EngineHost steps the frames in which
 * obstacles move, play sounds and hand the wheel back. Ride loads a level through Play.Level and
 * asserts that the rider is riding, so each test starts on the cycle. RunUntil steps frames until
 * its condition holds or its time runs out, so an assert can wait for an event without knowing its
 * exact frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The obstacles through the example's levels (LevelContent: level 4 rotator and stopper, 5 portal,
/// 6 shocker and falling slab, 7 seesaw, 8 pendulum and moving slab, 9 lean-forward zone), with the
/// contacts the physics engine would report, then the rules the obstacles rest on.
/// </summary>
public class ObstacleTests
{
    /// <summary>Plays GameLoader at that level, as the Levels page does, and waits until the rider rides.</summary>
    static Cycle Ride(int levelNo)
    {
        Play.Level(levelNo);
        Assert.Equal(Character.eStates.RIDE, GameManager.Instance.m_character.CurrentState());
        return GameManager.Instance.m_cycle;
    }

    static void RunUntil(System.Func<bool> done, float seconds)
    {
        // The frame budget is seconds divided by FrameTime, e.g. 1.5 seconds at 0.02 seconds a
        // frame allows at most 75 frames; the condition is checked before each one.
        for (int i = 0; i < seconds / EngineHost.FrameTime && !done(); i++)
        {
            EngineHost.Frame();
        }
        // Fails if the condition never held within the time given.
        Assert.True(done());
    }

    [Fact]
    public void RotatorCarriesTheCycleHalfATurnAndFlipsItsTravelDirection()
    {
        Cycle cycle = Ride(4);
        Transform rotator = Play.Find("Rotator").transform;
        // Entering the rotator parents the wheel and the seat to it, makes the wheel kinematic and
        // starts the rotator's sound.
        Play.Send("Wheel", "OnTriggerEnter", "Rotator");
        Assert.Same(rotator, cycle.m_wheel.parent);
        Assert.Same(rotator, cycle.m_seat.parent);
        Assert.True(cycle.m_wheelRigidbody.isKinematic);
        Assert.True(rotator.GetComponent<AudioSource>().isPlaying);

        // Within 1.5 seconds the wheel is back under the cycle and travelling the other way: the
        // direction and the frame's look axis are both -1.
        RunUntil(() => cycle.m_wheel.parent == cycle.transform, 1.5f);
        Assert.Equal(-1f, cycle.m_direction);
        Assert.Equal(-1f, Play.Get<AlwayLookUp>("Frame").m_axis.z);
        // A dot product above 0.999 means the rotator faces backwards to within about 2.6 degrees.
        Assert.True(Vector3.Dot(rotator.forward, Vector3.back) > 0.999f);
        Assert.False(cycle.m_wheelRigidbody.isKinematic);
        Assert.False(rotator.GetComponent<AudioSource>().isPlaying);
        // The wheel is released with no constraints; 0.3 seconds later its usual constraints are
        // back.
        Assert.Equal(RigidbodyConstraints.None, cycle.m_wheelRigidbody.constraints);
        EngineHost.Run(0.3f);
        Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ, cycle.m_wheelRigidbody.constraints);
        EngineHost.Run(0.1f);
        Assert.Equal(Character.eStates.RIDE, GameManager.Instance.m_character.CurrentState());
    }

    [Fact]
    public void RotatorRestsSunkForItsReactivationTimeThenTakesTheCycleAgain()
    {
        Cycle cycle = Ride(4);
        Rotator rotator = Play.Get<Rotator>("Rotator");
        float top = rotator.transform.position.y;
        Play.Send("Wheel", "OnTriggerEnter", "Rotator");
        EngineHost.Run(1.1f);
        // A second entry 1.1 seconds in is ignored, and the wheel stays with the cycle.
        Play.Send("Wheel", "OnTriggerEnter", "Rotator");
        Assert.Same(cycle.transform, cycle.m_wheel.parent);
        EngineHost.Run(4f);
        // By 5.1 seconds the rotator has sunk more than 0.1 below its top and its collider is off.
        Assert.True(rotator.transform.position.y < top - 0.1f);
        Assert.False(rotator.GetComponent<SphereCollider>().enabled);

        // The runs add up to m_reactivateAfter plus 1.1 seconds after the first entry; by then the
        // collider is on and the rotator takes the cycle again.
        EngineHost.Run(rotator.m_reactivateAfter - 4f);
        Assert.True(rotator.GetComponent<SphereCollider>().enabled);
        Play.Send("Wheel", "OnTriggerEnter", "Rotator");
        Assert.Same(rotator.transform, cycle.m_wheel.parent);
    }

    [Fact]
    public void PortalDrawsTheCycleInCarriesItHiddenToTheExitAndLetsItGo()
    {
        Cycle cycle = Ride(5);
        Portal portal = Play.Get<Portal>("Portal");
        Vector3 start = portal.m_teleporter.position;
        Renderer rider = GameManager.Instance.m_character.GetComponentInChildren<SkinnedMeshRenderer>();
        Renderer wheel = cycle.m_wheel.GetComponent<MeshRenderer>();
        // Level 5 also holds the pedal bump (layer 13) that the wheel's PedalAudio answers.
        Play.Send("Pedal", "OnTriggerEnter", "PedalBump");
        Assert.True(Play.Get<AudioSource>("Pedal").isPlaying);
        // Entering the portal parents the wheel to the teleporter and turns the rider's m_intertia
        // component off.
        Play.Send("Wheel", "OnTriggerEnter", "PortalTrigger");
        Assert.Same(portal.m_teleporter, cycle.m_wheel.parent);
        Assert.False(GameManager.Instance.m_character.m_intertia.enabled);
        Assert.True(Play.Get<AudioSource>("PortalHum").isPlaying);
        Quaternion ring = portal.m_entry.rotation;
        // The entry ring rotates every frame.
        EngineHost.Frame();
        Assert.NotEqual(ring, portal.m_entry.rotation);

        // Drawn to the entry, it hides the rider and the cycle and travels to the exit.
        RunUntil(() => !rider.enabled, 3f);
        Assert.False(wheel.enabled);
        // The pop sound plays as the rider and cycle vanish, with the teleporter within 0.3 of the
        // entry's z.
        Assert.True(Play.Get<AudioSource>("PortalPop").isPlaying);
        Assert.InRange(portal.m_teleporter.position.z, portal.m_entry.position.z - 0.3f, portal.m_entry.position.z + 0.3f);
        // Within six seconds the cycle is set down within 0.2 of the exit and is shown and dynamic
        // again; the teleporter is back at its start, and both ring rotators are off.
        RunUntil(() => cycle.m_wheel.parent == cycle.transform, 6f);
        Assert.True(rider.enabled && wheel.enabled);
        Assert.InRange(cycle.m_wheel.position.z, portal.m_exit.position.z - 0.2f, portal.m_exit.position.z + 0.2f);
        Assert.False(cycle.m_wheelRigidbody.isKinematic);
        Assert.Equal(start, portal.m_teleporter.position);
        Assert.False(portal.m_rotateEntry.enabled || portal.m_rotateExit.enabled);
    }

    [Fact]
    public void ShockerGrowsToItsZapAndFellsOnlyARiderStillInside()
    {
        Ride(6);
        Light light = Play.Get<Light>("Light");
        float glow = light.intensity;
        // Half a second in, the light has grown, and the hum's volume follows it at half, e.g. an
        // intensity of 1.2 gives 0.6.
        EngineHost.Run(0.5f);
        Assert.True(light.intensity > glow);
        Assert.Equal(light.intensity / 2f, Play.Get<AudioSource>("Hum").volume, 3);

        // A rider who enters and leaves before the zap isn't felled, and after the zap the light
        // is near 0.
        Play.Send("Wheel", "OnTriggerEnter", "Shocker");
        Play.Send("Wheel", "OnTriggerExit", "Shocker");
        RunUntil(() => Play.Get<AudioSource>("Zap").isPlaying, 2f);
        EngineHost.Run(0.2f);
        Assert.Equal(0f, light.intensity, 1);
        Assert.Equal(Character.eStates.RIDE, GameManager.Instance.m_character.CurrentState());

        // Staying inside for 5.2 seconds lets a zap catch the rider, who falls.
        Play.Send("Wheel", "OnTriggerEnter", "Shocker");
        EngineHost.Run(5.2f);
        Assert.Equal(Character.eStates.FALL, GameManager.Instance.m_character.CurrentState());
    }

    [Fact]
    public void FallingSlabShakesWhenRiddenThenFallsAndThudsOnAHardLanding()
    {
        Ride(6);
        SlabFalling slab = Play.Get<SlabFalling>("FallingSlab");
        // A wheel contact starts the shake animation and its sound.
        Play.Send("FallingSlab", "OnCollisionEnter", "Wheel");
        Assert.Equal(1, slab.m_animator.GetInteger("Shake"));
        Assert.True(slab.m_shaking.isPlaying);
        // The slab stays kinematic until m_timeToFall, then drops, shrinks to 0.8 along z and
        // stops shaking.
        EngineHost.Run(slab.m_timeToFall - 0.1f);
        Assert.True(slab.GetComponent<Rigidbody>().isKinematic);
        EngineHost.Run(0.1f);
        Assert.False(slab.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(0.8f, slab.transform.localScale.z, 3);
        Assert.False(slab.m_shaking.isPlaying);
        Assert.Equal(0, slab.m_animator.GetInteger("Shake"));

        // The first object on the level layer serves as the floor.
        Collider floor = EngineHost.Objects.First(o => o.layer == Constants.LayerLevel).GetComponent<Collider>();
        // The landing thuds only on a hard contact: 1.5 downward stays silent, while 3 plays the
        // fall sound.
        slab.SendMessage("OnCollisionEnter", new Collision(floor, Vector3.down * 1.5f));
        Assert.False(slab.m_fall.isPlaying);
        slab.SendMessage("OnCollisionEnter", new Collision(floor, Vector3.down * 3f));
        Assert.True(slab.m_fall.isPlaying);
    }

    [Fact]
    public void SeesawMotorsAlternateUntilRiddenAndItsSoundsFollow()
    {
        Ride(7);
        SlabSeesaw seesaw = Play.Get<SlabSeesaw>("Seesaw");
        HingeJoint up = seesaw.m_motors[0].m_joint, down = seesaw.m_motors[1].m_joint;
        // Within one push interval the up motor is on and the down motor off.
        RunUntil(() => up.useMotor, seesaw.m_pushInterval);
        Assert.False(down.useMotor);
        EngineHost.Frame();
        AudioSource creak = Play.Get<AudioSource>("SeesawCreak");
        // The creak's volume equals the seesaw's absolute angular speed about x, e.g. 0.3 gives
        // 0.3.
        Assert.Equal(Mathf.Abs(seesaw.m_rigidbody.angularVelocity.x), creak.volume, 3);
        Assert.True(creak.volume > 0.05f);

        // Once the seesaw is ridden, the motors stop alternating: another interval and half a
        // second later, the up motor is still on and the down motor off.
        Play.Send("Seesaw", "OnTriggerEnter", "Wheel");
        EngineHost.Run(seesaw.m_pushInterval + 0.5f);
        Assert.True(up.useMotor);
        Assert.False(down.useMotor);

        AudioSource knock = Play.Get<AudioSource>("SeesawKnock");
        // Only hitting the seesaw's base knocks; hitting the road does not.
        Play.Send("Seesaw", "OnCollisionEnter", "Road");
        Assert.False(knock.isPlaying);
        Play.Send("Seesaw", "OnCollisionEnter", "SeesawBase");
        Assert.True(knock.isPlaying);
    }

    [Fact]
    public void PendulumSwingsFromItsTriggerAndCarriesTheWheelDownOnly()
    {
        Cycle cycle = Ride(8);
        // The trigger sets the pendulum's animator to state 1, and PlaySwing plays the swing
        // sound.
        Play.Send("Wheel", "OnTriggerEnter", "PendulumTrigger");
        Assert.Equal(1, Play.Get<Animator>("Pendulum").GetInteger("State"));
        Play.Click("Pendulum", "PlaySwing");
        Assert.True(Play.Get<AudioSource>("Swing").isPlaying);

        // With the wheel on the slab, lowering the slab by 0.5 carries the wheel down by 0.5, but
        // raising it again leaves the wheel where it is.
        Play.Send("Wheel", "OnCollisionEnter", "PendulumSlab");
        Transform slab = Play.Find("PendulumSlab").transform;
        float y = cycle.m_wheel.position.y;
        slab.position += Vector3.down * 0.5f;
        EngineHost.Run(0.1f);
        Assert.Equal(y - 0.5f, cycle.m_wheel.position.y, 2);
        slab.position += Vector3.up * 0.5f;
        EngineHost.Run(0.1f);
        Assert.Equal(y - 0.5f, cycle.m_wheel.position.y, 2);
    }

    [Fact]
    public void MovingSlabSetsOffFromItsTriggerWithItsArrowOnTheTarget()
    {
        Ride(8);
        SlabMoving slab = Play.Get<SlabMoving>("MovingSlab");
        Vector3 start = slab.transform.position;
        // The slab stays put until its trigger is entered.
        EngineHost.Run(0.5f);
        Assert.Equal(start, slab.transform.position);
        Play.Send("MovingSlabTrigger", "OnTriggerEnter", "Wheel");
        EngineHost.Run(1f);
        Vector3 target = slab.m_target.position;
        // One second after the trigger, the slab is 1 unit nearer the target, to one decimal
        // place.
        Assert.Equal(Vector3.Distance(start, target) - 1f, Vector3.Distance(slab.transform.position, target), 1);
        Transform arrow = slab.m_arrow.transform;
        // The arrow points at the target to within about 2.6 degrees.
        Assert.True(Vector3.Dot(arrow.forward, (target - arrow.position).normalized) > 0.999f);
    }

    [Fact]
    public void AWheelOnAMovingSlabIsCarriedAtItsVelocityAndLeavesItAfterItsZone()
    {
        Cycle cycle = Ride(8);
        Play.Send("MovingSlabTrigger", "OnTriggerEnter", "Wheel");
        Play.Send("Wheel", "OnTriggerEnter", "MatchZone");
        Play.Send("Wheel", "OnCollisionEnter", "MovingSlab");
        EngineHost.Run(1f);
        // On the slab and inside the match zone, the wheel is carried upward at more than 0.15.
        Assert.True(cycle.m_wheelRigidbody.velocity.y > 0.15f);
        // Leaving the zone and the slab must log no exception.
        Play.Send("Wheel", "OnTriggerExit", "MatchZone");
        Play.Send("Wheel", "OnCollisionExit", "MovingSlab");
        Assert.DoesNotContain(EngineHost.Logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void StopperBrakesTheWheelOnceAndIsGone()
    {
        Cycle cycle = Ride(4);
        Assert.True(cycle.m_wheelRigidbody.velocity.z > 0.1f);
        // The stopper brings a rolling wheel below 0.01 at once and is removed, so it can't brake
        // again.
        Play.Send("Wheel", "OnTriggerEnter", "Stopper");
        Assert.True(cycle.m_wheelRigidbody.velocity.magnitude < 0.01f);
        Assert.Null(Program.Find("Stopper"));
    }

    [Fact]
    public void LeanForwardZoneQuartersTheForceCapAndHoldsTheSeatForwardWhileInside()
    {
        Cycle cycle = Ride(9);
        // Inside the zone, holding D for a second keeps the speed between 1 and 1.5, with the seat
        // leaning forward (LeanDot above 0.15).
        Play.Send("Wheel", "OnTriggerEnter", "LeanForward");
        EngineHost.SetKey(KeyCode.D, true);
        EngineHost.Run(1f);
        Assert.InRange(cycle.m_wheelRigidbody.velocity.z, 1f, 1.5f);
        Assert.True(cycle.LeanDot() > 0.15f);

        // A second after leaving the zone, the same key gives a speed above 3, and the rider is
        // still riding.
        Play.Send("Wheel", "OnTriggerExit", "LeanForward");
        EngineHost.Run(1f);
        EngineHost.SetKey(KeyCode.D, false);
        Assert.True(cycle.m_wheelRigidbody.velocity.z > 3f);
        Assert.Equal(Character.eStates.RIDE, GameManager.Instance.m_character.CurrentState());
    }
}
