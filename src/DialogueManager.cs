using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds each character's dialogue assets and picks one by round and killer.
/// </summary>
public class DialogueManager : MonoBehaviour
{
    [SerializeField] DialogueState[] dogDialogue;
    [SerializeField] DialogueState[] penguinDialogue;
    [SerializeField] DialogueState[] rabbitDialogue;
    [SerializeField] DialogueState[] redPandaDialogue;
    [SerializeField] DialogueState[] sheepDialogue;

    // Start is called before the first frame update
    void Start()
    {
        // Need this object to persist between scenes.
        if (FindObjectsByType<DialogueManager>(FindObjectsSortMode.InstanceID).Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Returns the first asset, in array order, whose killers list contains the killer and whose
    /// round matches; returns null when none do or the character name is unknown.
    /// </summary>
    public DialogueState GetDialogue(string character, int round, string killer)
    {
        // Match character string to character to assign a list of DialogueState objects for that character. Select DialogueState[] based on character and cross reference round and killer.
        List<int> approvedIndexes = new List<int>();

        if (character == "Dog")
        {
            for (int i = 0; i < dogDialogue.Length; i++)
            {
                // Cycle through DialogueState[], check if both if statements are satisfied with killer input, add array index to a list.
                if (dogDialogue[i].GetKillers().Contains(killer))
                {
                    approvedIndexes.Add(i);
                }
            }
            
            for (int i = 0; i < dogDialogue.Length; i++)
            {
                //Cycle through newly generated list, check DialogueState[] again with round input, return DialogueState if index is included in list from previous if statement.
                if (dogDialogue[i].GetRound() == round && approvedIndexes.Contains(i))
                {
                    return dogDialogue[i];
                }
            }
        }
        else if (character == "Penguin")
        {
            for (int i = 0; i < penguinDialogue.Length; i++)
            {
                if (penguinDialogue[i].GetKillers().Contains(killer))
                {
                    approvedIndexes.Add(i);
                    Debug.Log("Killer Found");
                }
            }

            for (int i = 0; i < penguinDialogue.Length; i++)
            {
                if (penguinDialogue[i].GetRound() == round && approvedIndexes.Contains(i))
                {
                    Debug.Log("Round Found");
                    return penguinDialogue[i];
                }
            }
        }
        else if (character == "Rabbit")
        {
            for (int i = 0; i < rabbitDialogue.Length; i++)
            {
                if (rabbitDialogue[i].GetKillers().Contains(killer))
                {
                    approvedIndexes.Add(i);
                }
            }

            for (int i = 0; i < rabbitDialogue.Length; i++)
            {
                if (rabbitDialogue[i].GetRound() == round && approvedIndexes.Contains(i))
                {
                    return rabbitDialogue[i];
                }
            }
        }
        else if (character == "Red Panda")
        {
            for (int i = 0; i < redPandaDialogue.Length; i++)
            {
                if (redPandaDialogue[i].GetKillers().Contains(killer))
                {
                    approvedIndexes.Add(i);
                }
            }

            for (int i = 0; i < redPandaDialogue.Length; i++)
            {
                if (redPandaDialogue[i].GetRound() == round && approvedIndexes.Contains(i))
                {
                    return redPandaDialogue[i];
                }
            }
        }
        else if (character == "Sheep")
        {
            for (int i = 0; i < sheepDialogue.Length; i++)
            {
                if (sheepDialogue[i].GetKillers().Contains(killer))
                {
                    approvedIndexes.Add(i);
                }
            }

            for (int i = 0; i < sheepDialogue.Length; i++)
            {
                if (sheepDialogue[i].GetRound() == round && approvedIndexes.Contains(i))
                {
                    return sheepDialogue[i];
                }
            }
        }

        Debug.Log("GetDialogue(): Conditions (character: " + "\"" + character + "\"" + ", round: " + "\"" + round + "\"" + ", killer: " + "\"" + killer + "\"" + ") not met/found");
        return null;
    }
}
