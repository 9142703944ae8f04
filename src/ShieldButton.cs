using UnityEngine;

public class ShieldButton : MonoBehaviour {
	public Combat combatManager;
	public SpriteRenderer buttonRenderer;
	public Transform buttonTransform;
	public Sprite buttonSprite;
	public Sprite buttonDownSprite;
	public float quickReleaseTime = 0.1f;
	private float pushTimer = 0.0f;
	
	private Rect buttonArea;
	private bool isDown = false;
	private bool wasDown = false;
	public GameObject low;
	public GameObject broken;
	
	void Start () {
		combatManager = Combat.Instance;
		isDown = false;
		wasDown = false;
		broken.SetActive (false);
	}
	
	void OnEnable () {
		// Touch area is the bottom-left quarter-ish: left 45% of width, lower half, in GUI
		// coordinates with y from the top.
		buttonArea = new Rect(0f, Screen.height*0.5f, Screen.width*0.45f, Screen.height*0.5f);
		Game.OnStateChange += this.OnGameStateChange;
	}
	
	void OnDisable () {
		Game.OnStateChange -= this.OnGameStateChange;
	}
	
	private void OnGameStateChange (Gamestate newState) {
		if (Game.Instance.State == Gamestate.Play) {
			// Delayed half a second on entering Play. The collider disabled below is never turned
			// back on here.
			this.Invoke("EnableDelayed", 0.5f);
		} else {
			buttonRenderer.gameObject.SetActive(false);
			GetComponent<Collider>().enabled = false;
		}
	}
	
	private void EnableDelayed() {
		buttonRenderer.gameObject.SetActive(true);
		
	}
	
	void Update () {
		// Ignores input for the first 0.1 s of combat.
		if (Game.Instance.State == Gamestate.Play && !Game.IsPaused && this.buttonRenderer.enabled && combatManager.combatTime > 0.1f) {
			isDown = false;
			
			// See if there is a touch inside the button area
			for (int i = 0; i < Input.touches.Length; i++) {
				// Touch y is from the bottom, so it is flipped to match buttonArea.
				if (buttonArea.Contains(new Vector2(Input.touches[i].position.x, Screen.height - Input.touches[i].position.y))) {
					isDown = true;
				}
			}
			
			// If that didn't work then check if the mouse is in the button area and use that
			// if it is a touch we don't want to do the mouse because we might accidentally get it twice
			// we don't want to get the touch twice because it would switch stances
			if (!isDown && Input.touchCount == 0) {
				// defensive button, shield button, etc gets keyboard input on iPad and button press
				if(Input.GetKeyDown (KeyCode.Alpha1) || Input.GetKey (KeyCode.Alpha1)){
					isDown = true;
				}else if (Input.GetMouseButton (0)) {
					// This is here so we can debug the game on a computer, it can't tell touches from the mouse
					if (buttonArea.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y))) {
						isDown = true;
					}
				}
			}
			
			// now check if they were holding and now are not to see if they released
			// or if they are holding and were not before then set defensive
			if (wasDown && !isDown) {
				// if it was a short press, then it's a bash
				if (pushTimer <= quickReleaseTime) {
					combatManager.warriorOne.SetAction(Warrior.Action.Bash);
				} else {
					combatManager.warriorOne.ReleaseGuard();
				}
			} else if (!wasDown && isDown) {
				combatManager.warriorOne.Guard();
			}
			
			if (isDown) {
				// there is a timer for bash
				pushTimer += Time.deltaTime;
			}	else {
				pushTimer = 0.0f;
			}
				
			// change the sprite to down
			if (isDown) {
				buttonRenderer.sprite = this.buttonDownSprite;
			}
			
			// change the sprite to up
			if (!isDown) {
				buttonRenderer.sprite = this.buttonSprite;
			}
			
			wasDown = isDown;
			float buttonScale = (isDown) ? 1.075f : 1f;
			// Scale eases toward 1.075 while held and back to 1, at 0.5 per second.
			this.buttonTransform.localScale = Vector3.one * Mathf.MoveTowards (this.buttonTransform.localScale.x, buttonScale, Time.deltaTime * 0.5f);
		}
		

		if (Game.Instance.State == Gamestate.Play && combatManager.warriorOne) {
			// Broken takes priority; low shows only when not broken.
			broken.SetActive (combatManager.warriorOne.IsBroken);
			low.SetActive (!combatManager.warriorOne.IsBroken && combatManager.warriorOne.IsDefenseLow);
		} else {
			low.SetActive (false);
			broken.SetActive (false);
		}
	}
}
