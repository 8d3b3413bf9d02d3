using UnityEngine;
using UnityEngine.UI;

public class RitualManager : MonoBehaviour
{

    public GameObject ritualData; // Prefab holding list of ritual details to choose from.
    public string[] ritualItems; // List of items to be chosen. NULL on initiation.
    public GameObject activationButton; // Game object that will activate the ritual (call button)

    RitualDetail[] selectedDetails; // Details selected from ritual data when game starts.
    Button activateBtn; // Button that initiates ritual.

    void Start ()
    {
        activateBtn = activationButton.GetComponent<Button>();
        ritualData = GameObject.Find("data");
        ritualItems = new string[3];
        // Three ritual slots; RitualUI objects must be named ending in 0, 1 or 2.
        selectedDetails = new RitualDetail[ritualItems.Length];

        GenerateRitual();

        // Update UI Text
        GameObject.Find("clue_text").GetComponent<Text>().text = ("RITUAL CLUES" +"\n1. " + selectedDetails[0].clues[0] + "\n2. "+ selectedDetails[1].clues[0]+ "\n3. "+ selectedDetails[2].clues[0]);
    }

    // Called on activation item click.
    public void InitiateRitual ()
    {
        StateHandler stateHandler = GameObject.Find("Handler").GetComponent<StateHandler>();
        int correctCount = 0;

        for (int i = 0; i < selectedDetails.Length; i++)
        {
            // Order does not matter: a detail counts once if any placed item matches it, so only
            // three distinct details matched gives 3.
            for (int j = 0; j < selectedDetails.Length; j++)
            {
                if(selectedDetails[i].idSprite.name == ritualItems[j]) // Check if selected items match sprite IDs.
                {
                    correctCount++;
                    break;
                }
            }
        }

        // Fewer than 3 matches ends the game as a failed ritual rather than letting the player
        // retry.
        if(correctCount<selectedDetails.Length)
            stateHandler.GameOver(StateHandler.EndConditions.Bad_Ritual);
        else
            stateHandler.GameOver(StateHandler.EndConditions.Win);
    }

    // Called from RitualUI.cs
    public void UpdateItems(int index, string newItem = null)
    {
        // Called on item latch by RitualUI.cs
        // Enable initiation if list is filled with new values.
        ritualItems[index] = newItem;
        // The button stays disabled until all three slots are non-null.
        for(int i = 0; i < ritualItems.Length; i++)
        {
            if (ritualItems[i] == null)
            {
                activateBtn.interactable = false;
                return;
            }
        }

        activateBtn.interactable = true;

    }

    void GenerateRitual()
    {
        // Pick 3 random details from selection. Choose randomly; check for duplicates.
        RitualDetail[] list = ritualData.GetComponentsInChildren<RitualDetail>();

        // The "data" object must hold at least three RitualDetail children, or this loop never
        // ends.
        for (int i = 0; i < ritualItems.Length; i++)
        {
            while(true)
            {
                int ignore = 0;
                int value = Random.Range(0, list.Length);

                for (int j = 0; j < selectedDetails.Length; j++)
                {
                    // Unfilled entries are null and never match, so only already chosen details
                    // are rejected.
                    if (selectedDetails[j] == list[value])
                        ignore++;
                }

                if (ignore == 0)
                {
                    selectedDetails[i] = list[value];
                    break;
                }

            }

        }
    }
}
