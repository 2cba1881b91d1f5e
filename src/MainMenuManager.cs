/*
 * Runs the main menu. Awake caps the frame rate at 60, copies the difficulty from Global and
 * initializes encrypted local data. Each difficulty loader sets both Global.difficulty and the
 * local field before calling LoadGameLevel, which saves the choice and goes through the
 * SimpleLoading scene to mainGameLevel.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{	
	public string mainGameLevel;

	///////////////////////////////////////////////

	//Difficulty settings, set it from menu before start
	public enum GameDifficulty { Easy, Medium, Hard };
	public GameDifficulty difficulty;	
	
	void Awake()
	{
		// on limite le framerate au max du programme (30 ou 60)
		Application.targetFrameRate = 60;

        difficulty = GetDifficulty();

		///Data Protection
		LocalEncryptedData.Initialize ();

	}
	///////////////////////////////////////
	void LoadGameLevelEasy()
	{
		Global.difficulty = Difficulty.Easy;
		difficulty = GameDifficulty.Easy;
		LoadGameLevel ();
	}
	void LoadGameLevelNormal()
	{
		Global.difficulty = Difficulty.Medium;
		difficulty = GameDifficulty.Medium;
		LoadGameLevel ();
	}
	void LoadGameLevelHard()
	{
		Global.difficulty = Difficulty.Hard;
		difficulty = GameDifficulty.Hard;
		LoadGameLevel ();
	}

	void LoadGameLevel()
	{
		// Saves the enum's ordinal: Easy 0, Medium 1, Hard 2.
		PlayerPrefs.SetInt ("Difficulty", (int)difficulty);

		SimpleLoadScreen.nextLevel = mainGameLevel;
		Application.LoadLevel ("SimpleLoading");
	}
	//Getter
	public static GameDifficulty GetDifficulty()
	{
		// Easy is also the result for any Global value not matched below.
		GameDifficulty lDif = GameDifficulty.Easy;
		switch (Global.difficulty) {
		case Difficulty.Easy:
			lDif = GameDifficulty.Easy;
			break;
		case Difficulty.Medium:
			lDif = GameDifficulty.Medium;
			break;
		case Difficulty.Hard:
			lDif = GameDifficulty.Hard;
			break;
		default:
			break;
		}
		return lDif;
	}

	////////////////////////////////
	void BtnGameCenter() {
	}
}
