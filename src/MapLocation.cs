/*
 * Starts a region from the map: EnterArea sends it to its first level and EnterAreaCheckpoint to
 * its last checkpoint. Each sets that region's LevelLoader index by mapId, then EnterMap goes
 * through the "SimpleLoading" scene to sceneName.
 */
using UnityEngine;

public class MapLocation : MonoBehaviour {
    public string sceneName;
    public int mapId;
    private int mapToEnter;

    private void Awake()
    {

    }

    // Game scene (On map in Ouskirts)
    public void EnterArea()
    {
        LoadScreen.sceneToLoad = sceneName;
        // Only mapId 1 to 6 have a level index; any other id leaves LevelLoader untouched but
        // still loads the scene.
        switch (mapId)
        {
            case 1:
                LevelLoader.crowsLevelToLoad = 0;
                break;
            case 2:
                LevelLoader.burningSandsLevelToLoad = 0;
                break;
            case 3:
                LevelLoader.frostWindLevelToLoad = 0;
                break;
			case 4:
				LevelLoader.woodsLevelToLoad = 0;
				break;
            case 5:
                LevelLoader.krakenLevelToLoad = 0;
                break;
            case 6:
                LevelLoader.dragonLevelToLoad = 0;
                break;
        }
        EnterMap(mapId);
        Debug.Log(sceneName);  
    }

    public void EnterAreaCheckpoint()
    {
        LoadScreen.sceneToLoad = sceneName;
        switch (mapId)
        {
            case 1:
                // Each checkpoint entry copies LevelLoader's stored last checkpoint for the same
                // region into its level-to-load index.
                LevelLoader.crowsLevelToLoad = LevelLoader.crowsLastCheckpoint;
                break;
            case 2:
                LevelLoader.burningSandsLevelToLoad = LevelLoader.burningSandsLastCheckpoint;
                break;
            case 3:
                LevelLoader.frostWindLevelToLoad = LevelLoader.frostWindLastCheckpoint;
                break;
			case 4:
				LevelLoader.woodsLevelToLoad = LevelLoader.woodsLastCheckpoint;
				break;
             case 5:
                LevelLoader.krakenLevelToLoad = LevelLoader.krakenLastCheckpoint;
                break;
            case 6:
                LevelLoader.dragonLevelToLoad = LevelLoader.dragonLastCheckpoint;
                break;
        }
        EnterMap(mapId);
    }

    /// <summary>
    /// The mapId argument is only stored in mapToEnter; which scene loads depends on sceneName
    /// alone.
    /// </summary>
    public void EnterMap(int mapId)
    {
        mapToEnter = mapId;
        this.enabled = false;
        // Goes through the loading scene, whose SimpleLoadScreen reads nextLevel.
        SimpleLoadScreen.nextLevel = sceneName;
        Application.LoadLevel("SimpleLoading");
    }
}
