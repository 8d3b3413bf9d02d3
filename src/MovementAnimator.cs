/*
 * Plays a directional animation state named after the attached controller, chosen from a velocity;
 * horizontal movement wins over vertical.
 */
using UnityEngine;

public class MovementAnimator : MonoBehaviour
{
    // Change animation base on velocity name, easy to attach to any controller.

    private Animator anim;
    private string controllerName;

    void Start()
    {
        anim = GetComponent<Animator>();
        // Cached at Start, after EnemyScript's Awake may have swapped the controller.
        controllerName = anim.runtimeAnimatorController.name;
    }

    public void Animate(Vector3 velocity)
    {
        if (velocity.x > 0)
        {
            // With a controller named Bat and velocity (0.5, 1), this plays Bat_right.
            anim.Play(controllerName + "_right");
        }
        else if (velocity.x < 0)
        {
            anim.Play(controllerName + "_left");
        }
        else if (velocity.y > 0)
        {
            anim.Play(controllerName + "_back");
        }
        else if (velocity.y < 0)
        {
            anim.Play(controllerName + "_front");
        }
        else
            anim.Play("Idle");

    }

}
