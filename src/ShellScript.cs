/*
 * Shell casing that spins from a random `ConstantForce` torque. It plays one type-specific impact
 * sound on its first collision and destroys itself 1 s after it is armed. Until
 * `SetToPistolBullet` or `SetToShotgunBullet` is called, it neither makes sound nor expires.
 */
using UnityEngine;

[RequireComponent(typeof(ConstantForce))]
[RequireComponent(typeof(AudioSource))]
public class ShellScript : MonoBehaviour
{
	public Vector3 turnForce;

	private ConstantForce forceComponent;

	public AudioSource audioSource;

	public AudioClip pistolShellClip;

	public AudioClip shotgunShellClip;

	public bool PlayCollisionSound = true;

	private float _lifeTime = 1f;

	private float _endLife = 100f;

	private bool isActive;

	private byte _collType = 1;

	private bool playOnce = true;

	private void Awake()
	{
		forceComponent = GetComponent<ConstantForce>();
		// Integer `Range` gives -180 to 179 on x and y, and z keeps its inspector value.
		turnForce.x = Random.Range(-180, 180);
		turnForce.y = Random.Range(-180, 180);
		forceComponent.torque = turnForce;
	}

	public void SetToPistolBullet()
	{
		_collType = 1;
		// The countdown starts from this call, not from spawning.
		_endLife = Time.time + _lifeTime;
		isActive = true;
	}

	public void SetToShotgunBullet()
	{
		_collType = 2;
		_endLife = Time.time + _lifeTime;
		isActive = true;
	}

	private void OnCollisionEnter(Collision collision)
	{
		// `playOnce` limits the sound and torque shutdown to the first collision after arming.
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
				audioSource.pitch = Random.Range(0.3f, 0.8f);
			}
			else
			{
				audioSource.pitch = Random.Range(0.9f, 1.1f);
			}
			// A clip that is already playing is not restarted, though its clip and pitch have just
			// been set.
			if (!audioSource.isPlaying)
			{
				audioSource.Play();
			}
			// Turning off the constant torque lets the shell settle after its first impact.
			forceComponent.enabled = false;
			playOnce = false;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (isActive && Time.time >= _endLife)
		{
			Destroy(gameObject);
		}
	}
}
