using TMPro;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the fixed list of objectives and the state of the current task, and lives across scene
/// loads so counters and spawnability carry from one level to the next.
/// </summary>
public class ObjectiveManager : MonoBehaviour
{
    [System.Serializable]
    public class ObjectiveClass
    {
        public string objective;
        public int objectiveCount;
        public int objectivesComplete;
        public string spawnItem;
        public bool spawnable;

        public ObjectiveClass(string objectivePara, int count, string item)
        {
            objective = objectivePara;
            objectiveCount = count;
            objectivesComplete = 0;
            spawnItem = item;
            spawnable = true;
        }
    }

    [SerializeField]
    List<ObjectiveClass> objectives = new List<ObjectiveClass>();
    [SerializeField]
    int currentObjective;

    List<string> roomsSpawned = new List<string>(); // List stores names of rooms which have been spawned in
    bool snacksPlaced;
    List<string> charactersGivenDrink = new List<string>(); // List stores characters who have been given a drink

    bool taskComplete;

    void Start()
    {
        //Persist the objective manager object between scenes and remove duplicate objectives
        //The task (the combined goals that need to be completed) is determined in this script
        //Determine the task and then determine the objectives for that specific task

        //If there are more than one objective managers in the scene, destroy clone
        if (FindObjectsByType<ObjectiveManager>(FindObjectsSortMode.InstanceID).Length > 1)// If there are more than 1 objectives, destroy clone
        {
            // Destroy only takes effect at the end of the frame, so the clone returns before it
            // picks and shows an objective of its own.
            Destroy(gameObject);
            return;
        }
        else //Persist only the first owner
        {
            DontDestroyOnLoad(gameObject);
        }

        PopulateObjectivesList();
        GenerateCurrentObjective();

        DisplayObjective();

    }

    /// <summary>
    /// Create objectives and associated values
    /// </summary>
    private void PopulateObjectivesList()
    {
        objectives.Add(new ObjectiveClass("Deliver drinks", 3, "Drink"));
        objectives.Add(new ObjectiveClass("Clean up mess", 3, "Mess"));
        // Objective order matters: ResetMessObjective reaches the mess objective by index 1, so
        // adding entries before it changes which one gets reset.
        objectives.Add(new ObjectiveClass("Put out snacks", 1, "Snack"));
    }

    /// <summary>
    /// Determine an objective at random out of ones that are still spawnable
    /// </summary>
    public void GenerateCurrentObjective()
    {
        // Clears the task-complete flag before the pick so code waiting on that flag sees a new
        // task begin.
        ResetTaskComplete();

        currentObjective = UnityEngine.Random.Range(0, objectives.Count);

        while (objectives[currentObjective].spawnable == false)
        {
            currentObjective = UnityEngine.Random.Range(0, objectives.Count);
        }
        Debug.Log("Objective Generated");
    }

    /// <summary>
    /// Display objective name to user
    /// </summary>
    public void DisplayObjective()
    {
        // Needs an object tagged "Objective Text" with a TextMeshProUGUI in the loaded scene, or
        // this throws. Example: "Deliver drinks (1/3)".
        GameObject.FindGameObjectWithTag("Objective Text").GetComponent<TextMeshProUGUI>().text = objectives[currentObjective].objective + " (" + objectives[currentObjective].objectivesComplete + "/" + objectives[currentObjective].objectiveCount + ")";
    }

    /// <summary>
    /// Get completed counter for a certain objective
    /// </summary>
    /// <returns>Counter</returns>
    public int GetObjectivesComplete()
    {
        return objectives[currentObjective].objectivesComplete;
    }
    /// <summary>
    /// Get count for objectives
    /// </summary>
    /// <returns>Count</returns>
    public int GetObjectiveCount()
    {
        return objectives[currentObjective].objectiveCount;
    }
    /// <summary>
    /// Get spawn item for an objective
    /// </summary>
    /// <returns>Item name</returns>
    public string GetSpawnItem()
    {
        return objectives[currentObjective].spawnItem;
    }
    /// <summary>
    /// Get if an objective is spawnable
    /// </summary>
    /// <returns>True or false</returns>
    public bool GetSpawnable()
    {
        return objectives[currentObjective].spawnable;
    }
    /// <summary>
    /// Set objective to not spawnable (done at the end of task)
    /// </summary>
    public void SetSpawnable() 
    {
        objectives[currentObjective].spawnable = false;
    }

    /// <summary>
    /// Increment counter for an objective
    /// </summary>
    public void IncrementComplete()
    {
        // Re-displays at once so the on-screen counter always matches the stored count.
        objectives[currentObjective].objectivesComplete++;
        DisplayObjective();
    }

    /// <summary>
    /// Get list of rooms spawned currently in level
    /// </summary>
    /// <returns>List of room names</returns>
    public List<string> GetRoomsSpawned()
    {
        // Returns the list itself, so a caller that changes it changes the stored room record.
        return roomsSpawned;
    }

    /// <summary>
    /// Add a room to the list of rooms spawned in
    /// </summary>
    /// <param name="room"> Room Name </param>
    public void AddRoomsSpawned(string room) 
    {
        roomsSpawned.Add(room);
    }

    /// <summary>
    /// Reset list of rooms spawned in
    /// </summary>
    public void ResetRoomsSpawned()
    {
        roomsSpawned.Clear();
    }

    /// <summary>
    /// Check if snacks have been placed in the snack objective (prevents counters being incremented if the player moves the snacks of the marked spot)
    /// </summary>
    /// <returns>True or fals</returns>
    public bool GetSnacksPlaced()
    {
        return snacksPlaced;
    }

    /// <summary>
    /// Set status of placed snacks
    /// </summary>
    /// <param name="placed">Status of snacks being placed marked spots</param>
    public void SetSnacksPlaced(bool placed)
    {
        snacksPlaced = placed;
    }

    /// <summary>
    /// Get if the entire task is complete
    /// </summary>
    /// <returns>True or false</returns>
    public bool GetTaskComplete()
    {
        return taskComplete;
    }

    /// <summary>
    /// Reset taskComplete to false so that the drink spawn coroutine picks up on when a new task is generated
    /// </summary>
    void ResetTaskComplete()
    {
        taskComplete = false;
    }

    /// <summary>
    /// Set if task has been complete to show to user
    /// </summary>
    /// <param name="status">True or false</param>
    public void SetTaskComplete(bool status)
    {
        taskComplete = status;
    }

    /// <summary>
    /// Get list of characters which have been given a drink during the drink objective
    /// </summary>
    /// <returns>List of character names</returns>
    public List<string> GetCharactersGivenDrink()
    {
        return charactersGivenDrink;
    }

    /// <summary>
    /// Add a character to the list of characters who have been given a drink
    /// </summary>
    /// <param name="character"> Character Name </param>
    public void AddCharactersGivenDrink(string character)
    {
        charactersGivenDrink.Add(character);
    }

    /// <summary>
    /// Reset the list of characters who have been given a drink
    /// </summary>
    public void ResetCharactersGivenDrink()
    {
        charactersGivenDrink.Clear();
    }

    /// <summary>
    /// Update the objectiveCount to match the amount of characters in the level (the drink objective changes depending on how many characters are in current level)
    /// </summary>
    public void UpdateObjectiveCountForDrink()
    {
        bool stop = false;

        // Searches by spawn item rather than the current index, because the drink objective may
        // not be the one currently picked.
        for (int i = 0; i < objectives.Count; i++) //Find drink objective as it is not current objective
        {
            if (objectives[i].spawnable == true)
            {
                if (objectives[i].spawnItem == "Drink")
                {
                    objectives[i].objectiveCount = GameObject.FindFirstObjectByType<GameSession>().GetCharactersAvailable();

                    // Steps the count down until it falls below the available characters. The stop
                    // flag is never reset, so only the first matching objective gets stepped down.
                    // With 0 characters the goal ends at -1.
                    while (stop == false)
                    {
                        if (objectives[i].objectiveCount < GameObject.FindFirstObjectByType<GameSession>().GetCharactersAvailable()) // If the objective count is less than characters in level
                        {
                            stop = true; // Stop if count less than characters in level (allowing the player to complete task)
                        }
                        else // Else decrease count until count less than amount of characters in level
                        {
                            objectives[i].objectiveCount--;
                        }
                    }
                }
            }
        }      
    }

    /// <summary>
    /// Reset the mess objective counter for the mess that spawns on a failed drink delivery
    /// </summary>
    public void ResetMessObjective()
    {
        // Index 1 is the mess objective only because of the order in PopulateObjectivesList.
        objectives[1].spawnable = true;
        objectives[1].objectivesComplete = 0;
    }
}
