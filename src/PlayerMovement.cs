/*
 * Moves the player from the input axes through its Rigidbody2D and counts down invincibility
 * frames. It picks up objects tagged "pickup" into the inventory and uses "door" triggers to
 * change rooms.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour {

    // Basic player movement script.

    // Components.
    private Rigidbody2D rigidBody;
    private PlayerInventory inventory;
    private MovementAnimator moveAnim;

    public Vector2 translate;
    public float speed = 1;

    /// <summary>
    /// Counted down once per frame; starting at 50, enemies cannot hurt the player for the first 50
    /// frames.
    /// </summary>
    public float invCounter = 50;

    void Start()
    {
        rigidBody = GetComponent<Rigidbody2D>();
        inventory = GetComponent<PlayerInventory>();
        moveAnim = GetComponent<MovementAnimator>();

    }

    void Update ()
    {
        // Tick current invincibility counter downwards.
        if(invCounter > 0)
        {
            invCounter--;
        }

        translate = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) * speed;
        rigidBody.velocity = translate;

        moveAnim.Animate(translate);
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        // Auto-pickup; clone collided object.
        // Call PlayerInventory.AddItem.
        // Destroy collided object.
        if (other.tag == "pickup")
        {
            // The inactive clone is kept as the inventory's record, since the original is
            // destroyed.
            GameObject instance = Instantiate(other.gameObject);
            instance.SetActive(false);
            inventory.AddItem(instance);
            Destroy(other.gameObject);
        }
        else if(other.tag == "door")
        {
            // Change rooms
            GameObject.Find("Handler").GetComponent<RoomGenerator>().ChangeRoom(int.Parse(other.name.Substring(other.name.Length - 1, 1)));
            // The player reappears mirrored through the origin at 0.8 of the door's offset, so a
            // door at (8, 0) puts them at (-6.4, 0).
            gameObject.transform.position = new Vector3 (other.transform.position.x * -0.8f, other.transform.position.y * -0.8f, gameObject.transform.position.z);
            Camera.main.transform.position = gameObject.transform.position + new Vector3(0, 0, Camera.main.transform.position.z);
        }
            
    }


        

}
