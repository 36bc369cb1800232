/*
 * Thrown grenade with a 3 s fuse. `Fire` gives it an impulse of 10 along -forward and starts the
 * timer, and `Update` explodes and removes it when the fuse ends. `OnTriggerEnter` plays a
 * randomized hit sound for non-ignored objects and explodes early on the name "EnemyRanger" or the
 * tag "Enemy".
 */
using UnityEngine;

public class GrenadeScript : MonoBehaviour
{
	private float _lifeTime = 3f;

	private float _endLife = 100f;

	private bool isActive;

	private Rigidbody _rb;

	public AudioSource AudioPlayer;

	public GameObject NormalExplosion;

	public GameObject Spark;

	public AudioClip GreandeHit1;

	public AudioClip GreandeHit2;

	private void Start()
	{
	}

	private void Update()
	{
		// The fuse only counts after `Fire` sets `isActive`; before that the grenade never
		// explodes by time.
		if (isActive && Time.time >= _endLife)
		{
			Instantiate(NormalExplosion, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
	}

	public void Fire(CharacterController character, byte weaponType, Vector3 fw)
	{
		if (_rb == null)
		{
			_rb = GetComponent<Rigidbody>();
		}
		float force = 10f;
		// The character, type and direction arguments do not change the throw: it always uses 10
		// along -forward.
		_rb.AddForce(_rb.transform.forward * force * -1f, ForceMode.Impulse);
		_endLife = Time.time + _lifeTime;
		isActive = true;
	}

	private void OnTriggerEnter(Collider other)
	{
		// Only the hit sound uses this ignore list. The enemy checks below run for any object.
		if (!other.CompareTag("Player") && other.gameObject.name != "Rpg_Bullet" && other.gameObject.name != "Bullet" && other.gameObject.name != "GarageTrigger" && other.gameObject.name != "Gun" && other.gameObject.name != "ExploSphere" && !other.gameObject.name.Contains("WeaponItem") && !other.gameObject.name.Contains("Bullet(") && !other.gameObject.name.Contains("EnemyBullet"))
		{
			PlayGrenadeHit();
		}
		if (other.gameObject.name == "EnemyRanger")
		{
			Instantiate(NormalExplosion, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
		if (other.gameObject.tag == "Enemy")
		{
			Instantiate(NormalExplosion, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
	}

	private void PlayGrenadeHit()
	{
		// The integer `Range` gives 1 to 99, so 51 to 99 (49 of 99 values) picks the second clip.
		int randomNum = Random.Range(1, 100);
		AudioPlayer.clip = GreandeHit1;
		if (randomNum > 50)
		{
			AudioPlayer.clip = GreandeHit2;
		}
		AudioPlayer.pitch = Random.Range(0.6f, 1.2f);
		if (TimeManager.Instance.IsSlowMotion())
		{
			AudioPlayer.pitch = Random.Range(0.3f, 0.55f);
		}
		// Stopping first makes a hit during a playing clip restart it.
		AudioPlayer.Stop();
		AudioPlayer.Play();
	}
}
