/*
 * Each frame while the game is not paused, walks a CharacterController toward a point on the
 * ground plane, turning to face it and cross-fading walk, run or idle clips. MoveTo sets the
 * target, Update moves until the character is within half a unit horizontally, and Stop then
 * switches to idle. When the character touches targetCollider during play with no loading in
 * progress, it stops and sends OnPlayerActivate to the object it hit.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class CharacterMover : MonoBehaviour
{
	public float speed = 0;
	public float runSpeedFactor = 2;
	public float animSpeed = 1f;
	public bool isMoving = false;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip idleAnimation;
	public Collider targetCollider;
	private Vector3 target;
	private bool run;
	private CharacterController controller;
	private Transform transformPointer;
	private Animation anim;

	/// <summary>
	/// walkAnimation must be assigned, because its clip speed is set unconditionally; the run clip
	/// is optional.
	/// </summary>
	private void Start()
	{
		anim = GetComponent<Animation>();
		controller = GetComponent<CharacterController>();
		anim[walkAnimation.name].speed = animSpeed;
		if (runAnimation)
		{
			anim[runAnimation.name].speed = animSpeed;
		}
		transformPointer = transform;
	}

	private void Update()
	{
		if (!Game.IsPaused)
		{
			if (isMoving)
			{
				// A squared horizontal distance under 0.25 means closer than 0.5 units, with
				// height ignored. For example, offsets of 0.3 and 0.4 give exactly 0.25, so the
				// character keeps moving.
				if (GetPlanarDistanceSqr(transformPointer.position, target) < 0.25f)
				{
					Stop();
				}
				else
				{
					LookAt(target);
					if (run)
					{
						// SimpleMove takes a per-second velocity and applies gravity; running
						// multiplies speed, so a speed of 3 becomes 3 × 2 = 6.
						controller.SimpleMove(transformPointer.forward * speed * runSpeedFactor);
						if (runAnimation)
						{
							anim.CrossFade(runAnimation.name);
						}
						else if (walkAnimation)
						{
							anim.CrossFade(walkAnimation.name);
						}
					}
					else
					{
						controller.SimpleMove(transformPointer.forward * speed);
						if (walkAnimation)
						{
							anim.CrossFade(walkAnimation.name);
						}
					}
				}
			}
			else if (idleAnimation)
			{
				anim.CrossFade(idleAnimation.name);
			}
		}
	}

	public void MoveTo(Vector3 position)
	{
		MoveTo(position, false); 
	}

	public void MoveTo(Vector3 position, bool run)
	{
		target = position;
		this.run = run;
		isMoving = true;
	}

	public void Stop()
	{
		isMoving = false;
		if (idleAnimation)
		{
			anim.CrossFade(idleAnimation.name);
		}
	}

	public static float GetPlanarDistanceSqr(Vector3 pos1, Vector3 pos2)
	{
		return Mathf.Pow(pos1.x - pos2.x, 2) + Mathf.Pow(pos1.z - pos2.z, 2);
	}

	public void LookAt(Vector3 pos)
	{
		transformPointer.LookAt(new Vector3(pos.x, transformPointer.position.y, pos.z));
	}

	/// <summary>
	/// Clearing targetCollider makes the activation fire once per target. The message goes to the
	/// attached rigidbody when there is one, and otherwise to the collider itself.
	/// </summary>
	private void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (targetCollider && targetCollider == hit.collider && Game.Instance.State == Gamestate.Play)
		{
			if (LoadingScreen.Instance == null || LoadingScreen.loading == false)
			{
				isMoving = false;
				anim.Stop();
				if (idleAnimation)
				{
					anim.Play(idleAnimation.name);
				}
				targetCollider = null;
				if (hit.collider.attachedRigidbody)
				{
					hit.collider.attachedRigidbody.SendMessage("OnPlayerActivate", SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					hit.collider.SendMessage("OnPlayerActivate", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	/// <summary>
	/// Applies the same handling to ordinary physics collisions.
	/// </summary>
	private void OnCollisionEnter(Collision col)
	{
		if (targetCollider && targetCollider == col.collider && Game.Instance.State == Gamestate.Play)
		{
			if (LoadingScreen.Instance == null || LoadingScreen.loading == false)
			{
				isMoving = false;
				anim.Stop();
				if (idleAnimation)
				{
					anim.Play(idleAnimation.name);
				}
				targetCollider = null;
				if (col.collider.attachedRigidbody)
				{
					col.collider.attachedRigidbody.SendMessage("OnPlayerActivate",  SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					col.collider.SendMessage("OnPlayerActivate", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
