using UnityEngine;
using System;

/// <summary>
/// The scene object of a region scene (Home and the other regions): the scene also holds the
/// AdventureGivers, the sauna (HealingScreen) and the RegionEntries. When the scene is ready it
/// picks the givers' adventures, gives control to the player and raises OnLoadHome, on which the
/// character is placed at playerSpawnPos; then it passes the touches to PlayerController each frame.
/// </summary>
public class Home : MonoBehaviour
{
    public static event Action OnLoadHome;

    public static Home Instance { get; private set; }

    public Transform playerSpawnPos;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        AdventureFactory.Init(Region.current);
        Game.Instance.State = Gamestate.Play;
        if (OnLoadHome != null)
        {
            OnLoadHome();
        }
    }

    void Update()
    {
        PlayerController.Instance.HandleTouch();
    }
}
