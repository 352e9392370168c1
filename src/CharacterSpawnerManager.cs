using UnityEngine;

/// <summary>
/// Persistent record of which character prefab sits in each room, keyed by the five room name
/// strings.
/// </summary>
public class CharacterSpawnerManager : MonoBehaviour
{
    /* These GameObjects represent the objects assigned to the corresponding logical room so that the characters can persist as the player moves across rooms and enters
    the same room more than once. */
    [SerializeField] GameObject livingRoomSpawner;
    [SerializeField] GameObject bedroomSpawner;
    [SerializeField] GameObject bathroomSpawner;
    [SerializeField] GameObject kitchenSpawner;
    [SerializeField] GameObject diningRoomSpawner;

    // Start is called before the first frame update
    void Start()
    {
        // This manager needs to persist with every scene change.
        if (FindObjectsByType<CharacterSpawnerManager>(FindObjectsSortMode.InstanceID).Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    /*These methods assign and retrieve an object in the room that the request remains in. Cycles through each logical room so the requested room can be populated once it
     * retrieves a character.*/
    public void AssignCharacter(GameObject character, string room)
    {
        if (room == "Living Room")
        {
            livingRoomSpawner = character;
        }
        else if (room == "Bedroom")
        {
            bedroomSpawner = character;
        }
        else if (room == "Bathroom")
        {
            bathroomSpawner = character;
        }
        else if (room == "Kitchen")
        {
            kitchenSpawner = character;
        }
        else if (room == "Dining Room")
        {
            diningRoomSpawner = character;
        }
    }

    /// <summary>
    /// Returns null for an unknown room or one not yet assigned this round.
    /// </summary>
    public GameObject GetCharacter(string room)
    {
        if (room == "Living Room")
        {
            return livingRoomSpawner;
        }
        if (room == "Bedroom")
        {
            return bedroomSpawner;
        }
        if (room == "Bathroom")
        {
            return bathroomSpawner;
        }
        if (room == "Kitchen")
        {
            return kitchenSpawner;
        }
        if (room == "Dining Room")
        {
            return diningRoomSpawner;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Called after a wrong guess so the next round reshuffles characters into rooms.
    /// </summary>
    public void ResetVariables()
    {
        livingRoomSpawner = null;
        bedroomSpawner = null;
        bathroomSpawner = null;
        kitchenSpawner = null;
        diningRoomSpawner = null;
    }
}
