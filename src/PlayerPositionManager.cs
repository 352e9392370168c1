using UnityEngine;

/// <summary>
/// Persistent record of the room the player left and the room they went to through a door.
/// </summary>
public class PlayerPositionManager : MonoBehaviour
{
    [SerializeField] string lastRoom;
    [SerializeField] string currentRoom;

    // Start is called before the first frame update
    void Start()
    {
        // A new one is instantiated with every game session, so only the first one persists.
        if (FindObjectsByType<PlayerPositionManager>(FindObjectsSortMode.InstanceID).Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    public void SetLastRoom(string room)
    {
        lastRoom = room;
    }

    public void SetCurrentRoom(string room)
    {
        currentRoom = room;
    }
}
