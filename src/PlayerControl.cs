using UnityEngine;
using System.Linq;

public class PlayerControl : MonoBehaviour
{
	[HideInInspector]	public bool jump = false;					// Condition for whether the player should jump.
														
	[HideInInspector]	public bool facingRight = true;			// For determining which way the player is currently facing.

	public float moveForce = 365f;			// Amount of force added to move the player left and right.
	public float maxSpeed = 5f;					// The fastest the player can travel in the x axis.
	public float jumpForce = 1000f;			// Amount of force added when the player jumps.
	public float jumpPressedForce = 50f;			// Amount of force added while the jump button is held in the air.

	private Transform groundCheckBack;		// A position marking where to check if the player is grounded.
	private Transform groundCheckFront;		// A position marking where to check if the player is grounded.
	private bool grounded;			// Whether or not the player is grounded.
	private Animator anim;					// Reference to the player's animator component.
	Player player;

	bool jumpPressed;

	void Awake ()
	{
		// Setting up references.
		groundCheckBack = transform.Find("groundCheckBack");
		groundCheckFront = transform.Find("groundCheckFront");
		anim = GetComponent<Animator>();
		player = GetComponent<Player>();
	}
	
	
	void Update ()
    {
        // Input is ignored while dying so the knockback impulse is not overridden.
        if (player.isDying)
        {
            return;
        }

		// The player is grounded if a linecast to the groundcheck position hits anything on the ground layer.
		grounded = Physics2D.Linecast (transform.position, groundCheckBack.position, 1 << LayerMask.NameToLayer ("Ground"));
		// Either check hitting counts, so the player stays grounded with one edge over a drop.
		grounded = grounded | Physics2D.Linecast (transform.position, groundCheckFront.position, 1 << LayerMask.NameToLayer ("Ground"));

		anim.SetBool("Jump", !grounded);

		jumpPressed = Input.GetButton("Jump");

		// GetButtonDown is true for only one frame, so the press is stored here until FixedUpdate
		// consumes it.
		if (Input.GetButtonDown("Jump") && grounded == true) 
		{
			jump = true;
		}
	}

	void FixedUpdate ()
	{
        if (player.isDying)
        {
            return;
        }

		// Cache the horizontal input.
		float h = Input.GetAxis("Horizontal");

		anim.SetBool("Moving", Mathf.Abs(h) >= 0.01f);

		// If the player is moving horizontally or there is horizontal input...
		if(Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) > 0 || Mathf.Abs(h) >= 0.01f)
		{
			// The product is below maxSpeed whenever input opposes motion, so braking force is
			// always applied. With h = 1 and velocity.x = 5, the product is 5 and no force is
			// added.
			if(h * GetComponent<Rigidbody2D>().velocity.x < maxSpeed)
			{
				// ... add a force to the player.
				GetComponent<Rigidbody2D>().AddForce(Vector2.right * h * moveForce);
			}
		}

		// If the player's horizontal velocity is greater than the maxSpeed...
		if(Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) > maxSpeed)
		{
			// ... set the player's velocity to the maxSpeed in the x axis.
			GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Sign(GetComponent<Rigidbody2D>().velocity.x) * maxSpeed, GetComponent<Rigidbody2D>().velocity.y);
		}

		// If the input is moving the player right and the player is facing left...
		if(h > 0 && !facingRight)
		{
			// ... flip the player.
			Flip();
		}
		// Otherwise if the input is moving the player left and the player is facing right...
		else if(h < 0 && facingRight)
		{
			// ... flip the player.
			Flip();
		}


		// If the player should jump...
		if (jump) 
		{
			anim.SetBool("Jump", true);
			// Add a vertical force to the player.
			GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, jumpForce), ForceMode2D.Impulse);
			
			// Make sure the player can't jump again until the jump conditions from Update are satisfied.
			jump = false;
		}

		// Adds force on every physics step while airborne and held, so holding jump raises the
		// jump height.
		if (!grounded && jumpPressed) 
		{
			GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, jumpPressedForce));
		}
	}
	
	void Flip ()
	{
		// Switch the way the player is labelled as facing.
		facingRight = !facingRight;
		
		// Multiply the player's x local scale by -1.
		Vector3 theScale = transform.localScale;
		// Mirroring the scale also swaps the child ground check positions.
		theScale.x *= -1;
		transform.localScale = theScale;
	}
}
