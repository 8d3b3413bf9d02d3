using UnityEngine;

public class CameraScript : MonoBehaviour {

    public GameObject focus; // What the camera will focus on.

    private Rigidbody2D rigidBody;
    private Vector2 translate;

    // The camera's bounds.
    public float lockY;
    public float lockX;

    void Start()
    {
        rigidBody = GetComponent<Rigidbody2D>();
    }

	void Update () {
        // Move camera along with the player (/focus).
        if (focus != null)
        {
            // Half the focus's velocity, so the camera drifts behind the player instead of
            // matching it.
            translate = focus.GetComponent<PlayerMovement>().translate / 2;

            // Don't transcend bounds.
            if (focus.transform.position.y > lockY || focus.transform.position.y < -lockY)
            {
                translate = new Vector2(translate.x, 0);
            }

            if (focus.transform.position.x > lockX || focus.transform.position.x < -lockX)
            {
                translate = new Vector2(0, translate.y);
            }

            rigidBody.velocity = translate;
        }  
    }
}
