/*
 * Builds the objects of the level scene and registers builders for the prefabs it loads by path.
 * Build creates the GUI loader, the camera, the cycle, the audio and the info message, then hands
 * that message to the LevelLoader. RegisterPrefabs maps paths such as Levels/Level3 or
 * Characters/CartoonCow to builder lambdas. Level assembles a road, the first and last blocks,
 * three stars and then LevelContent's obstacles. Gui wires the HUD and its pages to one another.
 * Camera, Cycle, Audio and Gui are public so the other scenes can reuse them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The GameLoader scene and the prefabs that it loads: levels, floors, characters, hats and the
/// in-game GUI. The cycle and the GUI are shared with the endless scene, the audio with it and the menu.
/// </summary>
public static class LevelScene
{
    /// <summary>
    /// Each name becomes the prefab path Characters/&lt;name&gt; in RegisterPrefabs. The list is in
    /// the same order as the menu's model names, with a "Cartoon" prefix added.
    /// </summary>
    public static readonly string[] Characters = { "CartoonHorse", "CartoonCow", "CartoonPig", "CartoonSheep", "CartoonBull" };

    /// <summary>
    /// Builds in a set order: the GUI loader, camera, cycle, audio, info message and loader. The
    /// loader is created last so it can receive the InfoMessage built just before it.
    /// </summary>
    public static void Build()
    {
        // The GUI first: the HUD resumes time when it shows, and level 0's message then holds it.
        Scenes.Ui("GUI").AddComponent<GuiLoader>();
        Camera();
        Cycle();
        Audio();
        InfoMessage info = Info();
        LevelLoader loader = Scenes.Obj("LevelLoader").AddComponent<LevelLoader>();
        loader.m_infoMessage = info;
    }

    /// <summary>
    /// Registers one builder lambda per path: 30 levels, 5 floors, Constants.HatCount hats, one
    /// prefab per entry in Characters, and the GUI.
    /// </summary>
    public static void RegisterPrefabs()
    {
        for (int i = 0; i < 30; i++)
        {
            // The loop variable is copied first because each lambda captures a variable, not a
            // value. A C# for variable is shared across iterations, so without the copy every
            // level lambda would see i after the loop ends, which is 30.
            int levelNo = i;
            EngineHost.RegisterPrefab("Levels/Level" + i, () => Level(levelNo));
        }
        for (int i = 0; i < 5; i++)
        {
            int floorNo = i;
            // Every floor is the same box on the level layer at y = -1 and z = 0; only the name
            // carries the number.
            EngineHost.RegisterPrefab("Floors/Floor" + i, () => Scenes.Solid<BoxCollider>("Floor" + floorNo, null, Constants.LayerLevel, 0f, -1f, 0f).gameObject);
        }
        for (int i = 0; i < Constants.HatCount; i++)
        {
            int hatNo = i;
            EngineHost.RegisterPrefab("hats/Hat" + i, () => { GameObject hat = Scenes.Obj("Hat" + hatNo); hat.AddComponent<MeshRenderer>(); return hat; });
        }
        foreach (string name in Characters)
        {
            string characterName = name;
            EngineHost.RegisterPrefab("Characters/" + name, () => Character(characterName));
        }
        // This prefab is always the non-endless GUI. The endless scene calls Gui(true) directly
        // instead.
        EngineHost.RegisterPrefab("GUI/Level", () => Gui(false));
    }

    public static GameObject Camera()
    {
        GameObject camera = Scenes.Obj("MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>();
        // LevelContent.Effects adds the four image effects to this same camera object.
        LevelContent.Effects(camera);
        return camera;
    }

    /// <summary>Music follows the distance to the jewel; the others are the GUI's sounds.</summary>
    public static AudioManager Audio()
    {
        AudioManager audio = Scenes.Obj("AudioManager").AddComponent<AudioManager>();
        // Music must stay first in this list, because the playOnAwake line below looks up index 0
        // rather than the tag.
        AudioManager.eAudioTag[] tags = { AudioManager.eAudioTag.Music, AudioManager.eAudioTag.Error, AudioManager.eAudioTag.Pop, AudioManager.eAudioTag.Coin };
        audio.m_sources = new AudioManager.TaggedSource[tags.Length];
        for (int i = 0; i < tags.Length; i++)
        {
            // Each source is a child sound named after its tag, so the Coin tag gives a child
            // named "Coin".
            audio.m_sources[i] = new AudioManager.TaggedSource { m_tag = tags[i], m_source = Scenes.Sound(tags[i].ToString(), audio.transform) };
        }
        // Only the music starts by itself. Error, Pop and Coin wait until something plays them.
        audio.m_sources[0].m_source.playOnAwake = true;
        return audio;
    }

    /// <summary>The unicycle: wheel, seat with its push point above, hands, two supports.</summary>
    public static Cycle Cycle()
    {
        GameObject root = Scenes.Obj("Cycle");
        Cycle cycle = root.AddComponent<Cycle>();

        SphereCollider wheelCollider = Scenes.Solid<SphereCollider>("Wheel", root.transform, Constants.LayerTyre);
        GameObject wheel = wheelCollider.gameObject;
        // The MeshCollider is added disabled, so only the sphere touches the level at first.
        wheel.AddComponent<MeshCollider>().enabled = false;
        Rigidbody wheelBody = wheel.AddComponent<Rigidbody>();
        wheelBody.drag = 2f;
        // Freezing X position and Y and Z rotation keeps the wheel in the Y-Z plane, where it can
        // only spin about X. The seat uses the same set on the line below.
        wheelBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        wheel.AddComponent<Tyre>().m_matchVelocityFactor = 100f;
        Scenes.Obj("Frame", wheel.transform).AddComponent<AlwayLookUp>();
        Scenes.Sound("Pedal", wheel.transform).gameObject.AddComponent<PedalAudio>();

        GameObject seat = Scenes.Obj("Seat", root.transform);
        Rigidbody seatBody = seat.AddComponent<Rigidbody>();
        seatBody.angularDrag = 0.5f;
        seatBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        // The hinge ties the seat to the wheel's body, so the seat can only swing about the joint.
        seat.AddComponent<HingeJoint>().connectedBody = wheelBody;

        cycle.m_wheel = wheel.transform;
        cycle.m_seat = seat.transform;
        cycle.m_pushPoint = Scenes.Obj("PushPoint", seat.transform, 0f, 1f, 0f).transform;
        cycle.m_leftHand = Scenes.Obj("LeftHand", seat.transform, 0f, 0.8f, -0.3f);
        cycle.m_rightHand = Scenes.Obj("RightHand", seat.transform, 0f, 0.8f, 0.3f);
        cycle.m_effectorAnimator = Scenes.Obj("Effectors", seat.transform).AddComponent<Animator>();
        // The cycle is given an empty effectors array rather than null.
        cycle.m_charEffectors = new Cycle.Effectors[0];
        // The supports sit at z = +0.4 (front) and z = -0.4 (rear) from the cycle root. Both are
        // fixed to the seat's body.
        cycle.m_supporters = new[] { Support("Front", root.transform, seatBody, 0.4f), Support("Rear", root.transform, seatBody, -0.4f) };
        cycle.m_settings = new Cycle.PhysicsSettings();
        // The cycle starts with a push of 10 along z and a torque of 1 about x.
        cycle.m_settings.m_initialForce = new Vector3(0f, 0f, 10f);
        cycle.m_settings.m_initialTorque = new Vector3(1f, 0f, 0f);
        cycle.m_settings.m_wheelDrag = 1f;
        return cycle;
    }

    /// <summary>A training support: a beam fixed to the seat and a small wheel hinged to the beam.</summary>
    static Cycle.Supporters Support(string name, Transform cycle, Rigidbody seat, float z)
    {
        Cycle.Supporters support = new Cycle.Supporters();
        // The beam sits halfway to its wheel. For the front support, z = 0.4 places the beam at z
        // = 0.2 and the wheel at z = 0.4, 0.1 below the root.
        GameObject beam = Scenes.Obj(name + "SupportBeam", cycle, 0f, 0f, z / 2f);
        support.m_beamRB = beam.AddComponent<Rigidbody>();
        // FreezeAll is set on both the beam and the wheel body, so the joints and the seat decide
        // where the support goes.
        support.m_beamRB.constraints = RigidbodyConstraints.FreezeAll;
        support.m_fixedJoint = beam.AddComponent<FixedJoint>();
        support.m_fixedJoint.connectedBody = seat;
        GameObject wheel = Scenes.Obj(name + "SupportWheel", cycle, 0f, -0.1f, z);
        wheel.AddComponent<SphereCollider>();
        support.m_wheelRB = wheel.AddComponent<Rigidbody>();
        support.m_wheelRB.constraints = RigidbodyConstraints.FreezeAll;
        support.m_hingeJoint = wheel.AddComponent<HingeJoint>();
        support.m_hingeJoint.connectedBody = support.m_beamRB;
        support.m_audio = beam.AddComponent<AudioSource>();
        // The hint's name comes from the wheel's name: "FrontSupportWheel" gives a CanvasGroup
        // named "FrontSupportHint" and an arrow named "FrontSupportHintArrow".
        LevelContent.Support(wheel);
        return support;
    }

    /// <summary>The level messages: level 0's waits for its button, the others fade.</summary>
    static InfoMessage Info()
    {
        InfoMessage info = Scenes.Ui("InfoMessage").AddComponent<InfoMessage>();
        info.gameObject.AddComponent<CanvasGroup>();
        // Only levels 0 to 3 get a message. Each entry stores its level number and a text reading
        // "Level N".
        int[] levels = { 0, 1, 2, 3 };
        info.m_messages = new InfoMessage.LevelMessage[levels.Length];
        for (int i = 0; i < levels.Length; i++)
        {
            Text text = Scenes.Ui<Text>("Message" + levels[i], info.transform);
            text.text = "Level " + levels[i];
            info.m_messages[i] = new InfoMessage.LevelMessage { m_levelNo = levels[i], m_message = text.gameObject };
        }
        return info;
    }

    /// <summary>A rider prefab.</summary>
    static GameObject Character(string name)
    {
        GameObject root = Scenes.Obj(name);
        Character character = root.AddComponent<Character>();
        character.m_animator = root.AddComponent<Animator>();
        character.m_movementSound = root.AddComponent<AudioSource>();
        character.m_intertia = Scenes.Obj("Inertia", root.transform).AddComponent<Animator>();
        Scenes.Obj("Body", root.transform).AddComponent<SkinnedMeshRenderer>();
        return root;
    }

    /// <summary>Levels/LevelN: a road from the first block to the last block's jewel, with stars.</summary>
    static GameObject Level(int levelNo)
    {
        // Levels grow one unit per number: level 0 is 10 long and level 29 is 39 long. The last
        // block and the stars are placed from this value.
        float length = 10f + levelNo;
        GameObject root = Scenes.Obj("Level" + levelNo);
        Level level = root.AddComponent<Level>();
        level.m_levelNo = levelNo;
        // Levels 1 to HatCount each unlock the hat one below their number, so level 1 unlocks hat
        // 0. Level 0 and higher levels get -1.
        level.m_hatToUnlock = levelNo >= 1 && levelNo <= Constants.HatCount ? levelNo - 1 : -1;

        FirstBlock first = Scenes.Obj("FirstBlock", root.transform).AddComponent<FirstBlock>();
        first.m_charSpawnPoint = Scenes.Obj("CharSpawn", first.transform, 0f, 0f, -3f).transform;
        first.m_cycleSpawnPoint = Scenes.Obj("CycleSpawn", first.transform).transform;
        first.m_charRunPoints = Scenes.Points("Run", first.transform, 0f, -2f, 0f, -1f);
        first.m_charJumpPoints = Scenes.Points("Jump", first.transform, 0.8f, -0.5f);
        // The road's centre is halfway between the first block at the origin and the last block at
        // length.
        Scenes.Solid<BoxCollider>("Road", root.transform, Constants.LayerSlab, 0f, -0.2f, length / 2f);

        LastBlock last = Scenes.Obj("LastBlock", root.transform, 0f, 0f, length).AddComponent<LastBlock>();
        last.m_charJumpOffPoints = Scenes.Points("JumpOff", last.transform, 0.6f, 0.5f, 0f, 1f);
        SphereCollider jewel = Scenes.Solid<SphereCollider>("Jewel", last.transform, Constants.LayerJewel, 0f, 0.5f, 0f);
        // The jewel is a trigger, so the wheel passes through it and does not collide with it.
        jewel.isTrigger = true;
        last.m_jewel = jewel.transform;
        Scenes.Obj("JewelHat", jewel.transform).AddComponent<MeshRenderer>();

        for (int i = 0; i < 3; i++)
        {
            // The stars sit at a quarter, a half and three quarters of the length, with times 15,
            // 20 and 25. For level 2 (length 12) that gives z = 3, 6 and 9.
            Star("Star" + i, root.transform, length * (i + 1) / 4f, 15f + 5f * i);
        }
        // Obstacles are added last, after the road, the end blocks and the stars already exist
        // under root.
        LevelContent.Add(levelNo, root.transform);
        return root;
    }

    static Star Star(string name, Transform parent, float z, float time)
    {
        SphereCollider collider = Scenes.Solid<SphereCollider>(name, parent, Constants.LayerStar, 0f, 0.5f, z);
        collider.isTrigger = true;
        GameObject go = collider.gameObject;
        Star star = go.AddComponent<Star>();
        star.m_time = time;
        go.AddComponent<Animator>();
        // The kinematic body gives the star trigger a Rigidbody that physics does not move.
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<AudioSource>();
        star.m_timerBackdrop = Scenes.Ui<Image>("TimerBackdrop", go.transform);
        star.m_timerImage = Scenes.Ui<Image>("Timer", star.m_timerBackdrop.transform);
        star.m_glow = Scenes.Obj("Glow", go.transform).transform;
        star.m_particles = go.AddComponent<EllipsoidParticleEmitter>();
        return star;
    }

    /// <summary>The in-game GUI: HUD and its pages, all wired to each other.</summary>
    public static GameObject Gui(bool endless)
    {
        GameObject root = Scenes.Ui("GUILevel");
        HUD hud = Scenes.Ui<HUD>("HUD", root.transform);
        hud.m_leftButton = Scenes.Button("LeftButton", hud.transform);
        hud.m_rightButton = Scenes.Button("RightButton", hud.transform);
        Scenes.Button("PauseButton", hud.transform);
        GameObject distance = Scenes.Ui("Distance", hud.transform);
        // The distance readout starts hidden. Its labels are still wired below.
        distance.SetActive(false);
        hud.m_distanceLabel = Scenes.Ui<Text>("DistanceLabel", distance.transform);
        hud.m_distanceDecimalLabel = Scenes.Ui<Text>("DistanceDecimalLabel", distance.transform);
        hud.m_bestLabel = Scenes.Ui<Text>("BestLabel", hud.transform).gameObject;
        hud.m_starsGO = Scenes.Ui("Stars", hud.transform);
        hud.m_stars = new RectTransform[3];
        hud.m_starsBase = new RectTransform[3];
        for (int i = 0; i < 3; i++)
        {
            hud.m_starsBase[i] = (RectTransform)Scenes.Ui("StarBase" + i, hud.m_starsGO.transform).transform;
            // The three star bases sit 46 apart at x = -46, 0 and 46. Each HUD star starts hidden
            // inside its base.
            hud.m_starsBase[i].localPosition = new Vector3(-46f + 46f * i, 0f, 0f);
            hud.m_stars[i] = (RectTransform)Scenes.Ui<Image>("HudStar" + i, hud.m_starsBase[i]).transform;
            hud.m_stars[i].gameObject.SetActive(false);
        }
        hud.m_coins = Scenes.Ui<Text>("CoinsLabel", hud.transform);
        hud.m_coinsAnimator = hud.m_coins.gameObject.AddComponent<Animator>();
        // Falling coins head for the coin label itself.
        hud.m_coinFallTaget = hud.m_coins.transform;

        PausePage pause = Page<PausePage>("PausePage", root.transform);
        SettingPage settings = Scenes.Ui<SettingPage>("SettingPage", root.transform);
        // The pause and settings pages hold references to each other.
        settings.m_pausePage = pause;
        pause.m_settingsPage = settings.transform;
        string[] sliders = { "FallAngle", "StabilityFactor", "SeatCounterPush", "SeatCounterPushBack", "Force", "ForceMax" };
        // The ranges are min/max pairs, so slider i reads entries 2i and 2i+1. For example, Force
        // (i = 4) gets 0 to 50 and FallAngle gets 0.5 to 1. Each slider's type is the cast of i,
        // so the name order must follow SettingPage.eSliderType.
        float[] ranges = { 0.5f, 1f, 0f, 10f, 0f, 5f, 0f, 5f, 0f, 50f, 0f, 30f };
        settings.m_sliders = new SettingPage.SliderSettings[sliders.Length];
        for (int i = 0; i < sliders.Length; i++)
        {
            Slider slider = Scenes.Ui<Slider>(sliders[i] + "Slider", settings.transform);
            slider.minValue = ranges[2 * i];
            slider.maxValue = ranges[2 * i + 1];
            settings.m_sliders[i] = new SettingPage.SliderSettings { m_type = (SettingPage.eSliderType)i, m_slider = slider, m_value = Scenes.Ui<Text>("Value", slider.transform) };
        }

        IngameDialog dialog = Page<IngameDialog>("Dialog", root.transform);
        LoadingPage loading = Scenes.Ui<LoadingPage>("LoadingPage", root.transform);
        loading.gameObject.AddComponent<CanvasGroup>();
        // The loading page is a plain LoadingPage, hidden here by hand rather than through Page.
        loading.gameObject.SetActive(false);
        WinPage win = Page<WinPage>("WinPage", root.transform);
        LostPage lost = Page<LostPage>("LostPage", root.transform);
        // The lost page looks up the pause button by the name given to it above, so renaming
        // "PauseButton" breaks this Find.
        lost.m_hideOnEnable = new[] { hud.transform.Find("PauseButton").gameObject };

        // Every one of these five pages gets the same endless flag and the same links to the HUD,
        // dialog, pause, loading, win and lost pages, including a link to itself.
        foreach (IngamePage page in new IngamePage[] { hud, pause, dialog, win, lost })
        {
            page.m_endless = endless;
            page.m_hud = hud;
            page.m_dialog = dialog;
            page.m_pausePage = pause;
            page.m_loading = loading;
            page.m_winPage = win;
            page.m_lostPage = lost;
        }
        return root;
    }

    /// <summary>An in-game page, hidden until something shows it.</summary>
    static T Page<T>(string name, Transform parent) where T : IngamePage
    {
        // Every page built through this helper starts inactive.
        T page = Scenes.Ui<T>(name, parent);
        page.gameObject.SetActive(false);
        return page;
    }
}
