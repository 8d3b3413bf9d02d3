using UnityEngine;
using System.Collections.Generic;

public class EnemySpawner : MonoBehaviour 
{
	public GameObject[] enemyPresets;
    public GameObject[] carryableItems;

    public List<GameObject> instantiated = new List<GameObject>();

    /// <summary>
    /// Spends credit on randomly chosen presets; a preset costing more than what is left is skipped
    /// and another is drawn.
    /// </summary>
    public void Spawn(int credit)
    {
        // Destroy all previous enemies.
        for (int i = 0; i < instantiated.Count; i++)
        {
            Destroy(instantiated[i]);
        }

        // Spawn enemies until you run our of credits.
        while(credit > 0)
        {
            int randomIndex = Random.Range(0,enemyPresets.Length);
            EnemyScript enemy = enemyPresets[randomIndex].GetComponent<EnemyScript>();

            if (credit - enemy.value >= 0)
            {
                // Random starting position.
                float randomX = Random.Range(-5f ,5f);
                float randomY = Random.Range(-3f ,3f);

                // Instantiate at random position.
                instantiated.Add(Instantiate(enemyPresets[randomIndex], new Vector3(randomX, randomY, enemyPresets[randomIndex].transform.position.z), Quaternion.identity));

                // Random chance to give an item.
                randomIndex = Random.Range(0, carryableItems.Length * 5);
                if(randomIndex < carryableItems.Length)
                    instantiated[instantiated.Count - 1].GetComponent<EnemyScript>().carriedItem = carryableItems[randomIndex];


                // Decrement from available spawn credit.
                credit -= enemy.value;
            }
        }
    }

    // Custom spawn from outside.
    // Used when an enemy drops an item.
    public void AddExternal(GameObject obj, Vector3 position)
    {
        if (obj != null)
        {
            instantiated.Add(Instantiate(obj, position, Quaternion.identity));
        }
    }
}
