using UnityEngine;

public class ProjectileScript : MonoBehaviour
{
    // Direction, set from PlayerWeapon.cs
    public Vector3 direction;

    // Projectile motion variables.
    public float velocity = 1;

    // Projectile damage variable.
    public int damage = 2;

    // Magicka cost needed to spawn this projectile.
    public int magickaCost = 1;
    
    // Projectile's damage indicator prefab.
    public GameObject damageIndicator;

	void Start () {}
	
	void Update ()
    {
        // Perpetuate motion in a set direction.
        transform.position += direction * velocity;
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            // Check if collided object is an enemy, take damage.
            other.gameObject.GetComponent<EnemyScript>().IncrementHP(-damage);

            if (damageIndicator != null)
            {
                // Indicator appears half the enemy's scale to its right, at z -2 to draw in front.
                Vector3 spawnPosition = new Vector3(other.transform.position.x + other.transform.localScale.x/2, other.transform.position.y, -2);

                GameObject instance = Instantiate(damageIndicator, spawnPosition, Quaternion.identity);

                instance.GetComponent<TextMesh>().text = "-" + damage;
            }
        }

        // Destroyed on hitting anything, including walls.
        Destroy(gameObject); // Upon any collision, destroy self.
    }
}
