using UnityEngine;

/// <summary>
/// Fills one room with one living, unarrested, unspawned character per visit, reusing the character
/// already assigned to that room on later visits.
/// </summary>
public class CharacterSpawner : MonoBehaviour
{
    [SerializeField] GameObject[] characters;
    [SerializeField] string room;
    [SerializeField] GameObject[] deadCharacters;
    GameSession gs;

    bool spawned;

    // Start is called before the first frame update
    void Start()
    {
        gs = FindFirstObjectByType<GameSession>();
        SpawnCharacter();

        if (gs.GetRoundDeadCharacter() != "N/A")
        {
            SpawnDeadCharacter();
        }
    }

    /// <summary>
    /// Retries random picks until a free character is found or every available character is already
    /// spawned.
    /// </summary>
    private void SpawnCharacter()
    {
        /* Create default condition (i.e. default values tested in while loop are false). Run random number generator, then cycle through the characters looking for 
         * a living character that hasn't been arrested or spawned then spawn them. */
        int rand = 99;
        bool randFound = false;
        int numOfSpawnedChars = 0;
        var sMain = FindFirstObjectByType<CharacterSpawnerManager>();
        bool foundMaxAvailable = true;

        if (sMain.GetCharacter(room) == null)
        {
            while (!randFound && foundMaxAvailable)
            {
               // rand indexes both the prefab array and gs.characterList, so both must list
               // characters in the same order (Dog, Penguin, Red Panda, Rabbit, Sheep).
               rand = UnityEngine.Random.Range(0, characters.Length);
               numOfSpawnedChars = 0;
                for (int i = 0; i < gs.characterList.Count; i++)
                {
                    if (gs.characterList[i].spawned)
                    {
                        numOfSpawnedChars++;
                    }
                }
                if (gs.characterList[rand].alive && !gs.characterList[rand].arrested && !gs.characterList[rand].spawned && numOfSpawnedChars != gs.characterList.Count)
                {
                    randFound = true;
                    gs.characterList[rand].spawned = true;
                    continue;
                }
                else if (numOfSpawnedChars == gs.characterList.Count || numOfSpawnedChars == gs.GetCharactersAvailable())
                {
                    foundMaxAvailable = false;
                }
            }
        }

        if (sMain.GetCharacter(room) != null)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                // Matching is by prefab name against the character name, so prefab names must
                // equal those strings exactly.
                if (sMain.GetCharacter(room).name == gs.characterList[i].name)
                {
                    sMain.AssignCharacter(characters[i], room);
                    Instantiate(characters[i], gameObject.transform);
                    spawned = true;
                }
            }
            return;
        }

        if (randFound)
        {
            sMain.AssignCharacter(characters[rand], room);
            Instantiate(characters[rand], gameObject.transform);
            spawned = true;
        }
    }

    /// <summary>
    /// A spawner whose room already has a living character never shows the body, so the body lands
    /// only in an empty room.
    /// </summary>
    private void SpawnDeadCharacter()
    {
        /* This is a cheap and effective way of ensuring only one dead character plot is spawned. It ensures that no other dead characters are spawned after one has
        been assigned. It then goes through the list of characters in Main Menu and and spawns the dead version of the character generated in roundDeadCharacter to
        their room and ONLY their room. */
        if (!spawned)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                if (gs.GetRoundDeadCharacter() == characters[i].name)
                {
                    // "N/A" means no room has claimed the body yet this round; the first eligible
                    // spawner claims it.
                    if (gs.GetDeadCharacterRoom() == room || gs.GetDeadCharacterRoom() == "N/A")
                    {
                        Instantiate(deadCharacters[i], gameObject.transform);
                        spawned = true;
                        gs.SetDeadCharacterRoom(room); // Assigns the room so that other cheracter spawners don't spawn it too.
                    }
                }
            }
        }
    }
}
