using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Drives the two-step login: the username is checked on the server first, and only if it exists is
/// the username and password pair checked, after which the user is stored and the menu loads.
/// </summary>
public class LoginManager : MonoBehaviour
{
    //Text for Inputs
    [Header("Input Boxes")]
    [SerializeField]
    private TMP_InputField usernameInput;
    [SerializeField]
    private TMP_InputField passwordInput;

    //Check Text
    [Header("Error Text")]
    [SerializeField]
    private TextMeshProUGUI usernameErrorText;
    [SerializeField]
    private TextMeshProUGUI passwordErrorText;
    [SerializeField]
    private TextMeshProUGUI generalErrorText;

    private SceneLoader sl;
    private UserManager um;

    private void Start()
    {
        //Find Components/Scripts
        sl = FindFirstObjectByType<SceneLoader>();
        um = FindFirstObjectByType<UserManager>();
    }

    /// <summary>
    /// The request starts only when both fields hold text, and each empty field gets its own
    /// message, so one click can show both errors at once.
    /// </summary>
    public void CheckInputsEntered()
    {
        // Check Username Input
        if (usernameInput.text.Length > 0 && passwordInput.text.Length > 0)
        {
            StartCoroutine(CheckUsernameExists());
        }

        if (usernameInput.text.Length <= 0)
        {
            usernameErrorText.text = "Please enter your username";
        }
        else
        {
            usernameErrorText.text = "";
        }

        // Check Password Input
        if (passwordInput.text.Length <= 0)
        {
            passwordErrorText.text = "Please enter your password";
        }
        else
        {
            passwordErrorText.text = "";
        }
    }

    /// <summary>
    /// Response handling relies on the body starting with "true"; any other body reads as an
    /// unknown username unless a network or HTTP error already set the general message.
    /// </summary>
    IEnumerator CheckUsernameExists()
    {
        bool error = false;
        WWWForm form = new WWWForm(); //Creates a form to send a request of the user's inputted username to the php script

        form.AddField("username", usernameInput.text);

        using (UnityWebRequest checkPHP = UnityWebRequest.Post("https://game-server.example/code-projects/life-and-souls-php/check_login_username.php", form))
        {
            yield return checkPHP.SendWebRequest(); //Send request to php script

            if (checkPHP.result == UnityWebRequest.Result.ConnectionError)
            {
                //Error occurs when connecting to internet or database
                Debug.Log("Network Error: " + checkPHP.error);
                error = true;
                generalErrorText.text = "An error has occurred. Please try again later.";
            }

            if (checkPHP.result == UnityWebRequest.Result.ProtocolError)
            {
                //HTTP request does not succeed and results in an error
                Debug.Log("HTTP Error: " + checkPHP.error);
                error = true;
                generalErrorText.text = "An error has occurred. Please try again later.";
            }

            // This check still runs after a connection or protocol error, and the error flag only
            // keeps the username message from covering the general one.
            if (checkPHP.downloadHandler.text.StartsWith("true")) //Php script returns a boolean value
            {
                StartCoroutine(CheckMatch());
            }
            else
            {
                if (!error)
                {
                    usernameErrorText.text = "Incorrect username";
                }
            }
        }
    }

    /// <summary>
    /// The credential check starts only from CheckUsernameExists, so it never runs for a username
    /// the server rejected.
    /// </summary>
    IEnumerator CheckMatch()
    {
        bool error = false;
        WWWForm form = new WWWForm(); //Creates a form to send a request of the user's inputted details to the php script
        form.AddField("username", usernameInput.text);
        form.AddField("password", passwordInput.text);

        using (UnityWebRequest checkPHP = UnityWebRequest.Post("https://game-server.example/code-projects/life-and-souls-php/check_login_match.php", form))
        {
            yield return checkPHP.SendWebRequest(); //Send request to php script

            if (checkPHP.result == UnityWebRequest.Result.ConnectionError)
            {
                //Error occurs when connecting to internet or database
                Debug.Log("Network Error: " + checkPHP.error);
                error = true;
                generalErrorText.text = "An error has occurred. Please try again later.";
            }

            if (checkPHP.result == UnityWebRequest.Result.ProtocolError)
            {
                //HTTP request does not succeed and results in an error
                Debug.Log("HTTP Error: " + checkPHP.error);
                error = true;
                generalErrorText.text = "An error has occurred. Please try again later.";
            }

            if (checkPHP.downloadHandler.text.StartsWith("true")) //Php scrip returns a list of the user's id and username that were passwords are verified
            {
                // The body is split on commas, and the second field is passed to the user manager,
                // so a "true" reply with no comma throws here.
                string[] data = checkPHP.downloadHandler.text.Split(','); //Put the information received from php script into a list

                um.GetUser(data[1]);

                // The menu loads only after the user is set, so the menu scene reads a set ID when
                // it starts.
                sl.LoadMenu();
            }
            else
            {
                if (!error)
                {
                    passwordErrorText.text = "Incorrect password";
                }
            }
        }
    }
}
