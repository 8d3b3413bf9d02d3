/*
 * Drives one enemy: it chases the player within range, steps back from obstacles and damages the
 * player on contact, then blocks further hits for a while. On death it drops its carried item
 * through the spawner and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyScript : MonoBehaviour
{
    // References.
    private MovementAnimator moveAnim;
    private SpriteRenderer spriteRenderer;
    private GameObject player;
    private Animator anim;

    private Vector3 translate;

    public int value = 1;

    public int hp;
    private int maxHP;
    public float speed = 1f;
    public int damage = 2;

    float maxRange = 6;

    // Custom display items.
    public  Sprite sprite;
    public RuntimeAnimatorController animationController;

    public GameObject carriedItem;

    void Awake ()
    {
        moveAnim = GetComponent<MovementAnimator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        player = GameObject.FindGameObjectWithTag("Player");
        anim = GetComponent<Animator>();

        // Initialize enemy
        maxHP = hp;
        Initialize();
	}
	
	void Update ()
    {
        Vector3 direction = player.transform.position - transform.position;
        Vector3 translate_dir = direction / direction.magnitude;

        // Squared distance avoids a square root; the enemy only moves within 6 units of the
        // player.
        if (direction.sqrMagnitude < maxRange * maxRange)
        {
            translate = new Vector3(translate_dir.x, translate_dir.y, 0) * 0.04f * speed;

            transform.position += translate;
        }

        // Outside range translate keeps its last step, so the last walking animation keeps
        // playing.
        moveAnim.Animate(translate);
	}

    void OnCollisionEnter2D(Collision2D other)
    {
        // Colliding with anything but another enemy undoes the last frame's step.
        if (other.transform.tag != "Enemy")
        {
            // Don't go into obstacles
            transform.position -= translate;
        }

        if(other.gameObject.tag == "Player")
        {
            // When colliding with player, damage player.
            PlayerMovement script = other.gameObject.GetComponent<PlayerMovement>();
            // The player's counter must have run down to zero; setting it to 50 blocks further
            // hits for 50 frames.
            if (script.invCounter == 0)
            {
                GameObject.Find("status").GetComponent<PlayerState>().IncrementHP(-damage);
                script.invCounter = 50; // Invincibility frames after taking damage.
            }
                
        }
    }

    public void IncrementHP(int value)
    {
        hp += value;

        // Game object destroyed on death.
        if (hp > maxHP)
            hp = maxHP;
        else if (hp <= 0)
        {
            // AddExternal ignores a null carriedItem, so enemies without an item drop nothing.
            GameObject.Find("Handler").GetComponent<EnemySpawner>().AddExternal(carriedItem, transform.position);
            Destroy(this.gameObject);
        }
            
    }

    void Initialize()
    {
        // Initialize custom sprite.
        if (sprite != null)
            spriteRenderer.sprite = sprite;

        if (animationController != null)
            anim.runtimeAnimatorController = animationController;

    }
}
