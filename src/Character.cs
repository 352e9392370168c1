using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows key prompts while the player stands in this character's trigger, opens the shared dialogue
/// panels on "E" and handles the drink hand-in on "G".
/// </summary>
public class Character : MonoBehaviour
{
    [SerializeField] string character;
    [SerializeField] TextMeshProUGUI talkText;
    [SerializeField] Sprite dialogueIcon;
    [SerializeField] DialogueState currentDialogue;
    string playerHolding;

    /// <summary>
    /// Guards the drink hand-in so one held "G" press counts once; reset to 0 only when the player
    /// leaves the trigger.
    /// </summary>
    int tick;

    // Start is called before the first frame update
    void Start()
    {
        talkText.text = "";
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // If player is holding a drink and has not already completed objective, give the option to give it t the drinks objective.
        playerHolding = FindFirstObjectByType<GameSession>().GetPlayerHolding();
        // The prompt for "G" appears only while holding a drink and only if this character has not
        // had one, matching the check in OnTriggerStay2D.
        if (playerHolding == "Drink" && !FindFirstObjectByType<ObjectiveManager>().GetCharactersGivenDrink().Contains(character))
        {
            talkText.text = "\"G\" to give drink" + "\n" + "\"E\" to talk";
            return;
        }
        talkText.text = "\"E\" to talk";
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Create instance of DialogueState() according to round and killer. Write the right text to the panels in the Room scene.
        if (Input.GetKey(KeyCode.E))
        {
            // The dialogue panels are found by tag every frame "E" is held, so each tag must exist
            // exactly once in the loaded scene.
            GameObject.FindGameObjectWithTag("Dialogue Box").GetComponent<Image>().enabled = true;
            GameObject.FindGameObjectWithTag("Dialogue Icon").GetComponent<Image>().enabled = true;
            GameObject.FindGameObjectWithTag("Dialogue Icon").GetComponent<Image>().sprite = dialogueIcon;

            GameObject.FindGameObjectWithTag("Dialogue Name").GetComponent<TextMeshProUGUI>().enabled = true;
            GameObject.FindGameObjectWithTag("Dialogue Name").GetComponent<TextMeshProUGUI>().text = character;

            GameObject.FindGameObjectWithTag("Dialogue Text").GetComponent<TextMeshProUGUI>().enabled = true;

            // GetDialogue returns null when no asset matches character, round and killer, and the
            // next line would then throw.
            currentDialogue = FindFirstObjectByType<DialogueManager>().GetDialogue(character, FindFirstObjectByType<GameSession>().GetRound(), FindFirstObjectByType<GameSession>().GetKiller());
            GameObject.FindGameObjectWithTag("Dialogue Text").GetComponent<TextMeshProUGUI>().text = currentDialogue.GetDialogue();
            return;
        }

        // If "G" then check player is holding Drink before progressing the drinks objective. Increment completed objective count, allow the guess if all are complete and record the character as given a drink.
        if (Input.GetKey(KeyCode.G) && playerHolding == "Drink" && tick == 0 && !FindFirstObjectByType<ObjectiveManager>().GetCharactersGivenDrink().Contains(character))
        {
            FindFirstObjectByType<ObjectiveManager>().IncrementComplete();
            // Uses >= so overshooting the count still unlocks the guess.
            if (FindFirstObjectByType<ObjectiveManager>().GetObjectivesComplete() >= FindFirstObjectByType<ObjectiveManager>().GetObjectiveCount())
            {
                FindFirstObjectByType<ObjectiveManager>().SetTaskComplete(true);
            }
            // Clearing the held item prevents the same drink from being handed to a second
            // character.
            FindFirstObjectByType<GameSession>().SetPlayerHolding("N/A");
            FindFirstObjectByType<ObjectiveManager>().AddCharactersGivenDrink(character);
            talkText.text = "\"E\" to talk";
            tick++;
        }
    }

    /// <summary>
    /// Closing hides the panels rather than clearing their text, so the last lines stay until
    /// overwritten.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        // Hides all UI elements to represent a closed dialogue box with no hints of progress.
        GameObject.FindGameObjectWithTag("Dialogue Box").GetComponent<Image>().enabled = false;
        GameObject.FindGameObjectWithTag("Dialogue Icon").GetComponent<Image>().enabled = false;
        GameObject.FindGameObjectWithTag("Dialogue Name").GetComponent<TextMeshProUGUI>().enabled = false;
        GameObject.FindGameObjectWithTag("Dialogue Text").GetComponent<TextMeshProUGUI>().enabled = false;

        talkText.text = "";
        tick = 0;
    }
}
