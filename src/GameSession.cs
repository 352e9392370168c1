using System;
using System.Collections.Generic;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Persistent game state: characters, killer, round, held item and who died this round.
/// </summary>
public class GameSession : MonoBehaviour
{
    // Create Character class so that it can be used by this class and imported into other classes.
    [Serializable]public class Character
    {
        public int characterID;
        public string name;
        public bool alive;
        public bool killer;
        public bool arrested;
        public bool spawned;

        // Constructor.
        public Character(int id, string nameParameter)
        {
            characterID = id;
            name = nameParameter;
            alive = true;
            killer = false;
            arrested = false;
            spawned = false;
        }
    }

    [SerializeField] string killer;
    [SerializeField] int round;
    int guesses;
    bool win;

    [SerializeField] string playerHolding;

    // List of characters in the game.
    public List<Character> characterList = new List<Character>();
    
    string roundDeadCharacter = "";
    /// <summary>
    /// Counts characters neither arrested nor dead; starts at 5 for the five characters.
    /// </summary>
    [SerializeField] int charactersAvailable = 5;
    string deadCharacterRoom = "N/A";

    // For spawning the other objects the game session needs to function.
    [SerializeField] GameObject objectiveManager;
    [SerializeField] GameObject ppm;

    // Start is called before the first frame update
    void Start()
    {
        // Destroys if there are multiple sessions running. Don't want the managers doubling up either.
        if (FindObjectsByType<GameSession>(FindObjectsSortMode.InstanceID).Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            Instantiate(objectiveManager);
            Debug.Log("Objective Manager Created");
        }

        Instantiate(ppm);

        // Populate list and pick a killer. Only populate named characters once at the start. Round = 1 (for setting dialogue as it starts at 1).
        PopulateCharacterList();
        // Killer must be chosen before the dead character, since the dead pick excludes the
        // killer.
        DetermineKiller();
        DecideDeadCharacter();

        // Dialogue rounds start at 1.
        round = 1;
    }

    private void DetermineKiller()
    {
        // Generate random number between 0 and 4.
        int killerIndex = UnityEngine.Random.Range(0, characterList.Count);

        // Set character state to killer and add this to variable.
        characterList[killerIndex].killer = true;
        killer = characterList[killerIndex].name;
    }

    private void PopulateCharacterList()
    {
        // Instantiate Character classes and add them to a list.
        characterList.Add(new Character(1, "Dog"));
        characterList.Add(new Character(2, "Penguin"));
        characterList.Add(new Character(3, "Red Panda"));
        characterList.Add(new Character(4, "Rabbit"));
        characterList.Add(new Character(5, "Sheep"));
    }

    /// <summary>
    /// Arrests the guessed character; a right guess ends the game, a wrong one resets per-round
    /// state and starts the next round in the foyer.
    /// </summary>
    public void GetGuess(string guess, bool alreadyGameOver)
    {
        // "round++;" is in this function because this function is only ran when a guess is made, which marks the gameplay.
        var om = FindFirstObjectByType<ObjectiveManager>();

        guesses++;
        for (int i = 0; i < characterList.Count; i++)
        {
            // Marks character as arrested and push them to doghouse.
            if (characterList[i].name == guess)
            {
                characterList[i].arrested = true;
                charactersAvailable--;
            }
        }

        // Resets characters' spawned status.
        for (int i = 0; i < characterList.Count; i++)
        {
            characterList[i].spawned = false;
        }
        
        if (guess == killer)
        {
            Debug.Log("Player guessed correct");
            win = true;
            // Skipped when the caller will call GameOver itself, so it runs once.
            if (!alreadyGameOver)
            {
                GameOver();
            }
        }
        else
        {
            Debug.Log("Player guessed wrong");
            round++;
            om.GenerateCurrentObjective();
            FindFirstObjectByType<CharacterSpawnerManager>().ResetVariables();
            om.ResetRoomsSpawned();
            om.UpdateObjectiveCountForDrink();
            // From round 4 on the mess objective is reset.
            if (round > 3)
            {
                om.ResetMessObjective();
            }
            deadCharacterRoom = "N/A";

            // Another death is rolled only when more than one character remains, leaving at least
            // one to accuse.
            if(charactersAvailable > 1)
            {
                DecideDeadCharacter();
            }

            FindFirstObjectByType<SceneLoader>().LoadFoyer();
        }
    }

    public string GetKiller()
    {
        return killer;
    }

    public int GetRound()
    {
        return round;
    }

    // Sends PHP scripts then deletes extraneous sessions.
    public void GameOver()
    {
        Debug.Log("Game Over");
        // Run on the persistent user manager: the game-over screen destroys this session, which
        // would stop its coroutines before the requests finish.
        FindFirstObjectByType<UserManager>().StartCoroutine(SendGameData());
        FindFirstObjectByType<UserManager>().StartCoroutine(SendGameStats());
        // Destroys the component only, not its GameObject.
        Destroy(FindFirstObjectByType<ObjectiveManager>());
        FindFirstObjectByType<SceneLoader>().LoadGameOver();
    }

    /* Sends a coroutine for sening data. I'd never managed to get a network call to work in Unity before. Its a bit complicated and usually involves coroutines and WWWForm().
    Hard to explain whats happening exactly but it works really well, if not a little complicated conceptually. */
    IEnumerator SendGameData()
    {
        // Sets a new form. AddField() adds fields to the form which are then called later in the PHP script with $_POST.
        WWWForm form = new WWWForm();
        // Both requests post the same userID and win; this one adds the killer name.
        form.AddField("userID", FindFirstObjectByType<UserManager>().GetID());
        form.AddField("killer", killer);
        form.AddField("win", win.ToString());

        // Creates a virtual connection to the link provided and the form sets the data to be carried to the PHP Script using Post Requests.
        using (UnityWebRequest gamePHP = UnityWebRequest.Post("https://game-server.example/code-projects/life-and-souls-php/send_game_data.php", form))
        {
            // Waits for the PHP to be sent then debugs an error depending on the outcome.
            yield return gamePHP.SendWebRequest();

            if (gamePHP.result == UnityWebRequest.Result.ConnectionError)
            {
                Debug.Log("Network Error: " + gamePHP.error);
            }
            
            else if (gamePHP.result == UnityWebRequest.Result.ProtocolError)
            {
                Debug.Log("HTTP Error: " + gamePHP.error);
            }
        }
    }

    // Same explanation as above.
    IEnumerator SendGameStats()
    {
        WWWForm form = new WWWForm();
        form.AddField("userID", FindFirstObjectByType<UserManager>().GetID());
        form.AddField("guesses", guesses);
        form.AddField("win", win.ToString());

        using (UnityWebRequest statsPHP = UnityWebRequest.Post("https://game-server.example/code-projects/life-and-souls-php/send_stats.php", form))
        {
            yield return statsPHP.SendWebRequest();
            Debug.Log("Stats data sent");
            if (statsPHP.result == UnityWebRequest.Result.ConnectionError)
            {
                Debug.Log("Network Error: " + statsPHP.error);
            }

            else if (statsPHP.result == UnityWebRequest.Result.ProtocolError)
            {
                Debug.Log("HTTP Error: " + statsPHP.error);
            }
        }
    }

    public void DestroyThisGameSession()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Picks a random character who is alive, unarrested and not the killer, then kills them with
    /// probability 10 in 11; otherwise no one dies this round.
    /// </summary>
    void DecideDeadCharacter()
    {
        /* No character dead is simply a result of charactersAvailable reaching 0 and therefore break the while loop. charactersAvailable is ONLY decremented when 
        a character gets arrested or when a dead character is assigned. */
        bool foundCharacter = false;
        int characterSelect = 0;
        // Loops until an eligible character is drawn, so it needs at least one living non-killer
        // who is not arrested.
        while (!foundCharacter)
        {
            // Select a random character.
            characterSelect = UnityEngine.Random.Range(0, characterList.Count);

            // Check character state, make sure they're not the killer. If none of these conditions are true then the while loop restarts.
            if (characterList[characterSelect].alive && !characterList[characterSelect].arrested && !characterList[characterSelect].killer)
            {
                // Range(0, 11) yields 0 to 10, so 0 (no death) has a 1 in 11 chance.
                if(UnityEngine.Random.Range(0, 11) != 0)
                {
                    characterList[characterSelect].alive = false;
                    roundDeadCharacter = characterList[characterSelect].name;
                    charactersAvailable--;
                }
                else
                {
                    // Gives a slight chance that no characters dies this round by setting the variable to "N/A".
                    roundDeadCharacter = "N/A";
                }
                foundCharacter = true;
            }
        }
    }

    public int GetCharactersAvailable()
    {
        return charactersAvailable;
    }

    public string GetRoundDeadCharacter()
    {
        return roundDeadCharacter;
    }

    public void SetPlayerHolding(string item)
    {
        playerHolding = item;
    }

    public string GetPlayerHolding()
    {
        return playerHolding;
    }

    public string GetDeadCharacterRoom()
    {
        return deadCharacterRoom;
    }

    public void SetDeadCharacterRoom(string room)
    {
        deadCharacterRoom = room;
    }
}
