/*
 * ScriptableObject asset pairing one line of character dialogue with the round it belongs to and
 * the killer names it applies to, created from the editor's asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Dialogue State")]
public class DialogueState : ScriptableObject
{
    [SerializeField] string character;
    [SerializeField][TextArea(10, 10)] string dialogue;
    /// <summary>
    /// Compared with Contains against the session's killer name, so entries must match exactly.
    /// </summary>
    [SerializeField] List<string> killers;
    [SerializeField] int round;

    public string GetCharacter()
    {
        return character;
    }

    public string GetDialogue()
    {
        return dialogue;
    }

    public List<string> GetKillers()
    {
        return killers;
    }

    public int GetRound()
    {
        return round;
    }
}
