/*
 * Keeps six tuning values on GameManager.Instance in step with a page of UI sliders, and on Play
 * copies them into the cycle's settings before handing over to the pause page. Every time the page
 * is shown, OnEnable loads the current GameManager values into the sliders. Each slider's change
 * handler then writes its new value straight back to GameManager. The cycle itself only receives
 * the values when Play is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SettingPage : MonoBehaviour
{
    /// <summary>
    /// Page activated when Play closes this one.
    /// </summary>
    public PausePage m_pausePage;

    /// <summary>
    /// Pairs one slider with the Text that shows its number; the page finds an entry by its
    /// position in m_sliders.
    /// </summary>
    [Serializable]
    public class SliderSettings
    {
        public eSliderType m_type;
        public Slider m_slider;
        public Text m_value;

        public void OnUpdate()
        {
            // Uses the default float formatting, so a value of 0.5 shows as "0.5".
            m_value.text = m_slider.value.ToString();
        }

        public void SetValue( float value )
        {
            m_slider.value = value;
            // Refreshes the label straight after writing the slider, so the text matches the value
            // set in code.
            OnUpdate();
        }
    }

    /// <summary>
    /// Indexed by eSliderType: entries 0 to 5 must follow the eSliderType order, from
    /// FallAngle to ForceMax, and the array needs at least six entries.
    /// </summary>
    public SliderSettings[] m_sliders;

    /// <summary>
    /// Resets each GameManager value to its default and moves its slider to match.
    /// </summary>
    public void OnResetPressed()
    {
        GameManager.Instance.FallArea = GameManager.Instance.FallAreaDefault;
        m_sliders[(int)eSliderType.FallAngle].SetValue( GameManager.Instance.FallAreaDefault );
        GameManager.Instance.StabilityFactor = GameManager.Instance.StabilityFactorDefault;
        m_sliders[(int)eSliderType.StabilityFactor].SetValue( GameManager.Instance.StabilityFactorDefault );
        GameManager.Instance.SeatCounterPush = GameManager.Instance.SeatCounterPushDefault;
        m_sliders[(int)eSliderType.SeatCounterPush].SetValue( GameManager.Instance.SeatCounterPushDefault );
        GameManager.Instance.SeatCounterPushBack = GameManager.Instance.SeatCounterPushBackDefault;
        m_sliders[(int)eSliderType.SeatCounterPushBack].SetValue( GameManager.Instance.SeatCounterPushBackDefault );
        GameManager.Instance.Force = GameManager.Instance.ForceDefault;
        m_sliders[(int)eSliderType.Force].SetValue( GameManager.Instance.ForceDefault );
        GameManager.Instance.ForceMax = GameManager.Instance.ForceMaxDefault;
        m_sliders[(int)eSliderType.ForceMax].SetValue( GameManager.Instance.ForceMaxDefault );
        // Re-reads the just-reset GameManager values into the sliders, so each slider is set to
        // its default a second time.
        OnEnable();
    }

    /// <summary>
    /// Some names differ between the two sides: FallArea feeds m_maxStabilityAngle, Force feeds
    /// m_forceDelta and SeatCounterPush feeds m_seatCounterForce.
    /// </summary>
    public void OnPlayPressed()
    {
        GameManager.Instance.m_cycle.m_settings.m_maxStabilityAngle = GameManager.Instance.FallArea;
        GameManager.Instance.m_cycle.m_settings.m_stabilityFactor = GameManager.Instance.StabilityFactor;
        // The stability factor and the max force go into both the live field and its backup.
        GameManager.Instance.m_cycle.m_settings.m_stabilityFactorBackup = GameManager.Instance.StabilityFactor;
        GameManager.Instance.m_cycle.m_settings.m_seatCounterForce = GameManager.Instance.SeatCounterPush;
        GameManager.Instance.m_cycle.m_settings.m_seatCounterForceBack = GameManager.Instance.SeatCounterPushBack;
        GameManager.Instance.m_cycle.m_settings.m_forceDelta = GameManager.Instance.Force;
        GameManager.Instance.m_cycle.m_settings.m_maxForce = GameManager.Instance.ForceMax;
        GameManager.Instance.m_cycle.m_settings.m_maxForceBackup = GameManager.Instance.ForceMax;
        // The settings are copied before the page is hidden. The next time it is shown, OnEnable
        // reloads the sliders.
        this.gameObject.SetActive( false );
        m_pausePage.gameObject.SetActive( true );
    }

    /// <summary>
    /// Unity calls this each time the page becomes active, so the sliders show whatever GameManager
    /// holds at that moment.
    /// </summary>
    void OnEnable()
    {
        m_sliders[(int)eSliderType.FallAngle].SetValue( GameManager.Instance.FallArea );
        m_sliders[(int)eSliderType.StabilityFactor].SetValue( GameManager.Instance.StabilityFactor );
        m_sliders[(int)eSliderType.SeatCounterPush].SetValue( GameManager.Instance.SeatCounterPush );
        m_sliders[(int)eSliderType.SeatCounterPushBack].SetValue( GameManager.Instance.SeatCounterPushBack );
        m_sliders[(int)eSliderType.Force].SetValue( GameManager.Instance.Force );
        m_sliders[(int)eSliderType.ForceMax].SetValue( GameManager.Instance.ForceMax );
    }

    /// <summary>
    /// Values 0 to 5 serve directly as indices into m_sliders.
    /// </summary>
    public enum eSliderType
    {
        FallAngle,
        StabilityFactor,
        SeatCounterPush,
        SeatCounterPushBack,
        Force,
        ForceMax,
    }

    /// <summary>
    /// Stores the new value on GameManager right away and refreshes its label. The cycle's settings
    /// stay unchanged until OnPlayPressed runs.
    /// </summary>
    public void OnFallAngleChanged( float value )
    {
        GameManager.Instance.FallArea = value;
        m_sliders[(int)eSliderType.FallAngle].OnUpdate();
    }

    public void OnStabilityFactorChanged( float value )
    {
        GameManager.Instance.StabilityFactor = value;
        m_sliders[(int)eSliderType.StabilityFactor].OnUpdate();
    }

    public void OnSeatCounterPushChanged( float value )
    {
        GameManager.Instance.SeatCounterPush = value;
        m_sliders[(int)eSliderType.SeatCounterPush].OnUpdate();
    }

    public void OnSeatCounterPushBackChanged( float value )
    {
        GameManager.Instance.SeatCounterPushBack = value;
        m_sliders[(int)eSliderType.SeatCounterPushBack].OnUpdate();
    }

    public void OnForceChanged( float value )
    {
        GameManager.Instance.Force = value;
        m_sliders[(int)eSliderType.Force].OnUpdate();
    }

    public void OnForceMaxChanged( float value )
    {
        GameManager.Instance.ForceMax = value;
        m_sliders[(int)eSliderType.ForceMax].OnUpdate();
    }

    void Awake()
    {
        // Starts hidden, so the page appears only when another object activates it.
        this.gameObject.SetActive( false );
    }

    // Update is called once per frame
    void Update()
    {

    }
}
