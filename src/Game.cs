using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This singleton uses the OnEnable and OnApplicationQuit functions to handle
/// the setting of the INSTANCE variable.
/// </summary>
public class Game : MonoBehaviour {
	private static Game instance = null;
	private static bool isPaused;
	public bool pauseSounds = true;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static Game Instance
	{
		// The lookup order is the cached instance, then a scene object named GameManager, then the
		// GameManager prefab from Resources, then a bare new object with default fields.
		get
		{
			if (!instance)
			{
				GameObject go = GameObject.Find ("GameManager");
				if (go)
					instance = go.GetComponent<Game> ();

				if (!instance)
				{
					Object prefab = Resources.Load("GameManager");
					// The cast gives null when the loaded asset is not a GameObject, so the
					// fallback below still runs.
					go = prefab ? Instantiate(prefab) as GameObject : null;

					if (go)
					{
						go.name = "GameManager";
						if (GameVersion.ShouldDebug())
							Debug.LogWarning("Creating a new GameManager.");
						instance = go.GetComponent<Game>();
					}
				}

				if (!instance)
				{
					if (GameVersion.ShouldDebug())
						Debug.LogWarning("No GameManager prefab found from memory or Resources. Creating a new GameManager.");
					instance = new GameObject("GameManager").AddComponent<Game>();
				}
			}
			return instance;
		}
	}

	public static event System.Action<bool> OnPauseGame;
	public static bool IsPaused {
		get {
			return isPaused;
		}
		set {
			// Setting this goes through the instance so timeScale, audio and the event follow, and
			// it may create a GameManager.
			Instance.SetPause (value);
		}
	}

	public delegate void GamestateHandler(Gamestate state);
	public static event GamestateHandler OnStateChange;
	private Gamestate state;
	public Gamestate State {
		get {
			return state;
		}
		set {
			// Assigning the current state again is a no-op, so OnStateChange only fires on a real
			// change.
			if (value != state) {
				state = value;

				if (GameVersion.ShouldDebug())
					Debug.Log(state);
				if (OnStateChange != null)
					OnStateChange(state);
			}
		}
	}

	/// <summary>
	/// Called on script start.
	/// </summary>
	void Awake(){
		DontDestroyOnLoad (gameObject);
		instance = this;
	}

	/// <summary>
	/// Makes us the game manager and ensures only we are on the game manager.
	/// </summary>
	void OnEnable(){
		// Set ourselves as the instance
		instance = this;

		// See if there are any other game managers and log a warning if so.
		object[] objs = GameObject.FindObjectsOfType (typeof(Game));
		// Any count other than one removes this object. The getter's Unity null check then runs
		// the lookup again once it is destroyed.
		if (objs.Length != 1) {
			if (GameVersion.ShouldDebug())
				Debug.LogWarning("Invalid number of Game Managers!");
			gameObject.SetActive(false);
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Disables the reference to this game manager.
	/// </summary>
	void OnApplicationQuit()
    {
        instance = null;
    }

    public void SetPause(bool doPause){
		//Nasty hack to stop double pausing
		if (doPause == isPaused)
			return;

		// Pausing is refused in GameLoader and MainMenu, but unpausing is always allowed there. A
		// refused pause changes nothing and raises no event.
		string sceneName = SceneManager.GetActiveScene ().name;
		if (doPause) {
			if (sceneName == "GameLoader" || sceneName == "MainMenu") {
				return;
			}
		}
		// This is stored first so that subscribers reading IsPaused see the new value.
		isPaused = doPause;	
		
		if (IsPaused) {
			// A timeScale of 0 stops scaled waits and physics steps. Unscaled time keeps running.
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
		if(pauseSounds)
			AudioListener.pause = IsPaused;
		if (OnPauseGame != null)
			OnPauseGame (IsPaused);
	}
}
