using UnityEngine;

/// <summary>
/// A casing spins from a random torque, sounds on its first collision, and is destroyed 1 s after a
/// Set call.
/// </summary>
[global::UnityEngine.RequireComponent(typeof(global::UnityEngine.ConstantForce))]
[global::UnityEngine.RequireComponent(typeof(global::UnityEngine.AudioSource))]
public class ShellScript : global::UnityEngine.MonoBehaviour
{
	public global::UnityEngine.Vector3 turnForce;

	private global::UnityEngine.ConstantForce forceComponent;

	public global::UnityEngine.AudioSource audioSource;

	public global::UnityEngine.AudioClip pistolShellClip;

	public global::UnityEngine.AudioClip shotgunShellClip;

	public bool PlayCollisionSound = true;

	private float _lifeTime = 1f;

	private float _endLife = 100f;

	private bool isActive;

	private byte _collType = 1;

	private bool playOnce = true;

	private void Awake()
	{
		forceComponent = GetComponent<global::UnityEngine.ConstantForce>();
		// The integer Range gives whole values -180..179. The z torque keeps its inspector value.
		turnForce.x = global::UnityEngine.Random.Range(-180, 180);
		turnForce.y = global::UnityEngine.Random.Range(-180, 180);
		forceComponent.torque = turnForce;
	}

	public void SetToPistolBullet()
	{
		_collType = 1;
		_endLife = global::UnityEngine.Time.time + _lifeTime;
		isActive = true;
	}

	public void SetToShotgunBullet()
	{
		_collType = 2;
		_endLife = global::UnityEngine.Time.time + _lifeTime;
		isActive = true;
	}

	private void OnCollisionEnter(global::UnityEngine.Collision collision)
	{
		// Only the first collision after a Set call plays a sound. That same collision also
		// removes the spin force.
		if (PlayCollisionSound && isActive && playOnce)
		{
			if (_collType == 1)
			{
				audioSource.clip = pistolShellClip;
			}
			if (_collType == 2)
			{
				audioSource.clip = shotgunShellClip;
			}
			if (TimeManager.Instance.IsSlowMotion())
			{
				audioSource.pitch = global::UnityEngine.Random.Range(0.3f, 0.8f);
			}
			else
			{
				audioSource.pitch = global::UnityEngine.Random.Range(0.9f, 1.1f);
			}
			// A clip already playing is not restarted.
			if (!audioSource.isPlaying)
			{
				audioSource.Play();
			}
			forceComponent.enabled = false;
			playOnce = false;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (isActive && global::UnityEngine.Time.time >= _endLife)
		{
			global::UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
