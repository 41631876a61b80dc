/*
 * Builds the main menu scene: the first-launch default, the audio, a canvas with one page per
 * GuiManager.eState value, each page's content, the button receiver, the splash and finally the
 * GuiManager. Pages are created by casting their index to eState, so pages[(int)state] is always
 * the page named after that state. The content builders all work on those pages and share the
 * Models helper for the character lineups. GuiManager gets the whole pages array last.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The MainMenu scene: the nine GUI pages (named as GuiManager.eState), the buttons' receiver, the
/// audio, the splash and each page's content, wired as the inspector would. The pages and their
/// content are built before "GUI", so their scripts wake (GuiLevel registers itself, Shop keeps its
/// positions) before GuiManager hides every page.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// Short model names. Models prefixes them, so the Shop page's models are named ShopHorse,
    /// ShopCow and so on.
    /// </summary>
    static readonly string[] s_characters = { "Horse", "Cow", "Pig", "Sheep", "Bull" };

    public static void Build()
    {
        // A first launch starts with the Cow as its character.
        Scenes.Obj("FirstLaunch").AddComponent<FirstLaunch>().m_defaultCharacter = Character.eCharacterType.Cow;
        LevelScene.Audio();

        Transform canvas = Scenes.Ui("Canvas").transform;
        Transform[] pages = new Transform[9];
        for (int i = 0; i < pages.Length; i++)
        {
            // Page i is named after eState value i, so the array index and the state match for all
            // nine pages.
            pages[i] = Scenes.Page(((GuiManager.eState)i).ToString(), canvas).transform;
        }

        Image play = Scenes.Button("PlayButton", pages[(int)GuiManager.eState.MainMenu]);
        play.gameObject.AddComponent<Outline>();
        play.gameObject.AddComponent<OutlineEffect>();
        BuildShop(pages[(int)GuiManager.eState.Shop]);
        // The Levels page gets its own set of five models, separate from the Shop's.
        pages[(int)GuiManager.eState.Levels].gameObject.AddComponent<GuiLevel>().m_characters = Models("Levels", pages[(int)GuiManager.eState.Levels]);
        BuildAbout(pages[(int)GuiManager.eState.About]);
        pages[(int)GuiManager.eState.Loading].gameObject.AddComponent<LoadingPage>();
        BuildHats(pages[(int)GuiManager.eState.Hats]);
        BuildHelp(pages[(int)GuiManager.eState.Help]);

        Scenes.Ui<EventReceiver>("Buttons", canvas);

        GameObject splash = Scenes.Ui("Splash", canvas);
        splash.AddComponent<CanvasGroup>();
        GameFadeOut fade = splash.AddComponent<GameFadeOut>();
        // The splash waits one second and holds both logos.
        fade.m_wait = 1f;
        fade.m_logo = Scenes.Ui("Logo", splash.transform);
        fade.m_logoDC = Scenes.Ui("LogoDC", splash.transform);

        GuiManager gui = Scenes.Obj("GUI").AddComponent<GuiManager>();
        // GuiManager indexes this array by state, so it must keep the order built above.
        gui.m_stateObjects = pages;
        // A quarter-second cross-fade: GuiManager fades out only the page it just left.
        gui.m_fadeSpeed = 4f;
    }

    /// <summary>The five character models in eCharacterType order, named prefix + type, each with an Animator.</summary>
    static Transform[] Models(string prefix, Transform page)
    {
        Transform[] models = new Transform[s_characters.Length];
        for (int i = 0; i < models.Length; i++)
        {
            // Models are spaced 2 apart on the first axis, from 0 for index 0 to 8 for index 4.
            GameObject model = Scenes.Obj(prefix + s_characters[i], page, 2f * i);
            model.AddComponent<MeshRenderer>();
            model.AddComponent<Animator>();
            models[i] = model.transform;
        }
        return models;
    }

    static void BuildShop(Transform page)
    {
        Shop shop = page.gameObject.AddComponent<Shop>();
        shop.m_characters = Models("Shop", page);
        // The shop platform sits one unit below the page's origin.
        shop.m_platform = Scenes.Obj("ShopPlatform", page, 0f, -1f).transform;
    }

    static void BuildAbout(Transform page)
    {
        ScrollRect credits = Scenes.Ui<ScrollRect>("Credits", page);
        credits.verticalScrollbar = Scenes.Ui<Scrollbar>("CreditsScrollbar", credits.transform);
        AutoScroller scroller = credits.gameObject.AddComponent<AutoScroller>();
        scroller.m_scrollRect = credits;
        // The scroller gets the credits ScrollRect and a speed of 0.1.
        scroller.m_speed = 0.1f;
    }

    static void BuildHats(Transform page)
    {
        Hats hats = page.gameObject.AddComponent<Hats>();
        hats.m_autoSwitch = Scenes.Ui<Toggle>("AutoSwitch", page);
        Transform center = Scenes.Ui("HatCenter", page).transform;
        for (int i = 0; i < 3; i++)
        {
            string name = "Hat" + i;
            GuiHats card = Scenes.Ui<GuiHats>(name, page);
            // Cards sit 3 apart. Card i is unlocked by level i + 1, which matches the level
            // builder, where level 1 unlocks hat 0.
            card.transform.localPosition = new Vector3(3f * i, 0f, 0f);
            card.m_index = i;
            card.m_levelToUnlock = i + 1;
            card.m_hats = hats;
            card.m_center = center;
            card.m_hatTransform = Scenes.Obj(name + "Model", card.transform).transform;
            card.m_hatRenderer = card.m_hatTransform.gameObject.AddComponent<MeshRenderer>();
            card.m_locked = Scenes.Ui(name + "Locked", card.transform).GetComponent<RectTransform>();
            card.m_buttonImage = Scenes.Button(name + "Button", card.transform);
            card.m_buttonText = Scenes.Ui<Text>(name + "Text", card.m_buttonImage.transform);
        }
    }

    static void BuildHelp(Transform page)
    {
        page.gameObject.AddComponent<Help>();
        HelpWheelRotate wheel = Scenes.Obj("HelpWheel", page).AddComponent<HelpWheelRotate>();
        // The help wheel turns about the forward axis at speed 2.
        wheel.m_axis = Vector3.forward;
        wheel.m_speed = 2f;
    }
}
