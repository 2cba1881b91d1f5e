using UnityEngine;

public class LifePanel : MonoBehaviour
{
    public UILabel LifeAmount;
	public UISlider lifeGauge;
    /// <summary>
    /// The last LifePanel to run Awake becomes Instance, which stays null until one has awoken.
    /// </summary>
    private static LifePanel m_instance;
    public static LifePanel Instance
    {
        get { return m_instance; }
    }
    void Awake()
    {
        m_instance = this;
    }
    public void SetAmountLabel(string as_text)
    {
        LifeAmount.text = as_text;
    }

    public void SetGaugeLevel(float value)
    {
        lifeGauge.value = value;
    }
}
