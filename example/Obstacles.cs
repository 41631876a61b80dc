using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The obstacles and pickups that levels and endless patches are made of, each wired as its scripts
/// expect: the layers are the ones Tyre and the obstacles test (Constants).
/// </summary>
public static class Obstacles
{
    /// <summary>A plain slab to ride on.</summary>
    public static void Slab(string name, Transform parent, float z)
    {
        Scenes.Solid<BoxCollider>(name, parent, Constants.LayerSlab, 0f, -0.2f, z);
    }

    /// <summary>An endless-mode coin (layer 28).</summary>
    public static Coin Coin(string name, Transform parent, float z)
    {
        SphereCollider collider = Scenes.Solid<SphereCollider>(name, parent, Constants.LayerCoin, 0f, 0.5f, z);
        collider.isTrigger = true;
        return collider.gameObject.AddComponent<Coin>();
    }

    /// <summary>A shocker (layer 21): a trigger zone that zaps on a timer.</summary>
    public static Shocker Shocker(string name, Transform parent, float z)
    {
        BoxCollider zone = Scenes.Solid<BoxCollider>(name, parent, Constants.LayerShocker, 0f, 0.5f, z);
        zone.isTrigger = true;
        Shocker shocker = zone.gameObject.AddComponent<Shocker>();
        shocker.m_lightning = new[] { Scenes.Obj("Bolt0", zone.transform).transform, Scenes.Obj("Bolt1", zone.transform).transform };
        shocker.m_light = Scenes.Obj("Light", zone.transform).AddComponent<Light>();
        shocker.m_soundLoop = Scenes.Sound("Hum", zone.transform);
        shocker.m_zap = Scenes.Sound("Zap", zone.transform);
        return shocker;
    }

    /// <summary>A pendulum: its trigger (layer 26) starts the swing; its swinging slab (layer 26) carries the wheel.</summary>
    public static SlabPendulam Pendulum(string name, Transform parent, float z)
    {
        GameObject root = Scenes.Obj(name, parent, 0f, 0f, z);
        SlabPendulam pendulum = root.AddComponent<SlabPendulam>();
        pendulum.m_animator = root.AddComponent<Animator>();
        SlabPendulamSounds sounds = root.AddComponent<SlabPendulamSounds>();
        sounds.m_swing = Scenes.Sound("Swing", root.transform);
        sounds.m_swingBack = Scenes.Sound("SwingBack", root.transform);
        BoxCollider trigger = Scenes.Solid<BoxCollider>(name + "Trigger", root.transform, Constants.LayerPendulam, 0f, 0.5f, -1f);
        trigger.isTrigger = true;
        pendulum.m_triggerRenderer = trigger.GetComponent<MeshRenderer>();
        Scenes.Solid<BoxCollider>(name + "Slab", root.transform, Constants.LayerPendulam, 0f, 0f, 0f);
        pendulum.m_endBlock = Scenes.Obj("EndBlock", root.transform, 0f, 0f, 1f).transform;
        pendulum.m_endBlock.gameObject.AddComponent<MeshRenderer>();
        return pendulum;
    }

    /// <summary>A green moving slab (layer 16), its trigger and its target, with the arrow aiming there.</summary>
    public static SlabMoving MovingSlab(string name, Transform parent, float z)
    {
        BoxCollider body = Scenes.Solid<BoxCollider>(name, parent, Constants.LayerSlabDynamic, 0f, -0.2f, z);
        SlabMoving slab = body.gameObject.AddComponent<SlabMoving>();
        slab.m_collider = body;
        slab.m_target = Scenes.Obj(name + "Target", parent, 0f, 1f, z + 3f).transform;
        slab.m_arrow = Scenes.Obj("Arrow", body.transform, 0f, 0.5f, 0f).AddComponent<SlabMovingArrow>();
        BoxCollider trigger = Scenes.Solid<BoxCollider>(name + "Trigger", parent, 0, 0f, 0.5f, z - 1f);
        trigger.isTrigger = true;
        trigger.gameObject.AddComponent<SlabMovingTrigger>().m_slabToTrigger = slab;
        return slab;
    }

    /// <summary>A rotator (layer 20): its trigger takes the cycle half a turn about the vertical; the cycle rides its disc.</summary>
    public static Rotator Rotator(string name, Transform parent, float z)
    {
        SphereCollider trigger = Scenes.Solid<SphereCollider>(name, parent, Constants.LayerRotator, 0f, 0f, z);
        trigger.isTrigger = true;
        GameObject go = trigger.gameObject;
        go.AddComponent<AudioSource>();
        Rotator rotator = go.AddComponent<Rotator>();
        rotator.m_speed = 180f;
        rotator.m_reactivateAfter = 8f;
        Scenes.Solid<BoxCollider>(name + "Disc", go.transform, Constants.LayerRotator, 0f, -0.2f, 0f);
        return rotator;
    }

    /// <summary>
    /// A portal: its trigger (layer 22, a child of the Portal) hands the cycle to the teleporter, which
    /// carries it from the entry to the exit length ahead; the exit zone is layer 23. The rider on the
    /// seat is the SkinnedMeshRenderer that the teleporter hides on the way.
    /// </summary>
    public static Portal Portal(string name, Transform parent, float z, float length)
    {
        GameObject root = Scenes.Obj(name, parent, 0f, 0f, z);
        Portal portal = root.AddComponent<Portal>();
        BoxCollider trigger = Scenes.Solid<BoxCollider>(name + "Trigger", root.transform, Constants.LayerPortal, 0f, 0.5f, -1f);
        trigger.isTrigger = true;
        portal.m_rotateEntry = Ring(name + "Entry", root.transform, 0f);
        portal.m_rotateExit = Ring(name + "Exit", root.transform, length);
        portal.m_entry = portal.m_rotateEntry.transform;
        portal.m_exit = portal.m_rotateExit.transform;
        BoxCollider exitZone = Scenes.Solid<BoxCollider>(name + "ExitZone", root.transform, Constants.LayerPortalExit, 0f, 0.5f, length + 0.5f);
        exitZone.isTrigger = true;
        GameObject teleporter = Scenes.Obj(name + "Teleporter", root.transform, 0f, 0.6f, -1f);
        teleporter.AddComponent<MeshRenderer>();
        portal.m_teleporter = teleporter.transform;
        portal.m_sound = Scenes.Sound(name + "Hum", root.transform);
        portal.m_pop = Scenes.Sound(name + "Pop", root.transform);
        return portal;
    }

    /// <summary>A portal's ring, which spins while the portal works.</summary>
    static RotateAround Ring(string name, Transform parent, float z)
    {
        GameObject ring = Scenes.Obj(name, parent, 0f, 0f, z);
        ring.AddComponent<MeshRenderer>();
        RotateAround spin = ring.AddComponent<RotateAround>();
        spin.enabled = false;
        return spin;
    }

    /// <summary>A slab (layer 15) that shakes when the wheel lands on it, then falls.</summary>
    public static SlabFalling FallingSlab(string name, Transform parent, float z)
    {
        BoxCollider box = Scenes.Solid<BoxCollider>(name, parent, Constants.LayerSlab, 0f, -0.2f, z);
        GameObject go = box.gameObject;
        go.AddComponent<Rigidbody>().isKinematic = true;
        SlabFalling slab = go.AddComponent<SlabFalling>();
        slab.m_collider = box;
        slab.m_animator = go.AddComponent<Animator>();
        slab.m_shaking = Scenes.Sound(name + "Shaking", go.transform);
        slab.m_fall = Scenes.Sound(name + "Thud", go.transform);
        return slab;
    }

    /// <summary>
    /// A seesaw: a plank (layer 15) hinged to its base (layer 27, the stop
    /// that it knocks against) by two motors that tip it one way, then the other.
    /// </summary>
    public static SlabSeesaw Seesaw(string name, Transform parent, float z)
    {
        BoxCollider stop = Scenes.Solid<BoxCollider>(name + "Base", parent, Constants.LayerSeesaw, 0f, -0.6f, z);
        Rigidbody anchor = stop.gameObject.AddComponent<Rigidbody>();
        anchor.isKinematic = true;
        BoxCollider plank = Scenes.Solid<BoxCollider>(name, parent, Constants.LayerSlab, 0f, -0.2f, z);
        GameObject go = plank.gameObject;
        SlabSeesaw seesaw = go.AddComponent<SlabSeesaw>();
        seesaw.m_collider = plank;
        seesaw.m_rigidbody = go.AddComponent<Rigidbody>();
        seesaw.m_pushPoint = Scenes.Obj(name + "PushPoint", go.transform, 0f, 0f, 1.5f).transform;
        seesaw.m_motors = new[] { Motor(go, anchor, -5f), Motor(go, anchor, 5f) };
        SlabSeesawSounds sounds = go.AddComponent<SlabSeesawSounds>();
        sounds.m_soundLoop = Scenes.Sound(name + "Creak", go.transform);
        sounds.m_soundLoop.playOnAwake = true;
        sounds.m_stopSound = Scenes.Sound(name + "Knock", go.transform);
        return seesaw;
    }

    static SlabSeesaw.SeesawMotor Motor(GameObject plank, Rigidbody anchor, float velocity)
    {
        HingeJoint joint = plank.AddComponent<HingeJoint>();
        joint.connectedBody = anchor;
        return new SlabSeesaw.SeesawMotor { m_joint = joint, m_velocity = velocity, m_force = 10f };
    }

    /// <summary>A trigger zone on a layer: stopper (25), lean-forward (29), velocity match (24), pedal (13).</summary>
    public static BoxCollider Zone(string name, Transform parent, int layer, float z)
    {
        BoxCollider zone = Scenes.Solid<BoxCollider>(name, parent, layer, 0f, 0.5f, z);
        zone.isTrigger = true;
        return zone;
    }
}
