/*
 * Drives a fired projectile on its Rigidbody. Each fire method sets a weapon type code, a lifetime
 * deadline and `isActive`. `KickFire`, `Fire` and the `FireAndFollow` methods push the body at
 * once. `FireExt` only stores the muzzle, target and shooter, and the next `Update` does the
 * launch. `Update` also turns the trail on after a short delay, steers homing shots toward their
 * target and destroys the object at its deadline. `OnTriggerEnter` checks the hit object against a
 * fixed order of name, tag and layer tests, then picks effects, damage and destruction by weapon
 * type.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour
{
	/// <summary>
	/// Seconds added to `Time.time` to get `_endLife`. `KickFire` sets it to 0.24, and `Fire` and
	/// `FireExt` set it per weapon type; any other type keeps its current value.
	/// </summary>
	private float _lifeTime = 1f;

	/// <summary>
	/// Absolute `Time.time` deadline for self-destruction. `Update` reads it only after `isActive`
	/// is set, so the starting value of 100 has no effect before firing.
	/// </summary>
	private float _endLife = 100f;

	private bool isActive;

	private Rigidbody _rb;

	/// <summary>
	/// Codes in use are 0 (`KickFire`), 1 to 3 (`Fire`, `FireExt`, pistol and MP4 follow) and 4
	/// (RPG). `OnTriggerEnter` reads it to choose effects and damage.
	/// </summary>
	private byte _weaponType = 1;

	public GameObject NormalExplosion;

	public GameObject ToonExplosion;

	public GameObject Spark;

	/// <summary>
	/// Impulse size for the deferred launch of types 1 and 3. `FireExt` resets it to 100 for types
	/// 1 to 3, so its `force` argument only lasts for other types.
	/// </summary>
	private float _currentForce = 100f;

	private bool _followEnemyTarget;

	private Transform _enemyTarget;

	/// <summary>
	/// Next position for homing, recomputed each frame from the current position.
	/// </summary>
	private Vector3 _followPos;

	private float _trailEnableTime;

	/// <summary>
	/// True means "enable still pending", not "trail is on". `Update` clears it once it has enabled
	/// the trail.
	/// </summary>
	private bool _trailEnabled;

	private TrailRenderer trail;

	/// <summary>
	/// Set by `FireExt` and cleared by the next `Update` whether or not the launch succeeds, so a
	/// failed launch logs its errors once.
	/// </summary>
	private bool _dataAvailable;

	private Transform _bullethole;

	private Transform _targetTransform;

	private CharacterController _char;

	private void Start()
	{
	}

	private void Update()
	{
		// The trail turns on in the first frame after `_trailEnableTime`, and it does so only
		// once.
		if (trail != null && _trailEnabled && Time.time > _trailEnableTime)
		{
			trail.enabled = true;
			_trailEnabled = false;
		}
		if (_dataAvailable)
		{
			if (_bullethole != null && _targetTransform != null && _char != null)
			{
				// Fallback only, because `FireExt` already fetches the Rigidbody before setting
				// `_dataAvailable`.
				if (_rb == null)
				{
					_rb = GetComponent<Rigidbody>();
				}
				_dataAvailable = false;
				// The bullet moves to the muzzle before `LookAt`, so its forward axis points from
				// the muzzle to the target.
				transform.position = _bullethole.position;
				_rb.transform.LookAt(_targetTransform.position);
				Vector3 direction = _rb.transform.forward;
				// Adds the shooter's velocity as a single call in the default force mode, not as
				// an impulse like the aimed push below.
				_rb.AddForce(_char.velocity);
				// Types 1 and 3 get the same push of `_currentForce` along the aim. Any type other
				// than 1 to 3 gets only the shooter's velocity force.
				if (_weaponType == 1)
				{
					_rb.AddForce(direction * _currentForce, ForceMode.Impulse);
				}
				if (_weaponType == 2)
				{
					// The integer Range excludes the max, so spread is -20..19. For spread = 15 the
					// offset is (0.015, 0, 0.15) in world axes, not relative to the aim.
					int spread = Random.Range(-20, 20);
					float offset = spread / 100f;
					direction += new Vector3(offset / 10f, 0f, offset);
					float force = 80f;
					_rb.AddForce(direction * force, ForceMode.Impulse);
				}
				if (_weaponType == 3)
				{
					_rb.AddForce(direction * _currentForce, ForceMode.Impulse);
				}
			}
			else
			{
				// The flag is cleared before logging, so missing references are reported once
				// instead of every frame.
				_dataAvailable = false;
				if (_bullethole == null)
				{
					Debug.LogError("Bullet error! - BulletHole is null");
				}
				if (_targetTransform == null)
				{
					Debug.LogError("Bullet error! - TargetTransform is null");
				}
				if (_char == null)
				{
					Debug.LogError("Bullet error! - Character Rigidbody is null");
				}
			}
		}
		// `Destroy` is deferred, so the homing block below still runs in this frame.
		if (isActive && Time.time >= _endLife)
		{
			Destroy(gameObject);
		}
		if (_followEnemyTarget)
		{
			if (_rb == null)
			{
				_rb = GetComponent<Rigidbody>();
			}
			if (_enemyTarget != null)
			{
				// Moves 30 units per second straight at the target. At 60 fps the step is 30 ×
				// 1/60 = 0.5 units per frame, and it ignores the body's velocity.
				Vector3 toTarget = (_enemyTarget.transform.position - transform.position).normalized;
				Vector3 step = 30f * toTarget * Time.deltaTime;
				_followPos = transform.position + step;
				_rb.MovePosition(_followPos);
			}
			else if (_followEnemyTarget)
			{
				// When the target has been destroyed, homing stops for good and a one-time impulse
				// of 100 is applied along -forward.
				_followEnemyTarget = false;
				float force = 100f;
				_rb.AddForce(_rb.transform.forward * force * -1f, ForceMode.Impulse);
			}
		}
	}

	/// <summary>
	/// Lives 0.24 s with an impulse of 20 along forward. Its type code 0 matches no damage or
	/// effect branch in `OnTriggerEnter`, so a hit only destroys it.
	/// </summary>
	public void KickFire(CharacterController character)
	{
		_weaponType = 0;
		if (_rb == null)
		{
			_rb = GetComponent<Rigidbody>();
		}
		_lifeTime = 0.24f;
		float force = 20f;
		_rb.AddForce(_rb.transform.forward * force, ForceMode.Impulse);
		_endLife = Time.time + _lifeTime;
		isActive = true;
	}

	/// <summary>
	/// `trans` must not be null, because its name is logged first. The body gets an impulse of 30
	/// along -forward, and `Update` then moves it toward `trans` for up to 100 s.
	/// </summary>
	public void FireAndFollowPistolBullet(Transform trans, Vector3 fw)
	{
		Debug.Log("Pistol Bullet FOLLOW ENEMY:" + trans.name);
		_enemyTarget = trans;
		float lifeTime = 100f;
		float force = 30f;
		_followEnemyTarget = true;
		_weaponType = 1;
		if (_rb == null)
		{
			_rb = GetComponent<Rigidbody>();
		}
		_rb.AddForce(_rb.transform.forward * force * -1f, ForceMode.Impulse);
		_endLife = Time.time + lifeTime;
		isActive = true;
	}

	/// <summary>
	/// Same as the pistol follow, but type 4 makes every destroying hit in `OnTriggerEnter` spawn
	/// both explosions. A hit on "Mechwarrior" deals 40 damage.
	/// </summary>
	public void FireAndFollowRPG(Transform trans, Vector3 fw)
	{
		Debug.Log("RPG FOLLOW ENEMY:" + trans.name);
		_enemyTarget = trans;
		float lifeTime = 100f;
		float force = 30f;
		_followEnemyTarget = true;
		_weaponType = 4;
		if (_rb == null)
		{
			_rb = GetComponent<Rigidbody>();
		}
		_rb.AddForce(_rb.transform.forward * force * -1f, ForceMode.Impulse);
		_endLife = Time.time + lifeTime;
		isActive = true;
	}

	/// <summary>
	/// Homing variant with type 3: impulse 100 along -forward and a 50 s lifetime.
	/// </summary>
	public void FireAndFollowMP4(Transform trans, Vector3 fw)
	{
		Debug.Log("Bullet FOLLOW ENEMY:" + trans.name);
		_enemyTarget = trans;
		float lifeTime = 50f;
		float force = 100f;
		_followEnemyTarget = true;
		_weaponType = 3;
		if (_rb == null)
		{
			_rb = GetComponent<Rigidbody>();
		}
		_rb.AddForce(_rb.transform.forward * force * -1f, ForceMode.Impulse);
		_endLife = Time.time + lifeTime;
		isActive = true;
	}

	/// <summary>
	/// Nothing moves here. The next `Update` does the launch, so `bulletHolePos`, `target` and
	/// `character` must still exist then, or only errors are logged.
	/// </summary>
	internal void FireExt(CharacterController character, byte weaponType, Transform bulletHolePos, Transform target, float force = 100f)
	{
		_currentForce = force;
		_rb = GetComponent<Rigidbody>();
		_weaponType = weaponType;
		_bullethole = bulletHolePos;
		_dataAvailable = true;
		_targetTransform = target;
		_char = character;
		if (weaponType == 1)
		{
			_lifeTime = 50f;
			_currentForce = 100f;
		}
		if (weaponType == 2)
		{
			_lifeTime = 50f;
			_currentForce = 100f;
		}
		if (weaponType == 3)
		{
			_lifeTime = 50f;
			_currentForce = 100f;
		}
		// The trail is hidden now, and `Update` re-enables it once `Time.time` passes this mark,
		// 0.04 s later.
		_trailEnableTime = Time.time + 0.04f;
		trail = GetComponent<TrailRenderer>();
		if (trail != null)
		{
			trail.enabled = false;
			_trailEnabled = true;
		}
		_endLife = Time.time + _lifeTime;
		isActive = true;
	}

	/// <summary>
	/// Immediate launch toward `fw`. The body's velocity is first set to the shooter's velocity
	/// when a character is given. Type 4 gets lifetime 100 and force 30. Unknown types keep force 5
	/// and the current `_lifeTime` (1 s unless changed earlier).
	/// </summary>
	public void Fire(CharacterController character, byte weaponType, Vector3 fw)
	{
		if (_rb == null)
		{
			_rb = GetComponent<Rigidbody>();
			if (character != null)
			{
				_rb.velocity = character.velocity;
			}
		}
		else if (character != null)
		{
			_rb.velocity = character.velocity;
		}
		float force = 5f;
		_weaponType = weaponType;
		if (weaponType == 1)
		{
			_lifeTime = 50f;
			force = 100f;
		}
		if (weaponType == 2)
		{
			_lifeTime = 50f;
			force = 0f;
		}
		if (weaponType == 3)
		{
			_lifeTime = 50f;
			force = 100f;
		}
		if (weaponType == 4)
		{
			_lifeTime = 100f;
			force = 30f;
		}
		// `LookAt` takes `fw` as a world position to aim at, not as a direction.
		_rb.transform.LookAt(fw);
		Vector3 direction = _rb.transform.forward;
		// Type 2 replaces force with 80 and uses Impulse, so its speed depends on mass.
		if (weaponType == 2)
		{
			int spread = Random.Range(-20, 20);
			float offset = spread / 100f;
			direction += new Vector3(offset / 10f, 0f, offset);
			force = 80f;
			_rb.AddForce(direction * force, ForceMode.Impulse);
		}
		else
		{
			if (character != null)
			{
				_rb.AddForce(character.velocity);
			}
			// `VelocityChange` ignores mass. For type 1, 100 is added to the speed along the aim;
			// type 2 sets force to 0, and that value is never used.
			_rb.AddForce(direction * force, ForceMode.VelocityChange);
		}
		_endLife = Time.time + _lifeTime;
		isActive = true;
	}

	private bool IsCloseToZero(Vector3 vec, float sqrEpsilon = 1E-10f)
	{
		// Compares squared length with 1e-10, which means a length under 1e-5, with no square
		// root.
		return vec.sqrMagnitude < sqrEpsilon;
	}

	/// <summary>
	/// Destroy is deferred, so each block that destroys the projectile returns at once; otherwise a
	/// later block would spawn its effects again.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		// Objects whose names start with "Trigger" never stop or affect the bullet.
		if (other.gameObject.name.StartsWith("Trigger"))
		{
			return;
		}
		if (other.gameObject.name.StartsWith("BaseDoor"))
		{
			Door door = other.GetComponent<Door>();
			// Open doors let the bullet pass. A closed door, or one without a `Door` component,
			// goes on to the checks below.
			if (door != null && door.IsOpened)
			{
				return;
			}
		}
		if (other.gameObject.tag == "Glass")
		{
			if (_weaponType == 4)
			{
				Instantiate(NormalExplosion, transform.position, Quaternion.identity);
				Instantiate(ToonExplosion, transform.position, Quaternion.identity);
			}
			Destroy(gameObject);
			return;
		}
		if (other.gameObject.name.StartsWith("EnemyRanger"))
		{
			// `Enemy` must be present on the hit object. Types 1 to 3 deal 5 damage, and every
			// type is destroyed here.
			if (_weaponType == 1 || _weaponType == 2 || _weaponType == 3)
			{
				other.GetComponent<Enemy>().TakeDamage(5f, transform.position);
			}
			if (_weaponType == 4)
			{
				Instantiate(NormalExplosion, transform.position, Quaternion.identity);
				Instantiate(ToonExplosion, transform.position, Quaternion.identity);
			}
			Destroy(gameObject);
			return;
		}
		// Exact-name match. Only types 4 (40 damage, explosions) and 1 (5 damage, spark and sound)
		// are handled; other types fall through to the later checks with no damage.
		if (other.gameObject.name == "Mechwarrior")
		{
			if (_weaponType == 4)
			{
				Instantiate(NormalExplosion, transform.position, Quaternion.identity);
				Instantiate(ToonExplosion, transform.position, Quaternion.identity);
				other.GetComponent<MechAI>().TakeDamage(40f);
				Destroy(gameObject);
				return;
			}
			if (_weaponType == 1)
			{
				Instantiate(Spark, transform.position, Quaternion.identity);
				RicochetSfx.Instance.PlayAudio();
				other.GetComponent<MechAI>().TakeDamage(5f);
				Destroy(gameObject);
				return;
			}
		}
		if (other.gameObject.name.StartsWith("Glass"))
		{
			if (_weaponType == 4)
			{
				Instantiate(NormalExplosion, transform.position, Quaternion.identity);
				Instantiate(ToonExplosion, transform.position, Quaternion.identity);
			}
			Destroy(gameObject);
			return;
		}
		// Every weapon type is destroyed on layer 11. Only types 1 and 4 spawn effects.
		if (other.gameObject.layer == 11)
		{
			if (_weaponType == 1)
			{
				Instantiate(Spark, transform.position, Quaternion.identity);
				RicochetSfx.Instance.PlayAudio();
			}
			if (_weaponType == 4)
			{
				Instantiate(NormalExplosion, transform.position, Quaternion.identity);
				Instantiate(ToonExplosion, transform.position, Quaternion.identity);
			}
			Destroy(gameObject);
			return;
		}
		// Catch-all: any object that is not the player and not on this list of names and prefixes
		// destroys the bullet. Listed objects let it fly on.
		if (!other.CompareTag("Player") && other.gameObject.name != "Rpg_Bullet" && other.gameObject.name != "BulletCollTrigger" && other.gameObject.name != "Bullet" && other.gameObject.name != "FinalDir" && other.gameObject.name != "Checkpoint_01_Door" && other.gameObject.name != "Checkpoint_02_Street" && other.gameObject.name != "Checkpoint_03_InsideGarage" && other.gameObject.name != "Checkpoint_04_InsideMarket" && other.gameObject.name != "CheckPoint_07_EndGameCorridor" && other.gameObject.name != "Checkpoint_06_RoofTop" && other.gameObject.name != "Flame" && other.gameObject.name != "PlayerModel" && other.gameObject.name != "RpgCollTrigger" && other.gameObject.name != "WepCollTrigger" && !other.gameObject.name.StartsWith("Flame") && !other.gameObject.name.StartsWith("RpgCollTrigger") && !other.gameObject.name.StartsWith("Checkpoint") && !other.gameObject.name.StartsWith("Rpg_Bullet") && !other.gameObject.name.StartsWith("EnemyBullet") && !other.gameObject.name.StartsWith("ExploSphere") && !other.gameObject.name.StartsWith("ShotgunExploSphere") && !other.gameObject.name.StartsWith("Gun") && !other.gameObject.name.StartsWith("WeaponItem") && !other.gameObject.name.StartsWith("ItemPickup") && !other.gameObject.name.StartsWith("KeyCards") && !other.gameObject.name.StartsWith("Ammos") && !other.gameObject.name.StartsWith("BaseDoor") && !other.gameObject.name.StartsWith("W_Trigger") && !other.gameObject.name.StartsWith("IgnoreCubeIgnoreCube") && other.gameObject.name != "GarageTrigger" && other.gameObject.name != "Gun" && other.gameObject.name != "BaseDoor (1)" && other.gameObject.name != "BaseDoor (2)" && other.gameObject.name != "BaseDoor (3)" && other.gameObject.name != "BaseDoor (4)" && other.gameObject.name != "BaseDoor (5)" && other.gameObject.name != "ExploSphere" && !other.gameObject.name.Contains("WeaponItem") && !other.gameObject.name.Contains("Bullet(") && !other.gameObject.name.Contains("EnemyBullet"))
		{
			if (_weaponType == 1)
			{
				Instantiate(Spark, transform.position, Quaternion.identity);
				RicochetSfx.Instance.PlayAudio();
			}
			if (_weaponType == 4)
			{
				Instantiate(NormalExplosion, transform.position, Quaternion.identity);
				Instantiate(ToonExplosion, transform.position, Quaternion.identity);
			}
			Debug.Log("Destroy bullet at:" + other.gameObject.name);
			Destroy(gameObject);
		}
	}
}
