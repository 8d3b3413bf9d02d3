using UnityEngine;
using UnityEngine.UI;

public class PlayerState : MonoBehaviour
{

    // Sprite array to hold HP graphics.
    public Sprite[] healthGrades;
    public Sprite[] magickaGrades;

    // Values.
    public int health;
    public int magicka;

    private Image[] statusUI;

    int timer;

    void Start ()
    {
        // Children order matters: the first half of the images show health and from index 8 on
        // show magicka, so there should be 16 images.
        statusUI = GetComponentsInChildren<Image>();
        UpdateHP();
        UpdateMP();
    }

    void Update ()
    {
        // Timer.
        // After 25 tick, increment magicka by 1 (regen over time)
        timer++;
        // One magicka every 25 frames, capped at 16.
        if(timer >=25)
        {
            IncrementMP(1);
            timer = 0;
        }
	}

    public bool IncrementHP(int value)
    {
        health += value;
        bool bHasIncremented = true;

        // Max health cap.
        if (health > 16)
        {
            // Returning false tells callers such as potions that nothing was gained, as health was
            // at the cap already.
            bHasIncremented = health - value < 16;
            health = 16;
        }

        // Game over.
        if (health <= 0)
        {
            GameObject.Find("Handler").GetComponent<StateHandler>().GameOver(StateHandler.EndConditions.Death);
        }

        UpdateHP();

        return bHasIncremented;

    }

    public bool IncrementMP(int value)
    {
        magicka += value;
        bool bHasIncremented = true;

        // Magicka cap.
        if (magicka > 16)
        {
            bHasIncremented = magicka - value < 16;
            magicka = 16;
        }  

        UpdateMP();

        return bHasIncremented;
    }

    // Iterate through status images, setting UI based on set health.
    void UpdateHP()
    {
        int tempCount = health;

        // Each image takes up to 2 points from the remainder; e.g. health 5 yields grades 2, 2, 1,
        // 0, 0, 0, 0, 0.
        for (int i = 0; i < statusUI.Length / 2; i++)
        {
            int index = calculateIndex(tempCount);
            statusUI[i].sprite = healthGrades[index];
            tempCount -= index;
        }
    }

    // Iterate through status images, setting UI based on set magicka.
    // Magicka element's UI is offset in a seperate array in inspector.
    void UpdateMP()
    {
        int tempCount = magicka;

        for(int i = 8; i < statusUI.Length; i++)
        {
            int index = calculateIndex(tempCount);
            statusUI[i].sprite = magickaGrades[index];
            tempCount -= index;   
        }
    }

    int calculateIndex(int value)
    {
        // Returns min(value, 2), floored at 0, the sprite index for one image.
        if (value - 2 > -1)
            return 2;
        else if (value - 1 > -1)
            return 1;
        else
            return 0;
    }
}
