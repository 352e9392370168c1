using UnityEngine;

/// <summary>
/// Keeps the logged-in user's ID across scenes; an empty ID means no one is logged in.
/// </summary>
public class UserManager : MonoBehaviour
{
    [SerializeField] string userID = "";

    // Start is called before the first frame update
    void Start()
    {
        // The user needs to persist with every scene change, so only the first user manager stays.
        if (FindObjectsByType<UserManager>(FindObjectsSortMode.InstanceID).Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Stores the ID that the server returned for the user who logged in.
    /// </summary>
    public void GetUser(string id)
    {
        userID = id;
    }

    public string GetID()
    {
        return userID;
    }

    public void ResetUser()
    {
        userID = "";
    }
}
