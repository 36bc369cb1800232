using UnityEngine;

/// <summary>
/// Projectile driven by a weapon-type byte. Type 0 comes from KickFire, 1 from the pistol follow, 3
/// from the MP4 follow and 4 from the RPG. Type 2 gets random spread. Type 4 spawns explosions on
/// impact and type 1 spawns sparks.
/// </summary>
public class BulletScript : global::UnityEngine.MonoBehaviour
{
	private float _lifeTime = 1f;

	/// <summary>
	/// The value 100 only matters once isActive is set; until a launch method runs, Update never
	/// destroys the object.
	/// </summary>
	private float _endLife = 100f;

	private bool isActive;

	private global::UnityEngine.Rigidbody _rb;

	private byte _weaponType = 1;

	public global::UnityEngine.GameObject NormalExplosion;

	public global::UnityEngine.GameObject ToonExplosion;

	public global::UnityEngine.GameObject Spark;

	private float _currentForce = 100f;

	private bool _followEnemyTarget;

	private global::UnityEngine.Transform _enemyTarget;

	private global::UnityEngine.Vector3 _followPos;

	private float _trailEnableTime;

	private bool _trailEnabled;

	private global::UnityEngine.TrailRenderer trail;

	private bool _dataAvailable;

	private global::UnityEngine.Transform _bullethole;

	private global::UnityEngine.Transform _targetTransform;

	private global::UnityEngine.CharacterController _char;

	private void Start()
	{
	}

	private void Update()
	{
		// The trail stays off for 0.04 s after FireExt, so the jump to _bullethole in the first
		// Update is not drawn as a streak.
		if (trail != null && _trailEnabled && global::UnityEngine.Time.time > _trailEnableTime)
		{
			trail.enabled = true;
			_trailEnabled = false;
		}
		// FireExt only stores data. The launch happens here on the next Update and runs once,
		// because the flag is cleared first. The flag is also cleared when references are missing,
		// so each error is logged once.
		if (_dataAvailable)
		{
			if (_bullethole != null && _targetTransform != null && _char != null)
			{
				if (_rb == null)
				{
					_rb = GetComponent<global::UnityEngine.Rigidbody>();
				}
				_dataAvailable = false;
				base.transform.position = _bullethole.position;
				_rb.transform.LookAt(_targetTransform.position);
				global::UnityEngine.Vector3 vector = _rb.transform.forward;
				// Default ForceMode.Force applies the shooter's velocity as a one-step force, not
				// as an impulse.
				_rb.AddForce(_char.velocity);
				if (_weaponType == 1)
				{
					_rb.AddForce(vector * _currentForce, global::UnityEngine.ForceMode.Impulse);
				}
				if (_weaponType == 2)
				{
					// The integer Range excludes the max, so num is -20..19. For num = 15 the
					// offset is (0.015, 0, 0.15) in world axes, not relative to the aim.
					int num = global::UnityEngine.Random.Range(-20, 20);
					float num2 = (float)num / 100f;
					vector += new global::UnityEngine.Vector3(num2 / 10f, 0f, num2);
					float force = 80f;
					_rb.AddForce(vector * force, global::UnityEngine.ForceMode.Impulse);
				}
				if (_weaponType == 3)
				{
					_rb.AddForce(vector * _currentForce, global::UnityEngine.ForceMode.Impulse);
				}
			}
			else
			{
				_dataAvailable = false;
				if (_bullethole == null)
				{
					global::UnityEngine.Debug.LogError("Bullet error! - BulletHole is null");
				}
				if (_targetTransform == null)
				{
					global::UnityEngine.Debug.LogError("Bullet error! - TargetTransform is null");
				}
				if (_char == null)
				{
					global::UnityEngine.Debug.LogError("Bullet error! - Character Rigidbody is null");
				}
			}
		}
		// Destroy is deferred to the end of the frame, so the homing code below still runs this
		// frame.
		if (isActive && global::UnityEngine.Time.time >= _endLife)
		{
			global::UnityEngine.Object.Destroy(base.gameObject);
		}
		// Homing moves the body straight toward the target at 30 units/s whatever the impulse was.
		// At 60 fps that is 0.5 units per frame.
		if (_followEnemyTarget)
		{
			if (_rb == null)
			{
				_rb = GetComponent<global::UnityEngine.Rigidbody>();
			}
			if (_enemyTarget != null)
			{
				global::UnityEngine.Vector3 normalized = (_enemyTarget.transform.position - base.transform.position).normalized;
				global::UnityEngine.Vector3 vector2 = 30f * normalized * global::UnityEngine.Time.deltaTime;
				_followPos = base.transform.position + vector2;
				_rb.MovePosition(_followPos);
			}
			else if (_followEnemyTarget)
			{
				_followEnemyTarget = false;
				float force2 = 100f;
				_rb.AddForce(_rb.transform.forward * force2 * -1f, global::UnityEngine.ForceMode.Impulse);
			}
		}
	}

	/// <summary>
	/// Type 0 lives 0.24 s and is pushed along +forward. On impact it spawns no effect; it is only
	/// destroyed.
	/// </summary>
	public void KickFire(global::UnityEngine.CharacterController character)
	{
		_weaponType = 0;
		if (_rb == null)
		{
			_rb = GetComponent<global::UnityEngine.Rigidbody>();
		}
		_lifeTime = 0.24f;
		float force = 20f;
		_rb.AddForce(_rb.transform.forward * force, global::UnityEngine.ForceMode.Impulse);
		_endLife = global::UnityEngine.Time.time + _lifeTime;
		isActive = true;
	}

	/// <summary>
	/// trans must be non-null because its name is logged. Lifetime is 100 s, with an impulse of 30
	/// along -forward.
	/// </summary>
	public void FireAndFollowPistolBullet(global::UnityEngine.Transform trans, global::UnityEngine.Vector3 fw)
	{
		global::UnityEngine.Debug.Log("Pistol Bullet FOLLOW ENEMY:" + trans.name);
		_enemyTarget = trans;
		float num = 100f;
		float force = 30f;
		_followEnemyTarget = true;
		_weaponType = 1;
		if (_rb == null)
		{
			_rb = GetComponent<global::UnityEngine.Rigidbody>();
		}
		_rb.AddForce(_rb.transform.forward * force * -1f, global::UnityEngine.ForceMode.Impulse);
		_endLife = global::UnityEngine.Time.time + num;
		isActive = true;
	}

	/// <summary>
	/// Same as the pistol follow but type 4, so it explodes on impact.
	/// </summary>
	public void FireAndFollowRPG(global::UnityEngine.Transform trans, global::UnityEngine.Vector3 fw)
	{
		global::UnityEngine.Debug.Log("RPG FOLLOW ENEMY:" + trans.name);
		_enemyTarget = trans;
		float num = 100f;
		float force = 30f;
		_followEnemyTarget = true;
		_weaponType = 4;
		if (_rb == null)
		{
			_rb = GetComponent<global::UnityEngine.Rigidbody>();
		}
		_rb.AddForce(_rb.transform.forward * force * -1f, global::UnityEngine.ForceMode.Impulse);
		_endLife = global::UnityEngine.Time.time + num;
		isActive = true;
	}

	/// <summary>
	/// Type 3 with a 50 s lifetime and an impulse of 100 along -forward.
	/// </summary>
	public void FireAndFollowMP4(global::UnityEngine.Transform trans, global::UnityEngine.Vector3 fw)
	{
		global::UnityEngine.Debug.Log("Bullet FOLLOW ENEMY:" + trans.name);
		_enemyTarget = trans;
		float num = 50f;
		float force = 100f;
		_followEnemyTarget = true;
		_weaponType = 3;
		if (_rb == null)
		{
			_rb = GetComponent<global::UnityEngine.Rigidbody>();
		}
		_rb.AddForce(_rb.transform.forward * force * -1f, global::UnityEngine.ForceMode.Impulse);
		_endLife = global::UnityEngine.Time.time + num;
		isActive = true;
	}

	/// <summary>
	/// For types 1–3 the force argument is overwritten with 100, so it only takes effect for other
	/// types.
	/// </summary>
	internal void FireExt(global::UnityEngine.CharacterController character, byte weaponType, global::UnityEngine.Transform bulletHolePos, global::UnityEngine.Transform target, float force = 100f)
	{
		_currentForce = force;
		_rb = GetComponent<global::UnityEngine.Rigidbody>();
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
		_trailEnableTime = global::UnityEngine.Time.time + 0.04f;
		trail = GetComponent<global::UnityEngine.TrailRenderer>();
		if (trail != null)
		{
			trail.enabled = false;
			_trailEnabled = true;
		}
		_endLife = global::UnityEngine.Time.time + _lifeTime;
		isActive = true;
	}

	public void Fire(global::UnityEngine.CharacterController character, byte weaponType, global::UnityEngine.Vector3 fw)
	{
		if (_rb == null)
		{
			_rb = GetComponent<global::UnityEngine.Rigidbody>();
			if (character != null)
			{
				_rb.velocity = character.velocity;
			}
		}
		else if (character != null)
		{
			_rb.velocity = character.velocity;
		}
		float num = 5f;
		_weaponType = weaponType;
		if (weaponType == 1)
		{
			_lifeTime = 50f;
			num = 100f;
		}
		if (weaponType == 2)
		{
			_lifeTime = 50f;
			num = 0f;
		}
		if (weaponType == 3)
		{
			_lifeTime = 50f;
			num = 100f;
		}
		if (weaponType == 4)
		{
			_lifeTime = 100f;
			num = 30f;
		}
		// LookAt takes a world point, so fw is a position to aim at, not a direction.
		_rb.transform.LookAt(fw);
		global::UnityEngine.Vector3 vector = _rb.transform.forward;
		// Type 2 replaces num with 80 and uses Impulse, so its speed depends on mass.
		if (weaponType == 2)
		{
			int num2 = global::UnityEngine.Random.Range(-20, 20);
			float num3 = (float)num2 / 100f;
			vector += new global::UnityEngine.Vector3(num3 / 10f, 0f, num3);
			num = 80f;
			_rb.AddForce(vector * num, global::UnityEngine.ForceMode.Impulse);
		}
		else
		{
			if (character != null)
			{
				_rb.AddForce(character.velocity);
			}
			// VelocityChange ignores mass: type 1 or 3 gains 100 units/s, type 4 gains 30, other
			// types gain 5.
			_rb.AddForce(vector * num, global::UnityEngine.ForceMode.VelocityChange);
		}
		_endLife = global::UnityEngine.Time.time + _lifeTime;
		isActive = true;
	}

	/// <summary>
	/// Compares squared length to avoid a square root. The default 1e-10 equals a length of 1e-5.
	/// </summary>
	private bool IsCloseToZero(global::UnityEngine.Vector3 vec, float sqrEpsilon = 1E-10f)
	{
		return vec.sqrMagnitude < sqrEpsilon;
	}

	/// <summary>
	/// Destroy is deferred, so each block that destroys the projectile returns at once; otherwise a
	/// later block would spawn its effects again.
	/// </summary>
	private void OnTriggerEnter(global::UnityEngine.Collider other)
	{
		if (other.gameObject.name.StartsWith("Trigger"))
		{
			return;
		}
		// An open BaseDoor is passed through. A closed one continues to the checks below.
		if (other.gameObject.name.StartsWith("BaseDoor"))
		{
			global::Door component = other.GetComponent<global::Door>();
			if (component != null && component.IsOpened)
			{
				return;
			}
		}
		if (other.gameObject.tag == "Glass")
		{
			if (_weaponType == 4)
			{
				global::UnityEngine.Object.Instantiate(NormalExplosion, base.transform.position, global::UnityEngine.Quaternion.identity);
				global::UnityEngine.Object.Instantiate(ToonExplosion, base.transform.position, global::UnityEngine.Quaternion.identity);
			}
			global::UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		if (other.gameObject.name.StartsWith("EnemyRanger"))
		{
			if (_weaponType == 1 || _weaponType == 2 || _weaponType == 3)
			{
				// Assumes the collider carries an Enemy component; without one this throws.
				other.GetComponent<global::Enemy>().TakeDamage(5f, base.transform.position);
			}
			if (_weaponType == 4)
			{
				global::UnityEngine.Object.Instantiate(NormalExplosion, base.transform.position, global::UnityEngine.Quaternion.identity);
				global::UnityEngine.Object.Instantiate(ToonExplosion, base.transform.position, global::UnityEngine.Quaternion.identity);
			}
			global::UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		// Only types 1 and 4 are handled here. Other types fall through to the checks below.
		if (other.gameObject.name == "Mechwarrior")
		{
			if (_weaponType == 4)
			{
				global::UnityEngine.Object.Instantiate(NormalExplosion, base.transform.position, global::UnityEngine.Quaternion.identity);
				global::UnityEngine.Object.Instantiate(ToonExplosion, base.transform.position, global::UnityEngine.Quaternion.identity);
				other.GetComponent<global::MechAI>().TakeDamage(40f);
				global::UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
			if (_weaponType == 1)
			{
				global::UnityEngine.Object.Instantiate(Spark, base.transform.position, global::UnityEngine.Quaternion.identity);
				RicochetSfx.Instance.PlayAudio();
				other.GetComponent<global::MechAI>().TakeDamage(5f);
				global::UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
		}
		if (other.gameObject.name.StartsWith("Glass"))
		{
			if (_weaponType == 4)
			{
				global::UnityEngine.Object.Instantiate(NormalExplosion, base.transform.position, global::UnityEngine.Quaternion.identity);
				global::UnityEngine.Object.Instantiate(ToonExplosion, base.transform.position, global::UnityEngine.Quaternion.identity);
			}
			global::UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		// Any weapon type is destroyed on this layer.
		if (other.gameObject.layer == 11)
		{
			if (_weaponType == 1)
			{
				global::UnityEngine.Object.Instantiate(Spark, base.transform.position, global::UnityEngine.Quaternion.identity);
				RicochetSfx.Instance.PlayAudio();
			}
			if (_weaponType == 4)
			{
				global::UnityEngine.Object.Instantiate(NormalExplosion, base.transform.position, global::UnityEngine.Quaternion.identity);
				global::UnityEngine.Object.Instantiate(ToonExplosion, base.transform.position, global::UnityEngine.Quaternion.identity);
			}
			global::UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		// Everything not listed here stops the projectile. Anything bullets must pass through
		// (pickups, triggers, other projectiles) has to be excluded here by exact name, prefix or
		// substring.
		if (!other.CompareTag("Player") && other.gameObject.name != "Rpg_Bullet" && other.gameObject.name != "BulletCollTrigger" && other.gameObject.name != "Bullet" && other.gameObject.name != "FinalDir" && other.gameObject.name != "Checkpoint_01_Door" && other.gameObject.name != "Checkpoint_02_Street" && other.gameObject.name != "Checkpoint_03_InsideGarage" && other.gameObject.name != "Checkpoint_04_InsideMarket" && other.gameObject.name != "CheckPoint_07_EndGameCorridor" && other.gameObject.name != "Checkpoint_06_RoofTop" && other.gameObject.name != "Flame" && other.gameObject.name != "PlayerModel" && other.gameObject.name != "RpgCollTrigger" && other.gameObject.name != "WepCollTrigger" && !other.gameObject.name.StartsWith("Flame") && !other.gameObject.name.StartsWith("RpgCollTrigger") && !other.gameObject.name.StartsWith("Checkpoint") && !other.gameObject.name.StartsWith("Rpg_Bullet") && !other.gameObject.name.StartsWith("EnemyBullet") && !other.gameObject.name.StartsWith("ExploSphere") && !other.gameObject.name.StartsWith("ShotgunExploSphere") && !other.gameObject.name.StartsWith("Gun") && !other.gameObject.name.StartsWith("WeaponItem") && !other.gameObject.name.StartsWith("ItemPickup") && !other.gameObject.name.StartsWith("KeyCards") && !other.gameObject.name.StartsWith("Ammos") && !other.gameObject.name.StartsWith("BaseDoor") && !other.gameObject.name.StartsWith("W_Trigger") && !other.gameObject.name.StartsWith("IgnoreCubeIgnoreCube") && other.gameObject.name != "GarageTrigger" && other.gameObject.name != "Gun" && other.gameObject.name != "BaseDoor (1)" && other.gameObject.name != "BaseDoor (2)" && other.gameObject.name != "BaseDoor (3)" && other.gameObject.name != "BaseDoor (4)" && other.gameObject.name != "BaseDoor (5)" && other.gameObject.name != "ExploSphere" && !other.gameObject.name.Contains("WeaponItem") && !other.gameObject.name.Contains("Bullet(") && !other.gameObject.name.Contains("EnemyBullet"))
		{
			if (_weaponType == 1)
			{
				global::UnityEngine.Object.Instantiate(Spark, base.transform.position, global::UnityEngine.Quaternion.identity);
				RicochetSfx.Instance.PlayAudio();
			}
			if (_weaponType == 4)
			{
				global::UnityEngine.Object.Instantiate(NormalExplosion, base.transform.position, global::UnityEngine.Quaternion.identity);
				global::UnityEngine.Object.Instantiate(ToonExplosion, base.transform.position, global::UnityEngine.Quaternion.identity);
			}
			global::UnityEngine.Debug.Log("Destroy bullet at:" + other.gameObject.name);
			global::UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
