/*
 * Shows wave progress, the wave number and the countdown text in the HUD, and exposes the last
 * instance to wake through a static accessor. Each unpaused frame, it reads the wave manager's
 * progress and draws it on the bar.
 */
using UnityEngine;

public class WaveStatusBar : MonoBehaviour {
	
	public UISlider waveProgressBar;
	private WaveManager waveManager;
	
	public UILabel waveNumber;
	public UILabel countdownLabel;
	
	private ParticleSystem waveSparks;
	
	private static WaveStatusBar _instance = null;
	public static WaveStatusBar GetInstance(){
		return _instance;
	}
	
	void Awake(){
		_instance = this;
		waveSparks = GameObject.Find("SparkGauge").GetComponent<ParticleSystem>();
	}
	
	void Start(){
		waveManager = GameObject.Find("WaveManager").GetComponent<WaveManager>();
	}
	
	void Update(){
		if(GameManager.GetInstance().paused){
			return;
		}
		SetWaveProgress(waveManager.WaveProgress);
	}
	
	public void SetWaveProgress(float value){
		// Progress of zero or less becomes 0.0001, which is below the 0.0002 threshold, so the
		// sparks stop; values above 1 are capped at 1.
		if(value <= 0){
			value = 0.0001f;
		}
		if(value > 0.0002f) {
			waveSparks.enableEmission = true;
		}
		else {
			waveSparks.enableEmission = false;
		}
	
		if(value > 1.0f){
			value = 1.0f;
		}
		waveProgressBar.value = value;
	}
	
	public void SetAmountNumber(string as_text) {
		waveNumber.text = "Wave " + as_text;
	}
	
	public void showCountdownTimer(string as_text) {
		countdownLabel.text = as_text;
	}
}
