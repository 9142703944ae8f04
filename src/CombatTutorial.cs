/*
 * Shows a fixed series of tutorial images one at a time from Resources and removes itself after
 * the last one. Each mouse-button release advances one image, but only once a short delay has
 * passed since the previous advance. The image at the current index is shown only after LoadScreen
 * runs; NextScreen steps the index before loading. Once isDone is set, the next Update frees the
 * texture and destroys this component.
 */
using UnityEngine;

public class CombatTutorial : MonoBehaviour {
	
	private string[] screenIds = new string[]{
		"tutorial_screen_1",
		"tutorial_screen_2",
		"tutorial_screen_3",
		"tutorial_screen_4"
	};
	
	public bool isDone;
	
	private string folder = "TutorialScreens";
	private Texture currentScreen;
	private int currentScreenIndex;
	private float timer;
	private Rect area;
	/// <summary>
	/// Seconds that must pass after an advance before the next click counts, so one release does
	/// not skip several images.
	/// </summary>
	private float minTime = 0.2f;
	
	void Start() {
		
	}
	
	void Update() {
		if (this.timer < this.minTime) {
			this.timer += Time.deltaTime;
		} else if (Input.GetMouseButtonUp(0)) {
			this.timer = 0f;
			this.NextScreen();
		}
		
		if (this.isDone) {
			this.End();
		}
	}
	
	void OnGUI() {
		if(!ScreenManager.RenderOnGUI){
			return;
		}

		if (this.currentScreen != null){
			GUI.DrawTexture(this.area, this.currentScreen);
		}
	}
	
	public void NextScreen() {
		this.currentScreenIndex++;
		
		// Going past the last id unloads the final texture and ends the tutorial instead of
		// reading beyond the array.
		if (this.currentScreenIndex >= this.screenIds.Length) {
			if (this.currentScreen != null) {
				Resources.UnloadAsset(this.currentScreen);
			}
			this.currentScreen = null;
			this.isDone = true;
			return;
		} else {
			this.LoadScreen();
		}
	}
	
	public void LoadScreen() {
		Object screen = Resources.Load(this.folder + "/" + screenIds[this.currentScreenIndex]);
		// A missing asset ends the tutorial, and the previously shown texture is kept.
		if (screen == null) {
			this.isDone = true;
		} else {
			if (this.currentScreen != null) {
				Resources.UnloadAsset(this.currentScreen);
			}

			this.currentScreen = (Texture)screen;
		}
		
		// The image box is 70% of screen height with a 4:3 width, centred horizontally, with its
		// top at 20% of the height; a 1000-high screen gives 700 by about 933 at y 200.
		float height = Screen.height * 0.7f;
		float width = 4f*height/3f;
		this.area = new Rect(Screen.width*0.5f - width*0.5f, Screen.height*0.2f, width, height);
	}
	
	private void End() {
		if (this.currentScreen != null) {
			DestroyObject(this.currentScreen);
		}
		
		Destroy(this);
	}
}
