/*
 * Shows mana in the UI. Awake stores the newest instance in a static field, so other code can set
 * the label text and the gauge fill.
 */
using UnityEngine;

public class ManaPanel : MonoBehaviour
{
    public UILabel ManaAmount;
	public UISlider manaGauge;
    public TweenColor color;
    private static ManaPanel m_instance;
    public static ManaPanel Instance
    {
        get { return m_instance; }
    }
    void Awake()
    {
        m_instance = this;
    }
    public void SetAmountLabel(string as_text)
    {
        ManaAmount.text = as_text;
    }

    public void SetGaugeLevel(float value)
    {
        // NGUI sliders take a fill fraction from 0 to 1, so callers pass a ratio, not a raw mana
        // amount.
        manaGauge.value = value;
    }
}
