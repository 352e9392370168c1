using UnityEngine;

/// <summary>
/// Shows the current objective in its room and spawns the objective's item there, unless the task
/// is complete, the objective is not spawnable or the room is in the rooms spawned this round.
/// </summary>
public class ObjectiveSpawner : MonoBehaviour
{
    [SerializeField] string room;
    // Item prefabs, matched by name against the objective's spawn item (Drink, Mess or Snack).
    [SerializeField] GameObject[] items;
    ObjectiveManager om;

    // Start is called before the first frame update
    void Start()
    {
        om = FindFirstObjectByType<ObjectiveManager>();
        om.DisplayObjective();

        if (om.GetTaskComplete() || !om.GetSpawnable() || om.GetRoomsSpawned().Contains(room))
        {
            return;
        }

        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].name == om.GetSpawnItem())
            {
                Instantiate(items[i], gameObject.transform);
            }
        }
    }

    public string GetRoom()
    {
        return room;
    }
}
