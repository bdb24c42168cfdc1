/*
 * Drives a CharacterController from keyboard input, with gravity, jumping and a slower forward
 * drift while airborne.
 */
using UnityEngine;
public class CharacterMovement : MonoBehaviour
{
	public float speed = 7f;
	public float gravity = 10f;


	private CharacterController controller;
	private Vector3 moveDirection;

    void Start()     
    {
        controller = transform.GetComponent<CharacterController>();
    }

    void Update()    
    {
		// Vertical speed drops by gravity each second but stops at -gravity, so with the default
		// of 10 a fall tops out at 10 units per second.
		if (moveDirection.y > -gravity)
		{
			moveDirection.y -= gravity * Time.deltaTime;
		}

		controller.Move(moveDirection * Time.deltaTime);

		Vector3 left = transform.TransformDirection(Vector3.left);


		if (controller.isGrounded)
		{

			// The else-if chain runs one action per frame, in the order Space, W, S, A, D. Holding
			// two keys moves in only one direction.
			if (Input.GetKeyDown (KeyCode.Space)) 
			{ 
				moveDirection.y = speed;
			}
			
			else if (Input.GetKey("w"))
			{
				controller.SimpleMove (transform.forward * speed);
			}

			else if (Input.GetKey("s"))
			{
				controller.SimpleMove (transform.forward * -speed);
			}

			else if (Input.GetKey("a"))
			{
				controller.SimpleMove (left * speed);
			}
			else if (Input.GetKey("d"))
			{
				controller.SimpleMove (left * -speed);
			}
		}
		else 
		{
			if (Input.GetKey("w"))
			{
				Vector3 forward = transform.TransformDirection(0f, 0f, 1f);
				controller.Move(forward * Time.deltaTime * speed / 1.5f);
			}
		}
    }
}
