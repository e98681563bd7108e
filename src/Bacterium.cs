/*
 * A clickable bacterium that wanders between random entries of Points by physics movement once
 * StartMoving is called. Clicking it plays a sound, strikes lightning at the pointer, raises
 * OnBacteriumKill and hides the object. InitBacterium must run before movement, because it caches
 * the Animator and Rigidbody2D and picks the first target.
 */
using UnityEngine;
using System.Collections;
using DigitalRuby.LightningBolt;
using System;

public class Bacterium : MonoBehaviour 
{
	public Vector2 MinBorder;
	public Vector2 MaxBorder;
	public Vector2[] Points; 
	public float Speed;

	private bool canMove;
	private Animator animator;
	private Vector2 currentTarget;
	private Rigidbody2D rigidBody;
	public float arrivedDist = 0.3f;

	public System.Action OnBacteriumKill;

	public bool IsAlive {
		get; 
		private set;
	}

	public void InitBacterium() {
		animator = GetComponent<Animator>();
		rigidBody = GetComponent<Rigidbody2D>();
		currentTarget = GetNewPosition();
		// Raises speed by a random 0–30%, e.g. 2 becomes 2 to 2.6. A second call would start from
		// the already raised value.
		Speed = UnityEngine.Random.Range(Speed, 1.3f * Speed);
		IsAlive = true;
	}

	void FixedUpdate() {
		if(canMove) {
			MoveBetweenRandom();
		}
	}

	public void MoveBetweenRandom() {
		// Within arrivedDist of the target, a new random point is chosen, which may be the same
		// one again.
		if (Vector2.Distance(transform.position, currentTarget) < arrivedDist) {
			currentTarget = GetNewPosition();
		}
		Vector3 direction = (currentTarget - rigidBody.position).normalized;
		// Moves a fixed distance per physics step, Speed × fixedDeltaTime, toward the target
		// through the rigidbody.
		rigidBody.MovePosition(rigidBody.position + (Vector2)direction * (Speed * Time.fixedDeltaTime));
	}

	void OnCollisionEnter2D(Collision2D collision2D) {
		if(collision2D.gameObject.tag == "Bakteria") {
			// Bumping another object tagged "Bakteria" sends this one toward a fresh random point.
			currentTarget = GetNewPosition();
		}
	}

	public void StartMoving() {
		transform.position = new Vector3(transform.position.x, transform.position.y, -1f);
		// Movement starts at once, while the animator is switched on only after a random 0–0.5 s
		// delay.
		StartCoroutine(StartMoving(UnityEngine.Random.Range(0f, 0.5f)));
		canMove = true;
	}

	private IEnumerator StartMoving(float time) {
		yield return new WaitForSeconds(time);
		animator.enabled = true;
	}

	private Vector2 GetNewPosition() {
		// The integer Range excludes its upper bound, so any index is valid, but Points must not
		// be empty.
		return Points[UnityEngine.Random.Range(0, Points.Length)];
	}

	public void OnMouseDown()
	{
		OBTAVEL.AudioController.PlaySound("BacteryKill");
		IsAlive = false;
		var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		LightningBoltScript.Instance.LightStart(new Vector3(mousePos.x, mousePos.y, -50f));
		if(OnBacteriumKill != null) {
			OnBacteriumKill();
		}
		gameObject.SetActive(false);
	}
}
