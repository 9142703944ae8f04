/*
 * Runs the startup sequence. Awake clears any pause and applies a saved or automatic quality level
 * while a coroutine shows a spinner, initialises authentication and save data, and loads the
 * player. The coroutine then holds for a fixed number of frames and hands off to StartGame, which
 * either continues a living character's game or opens the main menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameLoader : MonoBehaviour {
	bool splashEnded = false;
	static readonly bool loadMainMenu = false;
	bool loadOld;
	int fakeLoadCycles = 32;
	int fakeLoadCyclesSignedIn = 84;

	void Awake(){
		Debug.Log ("GAMELOADER");
		if (Game.IsPaused) {
			Game.Instance.SetPause(false);
		}
		StartCoroutine(Initialize());
		if (PlayerPrefs.HasKey ("quality_level")) {
			QualityMenu.SetQuality (PlayerPrefs.GetInt ("quality_level"));
		} else {
			QualityMenu.SetQuality(QualityMenu.GetAutoQuality());
		}
	}

    IEnumerator Initialize()
    {
        LoadingSpinner.Instance.Show("Loading");
        // Yielding one frame lets the spinner appear before the load work below runs.
        yield return null; 

        SelsavexMedia.Authentication.Authenticator.Init();

        SaveManager.Instance.Fix_FBLogin_1_4_17();

        if (GameVersion.ShouldDebug())
            Debug.Log("Loading game");
        Player.Load();
        SaveManager.Instance.Save(false);

		// Set replays_allowed
		if (!PlayerPrefs.HasKey ("replays_allowed") && PlayerPrefs.HasKey("quality_level")) {
			// This runs only when a quality level has been saved and replays have not been set
			// yet; a quality below level 2 or an Android device turns replays off.
			if((QualitySettings.GetQualityLevel() < 2) ||
					Application.platform == RuntimePlatform.Android) {
				PlayerPrefs.SetInt ("replays_allowed", 0);
			}
            else
            {
				PlayerPrefs.SetInt ("replays_allowed", 1);
			}
		}

        SocialManager.Instance.Login(true);

        float cycles =
            SelsavexMedia.Authentication.Authenticator.HasLoggedIn ?
            fakeLoadCyclesSignedIn :
            fakeLoadCycles;
		// Each pass waits one frame, so the spinner stays for 32 frames, or 84 once signed in; at
		// 60 frames per second that is about half a second or 1.4 seconds.
		while (cycles > 0) {
			cycles--;
			yield return null;
		}

        LoadingSpinner.Instance.Hide();
        SplashScreen.SplashInitComplete = true;
        StartGame();
	}

	void StartGame() {
		// The splashEnded flag makes the hand-off run once per loader.
		if( splashEnded == true ) { return; }

		if (GameVersion.ShouldDebug())
			Debug.Log( "StartGame" );
		splashEnded = true;

        Player.Load();
        if (Player.GetCharacterData() != null &&
            Player.GetPlayerData().playerState != PlayerData.State.CharacterSelect &&
            Player.GetCharacterData().isAlive)
        {
			loadOld = true;
		} else {
			loadOld = false;
		}

        GameStats.OnStartGame();
        if (!loadMainMenu)
        {
		    if (loadOld) {
                GameStats.Log("game_started_continue", false);
                Player.ContinueGame();
		    } else {
                GameStats.Log("game_started_new", false);
                SceneManager.LoadScene("MainMenu");
		    }
        }
        else
        {
            SceneManager.LoadScene("MainMenu");
        }
		ScreenManager.RenderOnGUI = true;
	}
}
