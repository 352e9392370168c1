/*
 * Drives the game from text commands. Start creates the local game server once per process and
 * points web requests at it. It then empties the host world, registers every scene and loads the
 * main menu. Do turns one command into host input: setting a field's text, invoking a button's
 * click, entering or leaving a trigger, or holding a key. It then runs frames until the host is
 * idle and renders the screen. Server outlives each Start, while the world is rebuilt every time.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the game on typed commands: type FIELD TEXT, click BUTTON, walk NAME, press KEY, leave.
/// After each command it runs frames until nothing is pending and returns the screen.
/// </summary>
public static class Play
{
    public static GameServer Server { get; private set; }

    /// <summary>Starts the server stand-in (once), builds the world anew and loads "Main Menu".</summary>
    public static string Start()
    {
        if (Server == null)
        {
            Server = new GameServer();
            // UnityWebRequest.Post reads this variable and swaps each game URL's scheme and host
            // for this server's, so posts reach the local server.
            Environment.SetEnvironmentVariable("GAME_SERVER", Server.Url);
        }
        // Reset clears the scene table, so it has to come before Register; the other order would
        // leave no scene to load.
        Host.Reset();
        Scenes.Register();
        // This only requests the scene; the host builds it at the end of the first frame that
        // RunUntilIdle runs.
        SceneManager.LoadScene("Main Menu");
        Host.RunUntilIdle();
        return Screen();
    }

    public static string Do(string command)
    {
        // Splitting into at most two parts keeps spaces in the argument. For example, "type
        // Username bob smith" gives "type" and "Username bob smith", and the second split gives
        // field "Username" with text "bob smith". An empty command leaves words[0] empty and falls
        // to the unknown-command error.
        string[] words = command.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "type":
                string[] field = rest.Split(' ', 2);
                Find(field[0]).GetComponent<TMP_InputField>().text = field.Length > 1 ? field[1] : "";
                break;
            case "click":
                var button = Find(rest).GetComponent<Button>();
                // A button that is off is skipped without an error, but frames still run and the
                // screen is still returned.
                if (button.interactable)
                {
                    button.onClick?.Invoke();
                }
                break;
            case "walk":
                Host.Enter(Find(rest));
                break;
            case "press":
                // Parsing ignores case, so "press e" works; a name that is not a KeyCode throws.
                // The key counts as held only for the next frame.
                Host.Hold(Enum.Parse<KeyCode>(rest, true));
                break;
            case "leave":
                Host.Leave();
                break;
            default:
                throw new ArgumentException("unknown command '" + words[0] + "'");
        }
        Host.RunUntilIdle();
        return Screen();
    }

    /// <summary>The scene's name, each shown text, field, button and image, and what the server recorded.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder("== " + Host.SceneName + " ==\n");
        foreach (GameObject o in Host.Objects)
        {
            var text = o.GetComponent<TextMeshProUGUI>();
            if (text != null && text.enabled && text.text != "")
            {
                // The lazy pattern strips each rich-text tag separately, and line breaks become "
                // / ". For example, "<b>Hi</b>\nthere" prints as "Hi / there".
                screen.AppendLine("  " + o.name + ": " + Regex.Replace(text.text, "<.*?>", "").Replace("\n", " / "));
            }
            var input = o.GetComponent<TMP_InputField>();
            if (input != null)
            {
                screen.AppendLine("  " + o.name + " [" + input.text + "]");
            }
            var button = o.GetComponent<Button>();
            if (button != null)
            {
                screen.AppendLine("  button " + o.name + (button.interactable ? " (on)" : " (off)"));
            }
            var image = o.GetComponent<Image>();
            if (image != null && image.enabled)
            {
                screen.AppendLine("  image " + o.name + (image.sprite != null ? " (" + image.sprite.name + ")" : ""));
            }
        }
        // Records come from a server that Start never recreates, so posts from earlier games stay
        // listed after a restart.
        foreach (string record in Server.Records)
        {
            screen.AppendLine("  server got " + record);
        }
        return screen.ToString();
    }

    static GameObject Find(string name)
    {
        return Host.Find(name) ?? throw new ArgumentException("nothing called '" + name + "' here");
    }
}
