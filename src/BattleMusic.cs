using UnityEngine;

/// <summary>
/// Plays the intro clip once, then loops the battle clip, and fades music for death, pause and the
/// boss theme.
/// </summary>
public class BattleMusic : MonoBehaviour {

    public static BattleMusic music;    //Creates a static reference to this object
    public AudioClip battleStart;       //Holds the start battle music.
    public AudioClip battleLoop;        //Holds the loop battle music.
    public AudioClip bossTheme;
    private float lastRealtime = 0f;    //Time from one frame ago
    [System.NonSerialized]
    public float initialTime = -1;      //The time we started playing (-1 if we're not or start music isn't playing) 
    [System.NonSerialized]
    private WaveManager waveManager;

    private float musicVolume = 1f;         //Use this to get hold of your music volume
    public float fadeSpeed = 0.1f;          //How fast to fade out the music
    public float fadeInSpeed = 0.1f;        //How fast to fade in the music

    private float audioVolume = 1f;
    private bool fade = false;              //Should we be fading out?
    private bool fadeIn = false;            //Should we be fading in?
    private bool waitingToFade = false;     //Is a fadeIn queued to happen?

    void Awake(){
        //This becomes the new music
        music = this;


        // Without an intro clip the loop clip starts at once with looping on, so the switch in
        // Update never fires.
        if(battleStart){
            audio.clip = battleStart;
            audio.Play();
        }else{
            audio.clip = battleLoop;
            audio.loop = true;
            audio.Play();
        }
        //Make sure we set the lastRealtime to realtimeSinceStartup (since we may pause in the future)
        lastRealtime = Time.realtimeSinceStartup;

        waveManager = FindObjectOfType(typeof(WaveManager)) as WaveManager;
    }

	private void Update () {
	    // The game-over screen pauses too; the player's death fades the music out below instead.
	    if (GameManager.GetInstance ().paused && PCManager.GetInstance().isAlive()) {
	        SetPause(true);
	    }
	    // A non-looping source that has stopped means the intro finished; switching to the loop
	    // clip also sets loop, so this runs once per intro.
	    if(!audio.loop && !audio.isPlaying) {
	        audio.loop = true;
	        audio.clip = battleLoop;
	        audio.Play();
	    }
	    //Check if player is dead (no life left)
	    if (!PCManager.GetInstance().isAlive()) {
	        //Fade down Gameplay music
	        audio.volume -= (Time.realtimeSinceStartup - lastRealtime)*0.2f*(1/musicVolume);    //Last decimal is the fade time
	    }else if (PCManager.GetInstance().isAlive() && !fade && !fadeIn) {
            //Fade nhanh nhac khi choi game (battle super music)
	        if (audio.volume < musicVolume) {
	            // Uses real time rather than deltaTime, so the fade still moves while timeScale is
	            // zero; at musicVolume 1 it rises 0.4 per real second.
	            audio.volume += (Time.realtimeSinceStartup - lastRealtime) * 0.4f * (1 / musicVolume);
	        }
	    }	
	    
        //Check to make sure we're fading or fading in
        if (fade){
            //If the volume is larger than 0.01 then fade it to 0
            if (audio.volume > .01){
                // Fade-out is frame-time based and stops at 0.01, not 0, so a small residual
                // volume is left.
                audio.volume -= Time.deltaTime*fadeSpeed;
            }
            //If volume is now less than or equal to 0.01 then we're done fading
            if (audio.volume <= .01f){
                // Clearing waitingToFade here is what releases a queued fade-in from FadeToBoss.
                waitingToFade = false;
                fade = false;
            }
        }
        //If it's ready to fade in and we aren't waiting on a fade
        if (fadeIn && !waitingToFade){
            //Audio is less than 1, so fade in
            if(audio.volume < audioVolume){
                audio.volume += Time.deltaTime*fadeInSpeed;
            }else{
                fadeIn = false;
            }
        }

        // Must run last each frame; the real-time fades above depend on the gap since the previous
        // frame.
        lastRealtime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Sets loop off so the intro clip is treated as the next piece, but does not call Play.
    /// </summary>
    public void Reset(){
        //Applies the music's volume to the speaker
        audio.loop = false;
        audio.clip = battleStart;
        audio.volume = musicVolume;
        initialTime = Time.realtimeSinceStartup;    //Marks the time we got to the start of the stage

        //Sets the background music
        audio.clip = battleStart;
    }

    public void SetPause(bool pause){
        // The backup in audioVolume is also the target of the boss fade-in, so pausing changes how
        // loud the boss theme ends up.
        if (pause){
            //Backup the old volume
            audioVolume = audio.volume;
            //Drop the volume
            audio.volume = .1f*musicVolume;
        }else{
            //Sets the stored volume back to the audio
            audio.volume = audioVolume;
            //Need to set lastRealtime here otherwise it will jump
            lastRealtime = Time.realtimeSinceStartup;
        }
    }

    public void CutMusic(){
        //Starts fading the music on the next frame
        fade = true;
    }

    //Called by Playmaker
    public void FadeToBoss(){
        //Ensures the boss music is playing (in case it was already faded down)
        audio.clip = bossTheme;
        audio.Play();
        // Starting at zero lets the fade-in ramp up; waitingToFade holds it back until a CutMusic
        // fade-out reaches 0.01.
        audio.volume = 0;       //Quick down here
        //Set fade in to true, and waitingToFade while a fade out runs, to ensure that we wait until it is done
        fadeIn = true;
        waitingToFade = fade;
    }
}
