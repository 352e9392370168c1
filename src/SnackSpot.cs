using UnityEngine;

/// <summary>
/// The marked spot for the snacks: walking onto it while holding them puts them out, once.
/// </summary>
public class SnackSpot : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Snacks placed stay placed, so walking on and off the spot counts only once.
        if (FindFirstObjectByType<GameSession>().GetPlayerHolding() == "Snack" && !FindFirstObjectByType<ObjectiveManager>().GetSnacksPlaced())
        {
            FindFirstObjectByType<ObjectiveManager>().SetSnacksPlaced(true);
            FindFirstObjectByType<ObjectiveManager>().IncrementComplete();
            if (FindFirstObjectByType<ObjectiveManager>().GetObjectivesComplete() >= FindFirstObjectByType<ObjectiveManager>().GetObjectiveCount())
            {
                FindFirstObjectByType<ObjectiveManager>().SetTaskComplete(true);
            }
            FindFirstObjectByType<GameSession>().SetPlayerHolding("N/A");
        }
    }
}
