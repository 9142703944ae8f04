/*
 * On click, plays a sound, shows the loading screen, continues the game 0.1 seconds later and
 * disables itself so further clicks are ignored.
 */
using UnityEngine;

public class StartGameButton : MonoBehaviour
{
	private void OnMouseUpAsButtonCustom()
	{
		if (!LoadingScreen.loading && enabled)
		{
			SoundManager.PlaySound(SoundManager.SoundEffect.ClickBig);
			LoadingScreen.SetLoading(true, "Loading game...");
			Invoke("Load", 0.1f);
			enabled = false;
		}
	}

	private void Load()
	{
		Player.ContinueGame();
	}
}
