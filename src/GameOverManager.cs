using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marks arrested characters and reveals the killer, then ends the session so a new game starts
/// fresh.
/// </summary>
public class GameOverManager : MonoBehaviour
{
    GameSession gs;
    [SerializeField] Image[] characterImages;
    [SerializeField] TextMeshProUGUI killerText;
    // Start is called before the first frame update
    void Start()
    {
        // Retrieves data from session and displays it, then destroys the session.
        gs = FindFirstObjectByType<GameSession>();

        // characterImages must be in the same order as gs.characterList.
        for (int i = 0; i < characterImages.Length; i++)
        {
            if (gs.characterList[i].arrested)
            {
                characterImages[i].GetComponent<Image>().enabled = true;
            }
        }

        killerText.text = "<color=red>" + gs.GetKiller() + "</color>" + " was the killer.";
        // The session is read before being destroyed; nothing after this may use gs.
        gs.DestroyThisGameSession();
    }
}
