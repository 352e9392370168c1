using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Offers the guess scene only once the round's objectives are complete.
/// </summary>
public class GuessBoard : MonoBehaviour
{
    [SerializeField]TextMeshProUGUI guessText;

    // Start is called before the first frame update
    void Start()
    {
        guessText.text = "";
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // If task complete, let the player guess who the killer is.
        if (FindFirstObjectByType<ObjectiveManager>().GetTaskComplete())
        {
            guessText.text = "\"E\" to guess the killer";
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (Input.GetKey(KeyCode.E) && FindFirstObjectByType<ObjectiveManager>().GetTaskComplete())
        {
            SceneManager.LoadScene("GuessBoard");
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        guessText.text = "";
    }
}
