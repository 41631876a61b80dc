using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the levels hold beyond the road, the stars and the jewel: the obstacles, level 0's tutorial,
/// the supporter hint on the cycle's supports, and the camera's image effects.
/// Level 0: the tutorial. Level 4: Rotator, Stopper. Level 5: Portal, PedalBump. Level 6: Shocker,
/// FallingSlab. Level 7: Seesaw. Level 8: Pendulum, MovingSlab with its MatchZone. Level 9: LeanForward.
/// </summary>
public static class LevelContent
{
    /// <summary>Adds the obstacles (and on level 0 the tutorial) to the level prefab.</summary>
    public static void Add(int levelNo, Transform level)
    {
        switch (levelNo)
        {
            case 0:
                BuildTutorial(level);
                break;
            case 4:
                Obstacles.Rotator("Rotator", level, 5f);
                Obstacles.Zone("Stopper", level, Constants.LayerStopper, 10f);
                break;
            case 5:
                Obstacles.Zone("PedalBump", level, 13, 2f);
                Obstacles.Portal("Portal", level, 5f, 5f);
                break;
            case 6:
                Obstacles.Shocker("Shocker", level, 5f);
                Obstacles.FallingSlab("FallingSlab", level, 10f);
                break;
            case 7:
                Obstacles.Seesaw("Seesaw", level, 8f);
                break;
            case 8:
                Obstacles.Pendulum("Pendulum", level, 5f);
                SlabMoving moving = Obstacles.MovingSlab("MovingSlab", level, 11f);
                Obstacles.Zone("MatchZone", moving.transform, Constants.LayerMatchVelocity, 0f);
                break;
            case 9:
                Obstacles.Zone("LeanForward", level, Constants.LayerLeanForward, 8f);
                break;
        }
    }

    /// <summary>
    /// The tutorial: one page per Tutorial.eState (Welcome shown first); the Falling page holds the
    /// arrow buttons and the side to lean; the Loading page fades and loads GameLoader.
    /// </summary>
    static void BuildTutorial(Transform level)
    {
        Tutorial tutorial = Scenes.Ui<Tutorial>("Tutorial", level);
        tutorial.m_statePages = new Transform[4];
        for (int i = 0; i < tutorial.m_statePages.Length; i++)
        {
            CanvasGroup page = Scenes.Page("Tutorial" + (Tutorial.eState)i, tutorial.transform);
            page.gameObject.SetActive(i == 0);
            tutorial.m_statePages[i] = page.transform;
        }
        tutorial.m_statePages[(int)Tutorial.eState.Welcome].gameObject.AddComponent<TutorialLeft>();
        TutorialFalling falling = tutorial.m_statePages[(int)Tutorial.eState.Falling].gameObject.AddComponent<TutorialFalling>();
        falling.m_leftButton = Scenes.Button("TutorialLeftArrow", falling.transform);
        falling.m_rightButton = Scenes.Button("TutorialRightArrow", falling.transform);
        falling.m_leftButton.color = falling.m_rightButton.color = new Color(1f, 1f, 1f, 0.2f);
        falling.m_leftSide = Scenes.Ui("TutorialLeanLeft", falling.transform).transform;
        falling.m_rightSide = Scenes.Ui("TutorialLeanRight", falling.transform).transform;
        tutorial.m_statePages[(int)Tutorial.eState.Loading].gameObject.AddComponent<LoadingPageTutorial>();
    }

    /// <summary>Adds the supporter hint to a support's wheel: it fades in while the wheel touches a slab.</summary>
    public static void Support(GameObject supportWheel)
    {
        string name = supportWheel.name.Replace("Wheel", "Hint");
        CanvasGroup hint = Scenes.Page(name, supportWheel.transform);
        Scenes.Ui(name + "Arrow", hint.transform).AddComponent<Animator>();
        supportWheel.AddComponent<TutorialSupporterTouch>().m_uiToShow = hint.transform;
    }

    /// <summary>Adds the image effects to a camera, in the order they are applied.</summary>
    public static void Effects(GameObject camera)
    {
        GrayscaleEffect grayscale = camera.AddComponent<GrayscaleEffect>();
        grayscale.shader = new Shader("Hidden/Grayscale Effect");
        grayscale.textureRamp = new Texture2D(256, 1);
        grayscale.rampOffset = 0.1f;
        camera.AddComponent<SepiaToneEffect>().shader = new Shader("Hidden/Sepiatone Effect");
        camera.AddComponent<TwirlEffect>().shader = new Shader("Hidden/Twirt Effect Shader");
        camera.AddComponent<VortexEffect>().shader = new Shader("Hidden/Twist Effect");
    }
}
