/*
 * Picking up a trigger either counts a mess toward the objectives or records the item as held by
 * the player; the object is then destroyed.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    [SerializeField] string item;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Handles the mess objective.
        if (item == "Mess")
        {
            FindFirstObjectByType<ObjectiveManager>().IncrementComplete();
            // The >= test still completes the task if the count overshoots the objective total.
            if (FindFirstObjectByType<ObjectiveManager>().GetObjectivesComplete() >= FindFirstObjectByType<ObjectiveManager>().GetObjectiveCount())
            {
                FindFirstObjectByType<ObjectiveManager>().SetTaskComplete(true);
            }
            FindFirstObjectByType<ObjectiveManager>().AddRoomsSpawned(FindFirstObjectByType<ObjectiveSpawner>().GetRoom());
        }
        else
        {
            FindFirstObjectByType<GameSession>().SetPlayerHolding(item);
        }

            Destroy(gameObject);
    }
}
