using UnityEngine;

public class RitualDetail : MonoBehaviour
{
    // Ritual detail contains a list of clues, and a sprite that it will match to, or not.
    public Sprite idSprite;
    /// <summary>
    /// Only clues[0] is shown; every detail needs at least one clue.
    /// </summary>
    public string[] clues;
    
}
