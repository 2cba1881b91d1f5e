using UnityEngine;

public class LoadScreen : MonoBehaviour {
    public static string sceneToLoad;
    public Renderer backdropRenderer; //The renderer on the loadscreen's backdrop
    public UIProgressBar bar; //A link to the loadbar (must be a UIProgressBar). Leave blank to ignore.
    public float requiredValue = 1; //At this percentage, the LoadScreen switches to the next level
    /// <summary>
    /// The first progress callback is skipped because the bar starts at 1 and would trigger loading
    /// immediately.
    /// </summary>
    public bool ignoreFirst = true; //Ignore the first time the progress bar is loaded (it's value is set to 1 by default)

    private void Start() {
    }

    public void LoadScene() {
        Application.LoadLevel(LoadScreen.sceneToLoad);
    }

    public void OnProgress() {
        //Example of how you might get notified when the progress bar changes.
        //Ignores if ignoreFirst is true    

        if (ignoreFirst) {
            //Don't do the first time (this will make the progress bar invisible)
            ignoreFirst = false;
            return;
        }

        // Leaving bar empty means the scene is never loaded from here.
        if (bar != null && bar.value >= requiredValue) {
            LoadScene();
        }
        if (backdropRenderer) {
            // Expects a material at Resources/LoadScreen/<scene name>; a missing one assigns null.
            backdropRenderer.material = (Resources.Load("LoadScreen/" + sceneToLoad, typeof(Material)) as Material);
        }
    }
}
