using UnityEngine;

public class PlayerWeapon : MonoBehaviour 
{
    public GameObject[] projectilePrefabs;

    private GameObject statusObj;
    private PlayerState playerState;

    private int selectedPower = 0;

    void Start ()
    {
        statusObj = GameObject.Find("status");
        playerState = statusObj.GetComponent<PlayerState>();
    }

	void Update ()
    {
        // On right-click check player magicka, then spawn corresponding projectile prefab.
        if (Input.GetMouseButtonDown(1))
            if (playerState.magicka >= projectilePrefabs[selectedPower].GetComponent<ProjectileScript>().magickaCost)
            {
                // Normalized next, so the factor of 10 does not change the result; the projectile
                // moves velocity units per frame, in the plane, as the camera's depth is dropped.
                Vector3 direction = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position) * 10;
                direction.z = 0;
                direction /= direction.magnitude;

                GameObject instance = Instantiate(projectilePrefabs[selectedPower], transform.position, Quaternion.identity);

                ProjectileScript projScript = instance.GetComponent<ProjectileScript>();
                projScript.direction = direction;
                playerState.IncrementMP(-projScript.magickaCost);

            }
        
    }
}
