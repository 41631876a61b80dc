/*
 * Plays GameLoader at level 0 as the tutorial and checks its one-page-per-step display, the
 * falling step's freeze near the fall angle, the arrow and support hints, and the main camera's
 * four image effects. StartTutorial dismisses the info message that opens with time stopped and
 * runs until the rider rides. Shown, Active and Hold read page state or hold keys over frames. The
 * camera tests add a Capture component, which records the last rendered source and walks the blit
 * sources backwards to recover each effect's material in order.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tutorial (level 0 of GameLoader) and the camera's image effects through the
/// example's scenes, then the rules they rest on.
/// </summary>
public class TutorialTests
{
    /// <summary>GameLoader at level 0, its message dismissed, the rider riding.</summary>
    static Cycle StartTutorial()
    {
        Play.Start("GameLoader");
        // Play.Start sets level 0, and the level opens with time stopped until the info message is
        // dismissed.
        Assert.Equal(0f, Time.timeScale);
        Play.Click("InfoMessage", "OnPressedLevel0");
        EngineHost.Run(3f);
        Assert.Equal(Character.eStates.RIDE, GameManager.Instance.m_character.CurrentState());
        return GameManager.Instance.m_cycle;
    }

    static string Shown()
    {
        // Joins the active pages in m_statePages order, so "TutorialWelcome" means that page alone
        // is shown.
        return string.Join(",", GameManager.Instance.m_tutorial.m_statePages.Where(p => p.gameObject.activeSelf).Select(p => p.name));
    }

    static bool Active(string name)
    {
        return Play.Find(name).activeSelf;
    }

    /// <summary>Holds a key over some frames; returns how far the game time went on.</summary>
    static float Hold(KeyCode key, int frames)
    {
        float time = Time.time;
        EngineHost.SetKey(key, true);
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Frame();
        }
        EngineHost.SetKey(key, false);
        // This is a game-time difference, so 0 means time stayed frozen for the whole hold.
        return Time.time - time;
    }

    [Fact]
    public void TutorialShowsOnePagePerStepAndItsLoadingPageLoadsTheLevel()
    {
        StartTutorial();
        Tutorial tutorial = GameManager.Instance.m_tutorial;
        Assert.Equal("TutorialWelcome", Shown());
        Play.Click("Tutorial", "SetState", "Falling");
        Assert.Equal("TutorialFalling", Shown());
        Play.Click("Tutorial", "SetState", "Loading");
        Assert.Equal("TutorialLoading", Shown());
        EngineHost.Run(0.5f);
        // Half a second in, the loading page's alpha is near 0.5, and by 1.1 seconds the level has
        // reloaded.
        Assert.InRange(Play.Get<CanvasGroup>("TutorialLoading").alpha, 0.4f, 0.6f);
        EngineHost.Run(0.6f);
        // After the reload the tutorial object is gone, and Unity's overloaded == reports a
        // destroyed object as null.
        Assert.True(tutorial == null);
        Assert.Equal("GameLoader", EngineHost.SceneName);
        Assert.Equal("TutorialWelcome", Shown());
        Assert.Equal(Character.eStates.RUN, GameManager.Instance.m_character.CurrentState());
    }

    [Fact]
    public void FallingStepFreezesOnlyNearTheFallAngleAndResumesOnlyWhenLeaningTheShownWay()
    {
        Cycle cycle = StartTutorial();
        Play.Click("Tutorial", "SetState", "Falling");
        EngineHost.Run(1f);
        Assert.Equal(1f, Time.timeScale);

        // Pushing forward tips the seat back until it nears the fall angle: play stops there.
        EngineHost.SetKey(KeyCode.D, true);
        // The loop stops as soon as time freezes, capped at 150 frames, so a missing freeze fails
        // the assert below instead of looping on.
        for (int i = 0; i < 150 && Time.timeScale > 0f; i++)
        {
            EngineHost.Frame();
        }
        EngineHost.SetKey(KeyCode.D, false);
        Assert.Equal(0f, Time.timeScale);
        // The freeze lands at most 0.05 past m_maxStabilityAngle, with the cycle leaning backwards
        // and only the lean-left page shown.
        Assert.InRange(cycle.m_dot, cycle.m_settings.m_maxStabilityAngle, cycle.m_settings.m_maxStabilityAngle + 0.05f);
        Assert.Equal(Cycle.eSide.Backwards, cycle.LeanSide());
        Assert.True(Active("TutorialLeanLeft"));
        Assert.False(Active("TutorialLeanRight"));

        // Holding D, the push that caused the lean, keeps time at 0. Holding A, the way the page
        // points, lets more than 0.1 seconds pass in ten frames.
        Assert.Equal(0f, Hold(KeyCode.D, 10));
        Assert.Equal(Character.eStates.RIDE, GameManager.Instance.m_character.CurrentState());
        Assert.True(Hold(KeyCode.A, 10) > 0.1f);
    }

    [Fact]
    public void ArrowButtonsBrightenAndFollowWherePressedAndFadeWhenNot()
    {
        StartTutorial();
        Play.Click("Tutorial", "SetState", "Falling");
        Image left = Play.Get<Image>("TutorialLeftArrow"), right = Play.Get<Image>("TutorialRightArrow");
        // A press at (1000, 300) brightens only the right arrow and moves it to the press point,
        // while the left arrow stays at alpha 0.2.
        EngineHost.SetPress(true, new Vector2(1000f, 300f));
        EngineHost.Run(0.2f);
        EngineHost.SetPress(false, new Vector2(1000f, 300f));
        Assert.True(right.color.a > 0.4f);
        Assert.Equal(new Vector3(1000f, 300f, 0f), right.rectTransform.position);
        Assert.Equal(0.2f, left.color.a, 3);

        float bright = right.color.a;
        EngineHost.Run(1f);
        // With no press, the right arrow's alpha falls by 0.1 over one second.
        Assert.Equal(bright - 0.1f, right.color.a, 2);
    }

    [Fact]
    public void SupporterHintFadesInWhileASupportTouchesASlabAndOutAfterTheLastContact()
    {
        StartTutorial();
        CanvasGroup hint = Play.Get<CanvasGroup>("FrontSupportHint");
        Animator arrow = Play.Get<Animator>("FrontSupportHintArrow");
        Assert.Equal(0f, hint.alpha);
        Play.Send("FrontSupportWheel", "OnCollisionEnter", "Road");
        // Two enters count as two contacts: after one exit the hint is still fading in, and only
        // the second exit sets the arrow to state 2 and starts the fade out.
        Play.Send("FrontSupportWheel", "OnCollisionEnter", "Road");
        EngineHost.Run(0.5f);
        // An alpha near 0.5 after half a second means the hint fades in at about one unit per
        // second.
        Assert.InRange(hint.alpha, 0.45f, 0.6f);
        Assert.Equal(1, arrow.GetInteger("State"));

        Play.Send("FrontSupportWheel", "OnCollisionExit", "Road");
        EngineHost.Run(0.3f);
        Assert.InRange(hint.alpha, 0.75f, 0.9f);
        Play.Send("FrontSupportWheel", "OnCollisionExit", "Road");
        Assert.Equal(2, arrow.GetInteger("State"));
        EngineHost.Run(1f);
        // One second after the last exit the hint is gone, and the rear hint never showed because
        // only the front support touched.
        Assert.Equal(0f, hint.alpha);
        Assert.Equal(0f, Play.Get<CanvasGroup>("RearSupportHint").alpha);
    }

    /// <summary>Reads what each camera effect blitted, from the last destination back to the first.</summary>
    class Capture : MonoBehaviour
    {
        public RenderTexture m_source;

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // Only the incoming source is kept and nothing is written to destination, so this
            // component records the output of the effects before it.
            m_source = source;
        }

        public Material[] Chain(int count = 4)
        {
            Material[] chain = new Material[count];
            RenderTexture texture = m_source;
            // Walks back from the last effect's output through each blit source, so chain[0] ends
            // up as the first effect. The texture left after count steps must have no blit
            // material, which shows the chain is exactly count long.
            for (int i = chain.Length - 1; i >= 0; i--)
            {
                chain[i] = texture.blitMaterial;
                texture = (RenderTexture)texture.blitSource;
            }
            Assert.Null(texture.blitMaterial);
            return chain;
        }
    }

    [Fact]
    public void CameraEffectsHandTheirValuesToTheirMaterialsAndBlitInTurn()
    {
        Play.Start("GameLoader");
        GameObject camera = Play.Find("MainCamera");
        Capture capture = camera.AddComponent<Capture>();
        EngineHost.Frame();
        Material[] chain = capture.Chain();
        GrayscaleEffect grayscale = camera.GetComponent<GrayscaleEffect>();
        Assert.NotNull(grayscale.textureRamp);
        // The camera applies grayscale, then sepia, twirl and vortex, in that order.
        Assert.Same(grayscale.shader, chain[0].shader);
        Assert.Same(grayscale.textureRamp, chain[0].GetTexture("_RampTex"));
        Assert.Equal(grayscale.rampOffset, chain[0].GetFloat("_RampOffset"));
        Assert.Same(camera.GetComponent<SepiaToneEffect>().shader, chain[1].shader);
        TwirlEffect twirl = camera.GetComponent<TwirlEffect>();
        VortexEffect vortex = camera.GetComponent<VortexEffect>();
        Assert.Same(twirl.shader, chain[2].shader);
        // Twirl converts its angle to radians before setting _Angle, checked to four decimals.
        Assert.Equal(twirl.angle * Mathf.Deg2Rad, chain[2].GetFloat("_Angle"), 4);
        Assert.Equal(new Vector4(0.5f, 0.5f, 0.3f, 0.3f), chain[2].GetVector("_CenterRadius"));
        Assert.Same(vortex.shader, chain[3].shader);
        Assert.Equal(new Vector4(0.5f, 0.5f, 0.4f, 0.4f), chain[3].GetVector("_CenterRadius"));

        // Switched off, an effect drops its material; switched on, it builds a fresh one.
        twirl.enabled = false;
        // Disabling drops the material at once, so the old reference compares null, and the next
        // frame's chain has three effects with vortex last.
        Assert.True(chain[2] == null);
        EngineHost.Frame();
        Assert.Same(vortex.shader, capture.Chain(3)[2].shader);
        twirl.enabled = true;
        EngineHost.Frame();
        Material fresh = capture.Chain()[2];
        Assert.Same(twirl.shader, fresh.shader);
        // Re-enabling builds a new material instead of reusing the dropped one.
        Assert.NotSame(chain[2], fresh);
    }

    [Fact]
    public void CameraEffectsSwitchThemselvesOffWhereEffectsOrTheirShaderAreNotSupported()
    {
        Play.Start("GameLoader");
        // With effects unsupported, a reloaded scene has every ImageEffectBase on the camera
        // disabled after one frame.
        EngineHost.ImageEffectsSupported = false;
        EngineHost.LoadScene("GameLoader");
        EngineHost.Frame();
        Assert.DoesNotContain(Play.Find("MainCamera").GetComponents<ImageEffectBase>(), e => e.enabled);

        EngineHost.ImageEffectsSupported = true;
        EngineHost.LoadScene("GameLoader");
        GameObject camera = Play.Find("MainCamera");
        // Only the twirl shader is replaced before the first frame, and only the third effect,
        // twirl, ends up disabled.
        camera.GetComponent<TwirlEffect>().shader = new Shader("Hidden/Twirt Effect Shader", false);
        EngineHost.Frame();
        Assert.Equal(new[] { true, true, false, true }, camera.GetComponents<ImageEffectBase>().Select(e => e.enabled));
    }
}
