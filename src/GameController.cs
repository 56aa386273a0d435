using UnityEngine;

/// <summary>
/// Holds the gallery and the visitor spawner, and turns the player's input on at start; the menu
/// key stops and resumes it.
/// </summary>
public class GameController : MonoBehaviour {
    public static GameController Instance;
    public GalleryScript gallery;
    public NpcSpawner npcSpawner;

    PlayerScript player;
    bool inputEnabled;

    void Awake () {
        Instance = this;
    }

    void Start () {
        player = FindObjectOfType<PlayerScript>();
        SetInputEnabled(true);
    }

    void SetInputEnabled(bool enabled){
        inputEnabled = enabled;
        player.EnableInput(enabled);
    }

    void Update () {
        if(Input.GetKeyDown(PlayerControls.menuButton)){
            SetInputEnabled(!inputEnabled);
        }
    }
}
