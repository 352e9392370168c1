using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene-change trigger; doorLeadsTo is used both as displayed text and as the scene name to load.
/// </summary>
public class Door : MonoBehaviour
{
    [SerializeField] string doorLeadsTo;
    [SerializeField] TextMeshProUGUI enterText;
    PlayerPositionManager ppm;
    [SerializeField] string doorLocation;

    // Start is called before the first frame update
    void Start()
    {
        enterText.text = "";
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        enterText.text = "\"E\" to go to " + doorLeadsTo;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (Input.GetKey(KeyCode.E))
        {
            // When player hits key and is triggered against the door, logs the room they're coming from and directs them to their intended destination.
            ppm = FindFirstObjectByType<PlayerPositionManager>();
            // The room left is recorded before loading so the player can be placed at the matching
            // door in the next scene.
            ppm.SetLastRoom(doorLocation);
            ppm.SetCurrentRoom(doorLeadsTo);
            SceneManager.LoadScene(doorLeadsTo);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Strips the text back to default value i.e. empty string.
        enterText.text = "";
    }
}
