/*
 * Register first builds the shared prefabs outside any scene. It then maps each scene name to a
 * build action that the host runs when that scene loads. Each action creates the scene's objects,
 * attaches the game's behaviours and fills their private serialized fields by name through Set,
 * which takes alternating field names and values. Because the host starts behaviours in creation
 * order, the order of creation inside an action is also the order of their Start calls. Register
 * has to run after Host.Reset, which clears the scene table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene that the game loads from its real components, with their serialized fields
/// set as a scene file would. Lines of dialogue and sprites are placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>GameSession's order, which every per-character array follows.</summary>
    public static readonly string[] Characters = { "Dog", "Penguin", "Red Panda", "Rabbit", "Sheep" };
    /// <summary>
    /// These names are the room scene names, the doors' destinations and the spawners' room values.
    /// </summary>
    public static readonly string[] Rooms = { "Living Room", "Bedroom", "Bathroom", "Kitchen", "Dining Room" };

    /// <summary>
    /// The prefabs are rebuilt on each Register and follow the order of Characters.
    /// </summary>
    static GameObject[] characterPrefabs, deadPrefabs, itemPrefabs;
    static GameObject objectiveManagerPrefab, ppmPrefab;

    public static void Register()
    {
        characterPrefabs = Characters.Select(CharacterPrefab).ToArray();
        deadPrefabs = Characters.Select(c => ImagePrefab("Dead " + c)).ToArray();
        // ObjectiveSpawner picks an item by comparing the prefab's name with the objective's spawn
        // item, so these names must match it exactly.
        itemPrefabs = new[] { "Drink", "Mess", "Snack" }.Select(ItemPrefab).ToArray();
        objectiveManagerPrefab = Host.Prefab("Objective Manager");
        objectiveManagerPrefab.AddComponent<ObjectiveManager>();
        ppmPrefab = Host.Prefab("Player Position Manager");
        ppmPrefab.AddComponent<PlayerPositionManager>();

        Host.RegisterScene("Main Menu", MainMenu);
        Host.RegisterScene("Login", Login);
        Host.RegisterScene("Foyer", Foyer);
        foreach (string room in Rooms)
        {
            // Each loop pass has its own room variable, so every lambda builds its own room rather
            // than the last one.
            Host.RegisterScene(room, () => Room(room));
        }
        Host.RegisterScene("GuessBoard", GuessBoard);
        Host.RegisterScene("Game Over", GameOver);
    }

    static void MainMenu()
    {
        var sl = new GameObject("Scene Loader").AddComponent<SceneLoader>();
        var menu = new GameObject("Menu").AddComponent<MenuButtonManager>();
        // Register and Stats get a null click action, so clicking them does nothing, because Play
        // invokes onClick only when it is set.
        Set(menu, "loginButton", Button("Login", () => SceneManager.LoadScene("Login")),
            "registerButton", Button("Register", null),
            "playButton", Button("Play", sl.LoadFoyer),
            "statsButton", Button("Stats", null),
            "logoutButton", Button("Logout", menu.Logout));
    }

    static void Login()
    {
        new GameObject("User Manager").AddComponent<UserManager>();
        new GameObject("Scene Loader").AddComponent<SceneLoader>();
        var login = new GameObject("Login Manager").AddComponent<LoginManager>();
        Set(login, "usernameInput", Add<TMP_InputField>("Username"), "passwordInput", Add<TMP_InputField>("Password"),
            "usernameErrorText", Text("Username Error"), "passwordErrorText", Text("Password Error"),
            "generalErrorText", Text("General Error"));
        Button("Login", login.CheckInputsEntered);
    }

    static void Foyer()
    {
        // The session's room assignments live and die with it, so a new game starts them afresh.
        var session = new GameObject("Game Session");
        // Prefabs, not scene objects, are given here, so the session works with copies of them.
        Set(session.AddComponent<GameSession>(), "objectiveManager", objectiveManagerPrefab, "ppm", ppmPrefab);
        session.AddComponent<CharacterSpawnerManager>();
        Set(new GameObject("Dialogue Manager").AddComponent<DialogueManager>(),
            "dogDialogue", Lines("Dog"), "penguinDialogue", Lines("Penguin"), "redPandaDialogue", Lines("Red Panda"),
            "rabbitDialogue", Lines("Rabbit"), "sheepDialogue", Lines("Sheep"));
        Text("Objective Text", "Objective Text");
        var prompt = Text("Prompt");
        foreach (string room in Rooms)
        {
            // All five doors share the one Prompt text and record Foyer as the place they are in.
            Set(new GameObject("Door to " + room).AddComponent<Door>(),
                "doorLeadsTo", room, "enterText", prompt, "doorLocation", "Foyer");
        }
        Set(new GameObject("Guess Board").AddComponent<GuessBoard>(), "guessText", prompt);
    }

    static void Room(string room)
    {
        Text("Objective Text", "Objective Text");
        var prompt = Text("Prompt");
        foreach (string tag in new[] { "Dialogue Box", "Dialogue Icon" })
        {
            // The dialogue box parts are tagged with their own names and start disabled.
            Add<Image>(tag, tag).enabled = false;
        }
        foreach (string tag in new[] { "Dialogue Name", "Dialogue Text" })
        {
            Text(tag, tag).enabled = false;
        }
        Set(new GameObject("Door to Foyer").AddComponent<Door>(), "doorLeadsTo", "Foyer", "enterText", prompt, "doorLocation", room);
        Set(new GameObject("Character Spawner").AddComponent<CharacterSpawner>(),
            "characters", characterPrefabs, "room", room, "deadCharacters", deadPrefabs);
        Set(new GameObject("Objective Spawner").AddComponent<ObjectiveSpawner>(), "room", room, "items", itemPrefabs);
        // Only the Dining Room gets the spot where snacks are put out.
        if (room == "Dining Room")
        {
            new GameObject("Snack Spot").AddComponent<SnackSpot>();
        }
    }

    static void GuessBoard()
    {
        new GameObject("Scene Loader").AddComponent<SceneLoader>();
        var guess = new GameObject("Guess Manager").AddComponent<GuessManager>();
        var bars = Characters.Select(c => Add<Image>(c + " Bars").gameObject).ToArray();
        // The bars start inactive before the guess manager receives them.
        Array.ForEach(bars, bar => bar.SetActive(false));
        Set(guess, "killerGuessText", Text("Guess Text"),
            "characterBoardImages", Characters.Select(c => Image(c + " Photo", c)).ToArray(),
            "characterDeadImages", Characters.Select(c => new Sprite { name = "Dead " + c }).ToArray(),
            "characterButtons", Characters.Select(c => Button("Guess " + c, () => guess.Guess(c)).gameObject).ToArray(),
            "characterBars", bars,
            "confirmButton", Button("Confirm", guess.ConfirmGuess),
            "characterPhotoBlood", Characters.Select(c => Hidden(Image(c + " Blood", "Blood"))).ToArray());
    }

    static void GameOver()
    {
        var sl = new GameObject("Scene Loader").AddComponent<SceneLoader>();
        Set(new GameObject("Game Over Manager").AddComponent<GameOverManager>(),
            "characterImages", Characters.Select(c => Hidden(Image(c + " Arrested", "Bars"))).ToArray(),
            "killerText", Text("Killer Text"));
        Button("Main Menu", sl.LoadMenu);
    }

    static GameObject CharacterPrefab(string name)
    {
        var prefab = ImagePrefab(name);
        var talkText = Host.Child(prefab, "Talk Text").AddComponent<TextMeshProUGUI>();
        // Talk Text is a child of the prefab, so Host.Clone points each copy's talkText at that
        // copy's own child.
        Set(prefab.AddComponent<Character>(), "character", name, "talkText", talkText,
            "dialogueIcon", new Sprite { name = name + " Icon" });
        return prefab;
    }

    static GameObject ItemPrefab(string name)
    {
        var prefab = ImagePrefab(name);
        Set(prefab.AddComponent<Item>(), "item", name);
        return prefab;
    }

    static GameObject ImagePrefab(string name)
    {
        var prefab = Host.Prefab(name);
        prefab.AddComponent<Image>().sprite = new Sprite { name = name };
        return prefab;
    }

    /// <summary>One placeholder line for each round (1 to 5) and killer, naming all three.</summary>
    static DialogueState[] Lines(string character)
    {
        var lines = new List<DialogueState>();
        // Lines gives 25 entries per character, grouped by round. For example, index 7 is round 2
        // (7 / 5 + 1) with killer Characters[2], "Red Panda".
        for (int round = 1; round <= 5; round++)
        {
            foreach (string killer in Characters)
            {
                var line = new DialogueState();
                Set(line, "character", character, "round", round, "killers", new List<string> { killer },
                    "dialogue", "[" + character + ", round " + round + ", killer " + killer + "]");
                lines.Add(line);
            }
        }
        return lines.ToArray();
    }

    static void Set(object target, params object[] fields)
    {
        // The fields go in pairs, so an odd count throws when reading the missing value.
        for (int i = 0; i < fields.Length; i += 2)
        {
            // Host.Set searches base classes too and throws MissingFieldException for an unknown
            // name, so a misspelled field fails as the scene is built.
            Host.Set(target, (string)fields[i], fields[i + 1]);
        }
    }

    static T Add<T>(string name, string tag = "Untagged") where T : Component
    {
        return new GameObject(name) { tag = tag }.AddComponent<T>();
    }

    static TextMeshProUGUI Text(string name, string tag = "Untagged") => Add<TextMeshProUGUI>(name, tag);

    static Image Image(string name, string sprite)
    {
        var image = Add<Image>(name);
        image.sprite = new Sprite { name = sprite };
        return image;
    }

    static Image Hidden(Image image)
    {
        image.enabled = false;
        return image;
    }

    static Button Button(string name, Action onClick)
    {
        var button = Add<Button>(name);
        // The action is stored as the button's click handler and is run only by Play's click
        // command.
        button.onClick = onClick;
        return button;
    }
}
