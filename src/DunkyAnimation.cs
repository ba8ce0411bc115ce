/*
 * Animates the player sprite: a wing flap that eases back, wings that break off and fall after a
 * smash, and, for the Fever A/B group, a smoke-then-fire effect that grows with each swish. Kernel
 * lifecycle callbacks drive it: a new game or continue resets the wings, passing a hoop escalates
 * the fire, and game over or going back to the menu stops it. Update eases the _FireRate shader
 * value on the body and both wings toward targetFireRate, and either moves loose wings or relaxes
 * attached ones.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource), typeof (SpriteRenderer))]
public class DunkyAnimation : Singleton<DunkyAnimation>, Kernel.INewGame, Kernel.IContinue, Kernel.IPassHoop, Kernel.IGameOver, Kernel.IBackToMenu {

	private AudioSource source;

	[SerializeField] private AudioSource crash;

	[SerializeField] private ParticleSystem smallSmoke;
	[SerializeField] private ParticleSystem mediumSmoke;
	[SerializeField] private ParticleSystem onFire;

	private SpriteRenderer spriteRenderer;

	// wings
	[SerializeField] private SpriteRenderer leftWingRenderer;
	[SerializeField] private SpriteRenderer rightWingRenderer;

	[SerializeField] private Transform leftWing;
	/// <summary>
	/// Captured in Awake so RestartPositions can put the wings back after Smash moves them.
	/// </summary>
	private Vector3 startLeftWingPosition;
	private Vector2 leftWingEndVelocity;

	[SerializeField] private Transform rightWing;
	private Vector3 startRightWingPosition;
	private Vector2 rightWingEndVelocity;

	/// <summary>
	/// Guards Smash against repeats and switches Update to moving the loose wings.
	/// </summary>
	private bool smashed;

	private float targetFireRate;
	/// <summary>
	/// StartFire sets both to 1 at once; StopFire lowers only the target, so the fire fades out in
	/// Update.
	/// </summary>
	private float fireRate;

	void Awake () {
		spriteRenderer = GetComponent <SpriteRenderer>();
		source = GetComponent <AudioSource>();

		startLeftWingPosition = leftWing.transform.localPosition;
		startRightWingPosition = rightWing.transform.localPosition;
	}

	void RestartPositions () {

		transform.eulerAngles = Vector3.zero;

		// Reparents first, because Smash left the wings in world space; the local values below
		// then apply relative to the body again.
		leftWing.parent = transform;
		rightWing.parent = transform;

		leftWing.localPosition = startLeftWingPosition;
		leftWing.localEulerAngles = Vector3.zero;

		rightWing.localPosition = startRightWingPosition;
		rightWing.localEulerAngles = Vector3.zero;
	}

	public void Smash () {
		if (smashed == true)
			return;
		
		smashed = true;

		crash.Play ();

		// Detached so the wings fly on their own instead of following the body.
		leftWing.parent = null;
		rightWing.parent = null;

		float scrollSpeed = Parameters.SampleParameter ("Scroll Speed");

		// x lies from scrollSpeed-3 to scrollSpeed-1 for the left wing and from scrollSpeed+1 to
		// scrollSpeed+3 for the right; y is 16 to 24 upward when the body is below 0, else -5 to
		// -13. Example: scrollSpeed 2 and Random.value 0.5 give the left wing an x of 0.
		leftWingEndVelocity = new Vector2 (-Random.value * 2 - 1 + scrollSpeed, (transform.position.y<0) ? Random.value*8 + 16 : -Random.value*8 - 5);
		rightWingEndVelocity = new Vector2 ( Random.value * 2 + 1 + scrollSpeed, (transform.position.y<0) ? Random.value*8 + 16 : -Random.value*8 - 5);
	}

	public void Flap () {
		leftWing.transform.localEulerAngles = new Vector3 (0, 0, 150);
		rightWing.transform.localEulerAngles = new Vector3 (0, 0, 150);

		source.Play ();
	}

	void Update () {

		float diffLevel = targetFireRate - fireRate;

		if (diffLevel > 0.01f || diffLevel < -0.01f) {
			// Moves by 5 times the gap per second: going from 1 toward 0 at 0.02 s a frame, it
			// drops to 0.9; inside the 0.01 band no more shader writes happen.
			fireRate += diffLevel * Time.deltaTime * 5f;
			spriteRenderer.material.SetFloat ("_FireRate", fireRate);
			leftWingRenderer.material.SetFloat ("_FireRate", fireRate);
			rightWingRenderer.material.SetFloat ("_FireRate", fireRate);
		}

		if (smashed == true) {
			// Gravity adds to the velocity each frame before the position step; the wings spin at
			// 180 degrees per second in opposite directions.
			leftWingEndVelocity.y += Parameters.SampleParameter ("Gravity") * Time.deltaTime;
			rightWingEndVelocity.y += Parameters.SampleParameter ("Gravity") * Time.deltaTime;

			leftWing.position += Time.deltaTime * new Vector3 (leftWingEndVelocity.x, leftWingEndVelocity.y, 0);
			leftWing.eulerAngles += new Vector3 (0, 0, 180 * Time.deltaTime);

			rightWing.position += Time.deltaTime * new Vector3 (rightWingEndVelocity.x, rightWingEndVelocity.y, 0);
			rightWing.eulerAngles += new Vector3 (0, 0, -180 * Time.deltaTime);
		} else {
			// Eases the 150 degrees set by Flap back to 0: at 0.02 s a frame it goes to 135.
			leftWing.transform.localEulerAngles = Vector3.Lerp (leftWing.transform.localEulerAngles, Vector3.zero, 5 * Time.deltaTime);
			rightWing.transform.localEulerAngles = Vector3.Lerp (rightWing.transform.localEulerAngles, Vector3.zero, 5 * Time.deltaTime);
		}
	}

	public void OnNewGame () {
		RestartPositions ();

		smashed = false;

		// The body is hidden only in a challenge marked invisible.
		spriteRenderer.enabled = Singleton<Kernel>.i.IsEndless () || Singleton<Kernel>.i.GetChallenge ().invisible == false;
	}

	public void OnContinue () {
		OnNewGame ();
	}

	public void OnHoopPassed (int swish) {
		if (ABTest.GetGroup () == ABTest.Group.Fever)
			SetOnFire (swish);
	}

	public void OnGameOver (Kernel.GameOverType type) {
		// StopFire is skipped for a Midair game over.
		if (type != Kernel.GameOverType.Midair)
			StopFire ();
	}

	public void OnBackToMenu () {
		StopFire ();
	}

	void SetOnFire (int swish) {
		// Swish 2 starts small smoke, 3 swaps it for medium smoke, and 4 swaps that for fire;
		// other counts change nothing.
		switch (swish) {
		case 2:
			smallSmoke.Play (true);
			break;
		case 3:
			smallSmoke.Stop (true);
			mediumSmoke.Play (true);
			break;
		case 4:
			mediumSmoke.Stop (true);
			StartFire ();
			break;
		}
	}

	void StartFire () {
		targetFireRate = 1.0f;
		fireRate = 1.0f;

		spriteRenderer.material.SetFloat ("_FireRate", fireRate);
		leftWingRenderer.material.SetFloat ("_FireRate", fireRate);
		rightWingRenderer.material.SetFloat ("_FireRate", fireRate);

		onFire.Play (true);

		Singleton<GameCamera>.i.Shake (0.01f, 40f, 0.02f);
	}

	public void StopFire () {
		targetFireRate = 0f;

		onFire.Stop (true);
		smallSmoke.Stop (true);
		mediumSmoke.Stop (true);
	}
}
