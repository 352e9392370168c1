using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows each character's state on the board and submits the chosen suspect.
/// </summary>
public class GuessManager : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI killerGuessText;
    [SerializeField] Image[] characterBoardImages;
    [SerializeField] Sprite[] characterDeadImages;
    [SerializeField] GameObject[] characterButtons;
    [SerializeField] GameObject[] characterBars;
    [SerializeField] Button confirmButton;
    [SerializeField] Image[] characterPhotoBlood;
    GameSession gs;
    string guess = "N/A";
    /// <summary>
    /// Counts characters already dead or arrested; the final confirm adds one for the guessed one.
    /// </summary>
    int differentStateCount;
    // Start is called before the first frame update
    void Start()
    {
        // Retrieve game session.
        gs = FindFirstObjectByType<GameSession>();
        differentStateCount = 0;
        ChangeDeadCharacters();
        GiveBars();
        confirmButton.interactable = false;
    }

    public void Guess(string character)
    {
        guess = character;
        Debug.Log("Guess: " + character);
        killerGuessText.text = "You think " + "<color=red>" + character + "</color> " + "is the killer.";
        confirmButton.interactable = true;
    }

    private void ChangeDeadCharacters()
    {
        // Cycle through characters and find dead ones. Retrieved dead image for that character and make the button uninteractable.
        for (int i = 0; i < gs.characterList.Count; i++)
        {
            if (!gs.characterList[i].alive)
            {
                // All per-character arrays here must follow gs.characterList order.
                characterBoardImages[i].sprite = characterDeadImages[i];
                characterPhotoBlood[i].GetComponent<Image>().enabled = true;
                characterButtons[i].GetComponent<Button>().interactable = false;
                differentStateCount++; // For end game check.
            }
        }
    }

    private void GiveBars()
    {
        // Find arrested characters, give them a bar for their character sprite, then make their button uninteractable.
        for (int i = 0; i <gs.characterList.Count; i++)
        {
            if (gs.characterList[i].arrested)
            {
                characterBars[i].SetActive(true);
                characterButtons[i].GetComponent<Button>().interactable = false;
                differentStateCount++; // For end game check.
            }
        }
    }

    /// <summary>
    /// Ends the game once dead, arrested and this guess total 4 characters, leaving one unaccounted
    /// for, whether or not the guess is right.
    /// </summary>
    public void ConfirmGuess()
    {
        /* For the end game conditions being met by arrested, dead and just plain normal characters, as well as placing the final bar on the killer 
         * to signify their guessed state (Ex. The killer is actually guessed not just assumed). When the differentStateCount variable is equal to
        4, the game will load the game over scene.*/
        differentStateCount++;
        if (differentStateCount == 4)
        {
            // Passing true stops GetGuess from calling GameOver too, since GameOver is called
            // directly next.
            gs.GetGuess(guess, true);
            gs.GameOver();
        }
        else
        {
            gs.GetGuess(guess, false);
        }
    }
}
