/*
 * Runs the player's death and respawn: Die disables the collider, triggers the death animation and
 * knocks the body away with an impulse, then a coroutine waits until the renderer is off every
 * camera, pauses 0.2 seconds and calls Respawn. isDying stays true through that sequence, and
 * PlayerControl skips all input handling while it is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    public bool isDying;
    public Vector3 respawnPoint;

    public Vector2 dieForce = new Vector2(50, 100);

    public enum DeathDirection
    {
        Up,
        Down,
        Left,
        Right
    };

    // Use this for initialization
    void Start ()
    {
        // The position at startup becomes where Respawn returns the player.
        respawnPoint = transform.position;
    }

    public void Die(DeathDirection direction)
    {
        isDying = true;
        GetComponent<Collider2D>().enabled = false;
        GetComponent<Animator>().SetTrigger("Die");

        float x = 1;
        float y = 1;

        // Left deaths push right and Right deaths push left, while Up and Down deaths push in the
        // facing direction.
        if (direction == DeathDirection.Left)
        {
            x = 1;
        }
        else if (direction == DeathDirection.Right)
        {
            x = -1;
        }
        else
        {
            x = GetComponent<PlayerControl>().facingRight ? 1 : -1;
        }

        if (direction == DeathDirection.Down)
        {
            y = 1;
        }
        else if (direction == DeathDirection.Up)
        {
            // With the default force, an Up death gives a small downward push of 100 * -0.1 = -10.
            y = -0.1f;
        }
        else
        {
            // For side deaths, a body that is falling or barely rising (vertical speed 0.1 or
            // less) is thrown up by 100, and one rising faster is pushed down.
            y = GetComponent<Rigidbody2D>().velocity.y <= 0.1f ? 1 : -1;
        }

        // Clearing velocity first means the impulse alone sets the knockback.
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<Rigidbody2D>().AddForce(new Vector2(dieForce.x * x, dieForce.y * y), ForceMode2D.Impulse);
        StartCoroutine(CheckFinishedDying());
    }

    private IEnumerator CheckFinishedDying()
    {
        Renderer renderer = GetComponent<Renderer>();
        // isVisible stays true while any camera renders the player, so this checks once per frame
        // until it leaves the screen.
        while (renderer.isVisible)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.2f);
        Respawn();
    }

    public void Respawn()
    {
        isDying = false;
        transform.position = respawnPoint;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<Collider2D>().enabled = true;
        GetComponent<Animator>().SetTrigger("Respawn");
    }
}
