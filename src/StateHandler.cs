/*
 * Shows how the game ended. Start hides the end text. GameOver picks the message for the given
 * ending and shows the text, which Play.Over then reads as true, stopping the command loop.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateHandler : MonoBehaviour
{
    public enum EndConditions { Death, Bad_Ritual, Win }

    public Text endText; // End screen, hidden until the game is over.

    void Start()
    {
        endText.enabled = false;
    }

    // Called from PlayerState.cs and RitualManager.cs.
    public void GameOver(EndConditions condition)
    {
        switch (condition)
        {
            case EndConditions.Death:
                endText.text = "YOU DIED";
                break;

            case EndConditions.Bad_Ritual:
                endText.text = "THE RITUAL FAILED";
                break;

            case EndConditions.Win:
                endText.text = "THE RITUAL IS COMPLETE. YOU WIN";
                break;
        }

        endText.enabled = true;
    }
}
