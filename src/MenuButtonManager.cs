using UnityEngine;
using UnityEngine.UI;

public class MenuButtonManager : MonoBehaviour
{
    [SerializeField]
    private Button loginButton;
    [SerializeField]
    private Button registerButton;
    [SerializeField]
    private Button playButton;
    [SerializeField]
    private Button statsButton;
    [SerializeField]
    private Button logoutButton;

    UserManager um;
    /// <summary>
    /// The login state comes from the user manager's ID: an empty ID, or no user manager at all,
    /// counts as logged out.
    /// </summary>
    void Start()
    {
        um = FindFirstObjectByType<UserManager>();

        // Check if the user is logged in or not (if the user's id is not set they are not logged in)
        if (FindObjectsByType<UserManager>(FindObjectsSortMode.InstanceID).Length >= 1 && um.GetID() == "") 
        {
            UserNotLoggedIn();
        }
        else
        {
            // This case means no user manager exists, so um is null here; the earlier test already
            // settled the case where one exists with an empty ID.
            if (FindObjectsByType<UserManager>(FindObjectsSortMode.InstanceID).Length < 1)
            {
                UserNotLoggedIn();
            }
            else
            {
                UserLoggedIn();
            }
        }
    }

    private void UserLoggedIn()
    {
        //Set buttons that cannot be used when logged in to not interactable and set buttons that can to interactable
        loginButton.interactable = false;
        registerButton.interactable = false;
        playButton.interactable = true;
        statsButton.interactable = true;
        logoutButton.interactable = true;
    }

    private void UserNotLoggedIn()
    {
        //Set buttons that cannot be used when not logged in to not interactable and set buttons that can to interactable
        loginButton.interactable = true;
        registerButton.interactable = true;
        playButton.interactable = false;
        statsButton.interactable = false;
        logoutButton.interactable = false;
    }

    /// <summary>
    /// Logout clears the stored user and resets the buttons in place, with no scene reload.
    /// </summary>
    public void Logout()
    {
        //Reset user details and change interactable buttons
        um.ResetUser();

        UserNotLoggedIn();
    }
}
