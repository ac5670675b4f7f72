using UnityEngine;
using UnityEngine.UI;
public class Player : MonoBehaviour {
	
	public bool inviceble;	
	public int health = 100;
	public Vector2 speed = new Vector2(5, 10);
	public AudioClip myClip;
	public ExplosonInfo[] explosons;

	public float reading;
	
	//make sure it doesnt flicker between frames
	private Vector2 velocity = Vector2.zero;
	
	[HideInInspector]
	public int startingHealth;
	[HideInInspector]
	public bool mayDestroySelf;
	[HideInInspector]
	public ExplosonsHandler explosonsHandler;

	private Rigidbody2D rigidbody2d;
	//reference to the sprite
	private SpriteRenderer sprite;
	[HideInInspector]
	public Powerups myPowerups;
	

	void Awake()
	{
		myPowerups = GetComponent<Powerups>();
	}

	void Start () {
		rigidbody2d = GetComponent<Rigidbody2D>();
		sprite = GetComponent<SpriteRenderer>();
		startingHealth = health;
		//the scene's explosions, so the ship may blow up and go when its health runs out
		explosonsHandler = GameObject.FindGameObjectWithTag("ExplosonsHandler").GetComponent<ExplosonsHandler>();
		mayDestroySelf = true;
	}

	bool dead;

	Powerups.PowerupType powerupTypeInHold;
	float powerupTimeInHold;

	void Update()
	{
		Movement();
		CheckHealth();
		if (Input.touchCount > 0 )
    	{
        	Touch touch = Input.touches[0];
        	if (touch.phase == TouchPhase.Ended)
        	{
        		DeployPowerup();
        	}
    	}
	}

	void FixedUpdate()
	{
		//transfer vecor2 to physics
		rigidbody2d.velocity = velocity;
	}

	void Movement()
	{
		float ForwardX;
		float ForwardY;


		/////////This is an ios thing to turn your phone horizontal so the top of the 
		//phone is to the left... so to make it work with androids flip the input x
		//you should make all your movement this way and have them just swicth variables
		//like "moveLeft" and "moveUp"

		if(!dead)
		{
			//movement
			Vector3 movement = Vector3.zero;
			movement.y = Input.acceleration.y;
			movement.x = Input.acceleration.x;

 		   	// Offsets the resting tilt so a device held at an angle reads as neutral; without it
 		   	// the ship drifts down when held normally.
 		   	movement.y = movement.y + 0.65f;

    		// Normalizing only above length 1 caps diagonal tilt at full speed while keeping small
    		// tilts proportional.
    		if(movement.sqrMagnitude > 1)
       		movement.Normalize() ;

    		movement *= 1f / 60f;
    		// This is a velocity, so it is scaled by a fixed 1/60 s, not the frame's time, then times 200:
    		// a full tilt gives about 3.3 at any frame rate, then multiplied by speed in the velocity below.
    		ForwardX = movement.x * 200f;
			ForwardY = movement.y * 200f;
		}
		else 
		{
			ForwardX = 0;
			ForwardY = 0;
		}
		
		/////////move position to velocity Vecor2
		velocity = new Vector2(speed.x * ForwardX, speed.y * ForwardY);

		/////clamp the player position to camera view
		transform.position = new Vector3
		(
			Mathf.Clamp(transform.position.x,-7.1f + (sprite.bounds.size.x / 2) , (7.1f - (sprite.bounds.size.x / 2))),
			Mathf.Clamp(transform.position.y,-4f + (sprite.bounds.size.y / 2), 4f - (sprite.bounds.size.y / 2)),
			transform.position.z
		);
	}

	void DeployPowerup()
	{
		// Only a held powerup is deployed, so a tap with nothing in hold changes nothing.
		if(powerupTypeInHold != Powerups.PowerupType.None)
		{
			myPowerups.SetPowerup(powerupTypeInHold, powerupTimeInHold);
			// Clears the hold both on screen and in this field so a second tap cannot redeploy the
			// same powerup.
			myPowerups.SetPowerupInHold(Powerups.PowerupType.None);
			powerupTypeInHold = Powerups.PowerupType.None;

		}
	}
	public void CheckHealth()
	{
		// Health is floored at zero before the destroy check, so regen or later hits start from a
		// known value.
		if(health <= 0)
		{
			health = 0;
			//explosion
			if(mayDestroySelf)
			{
				for(int i = 0; i < explosons.Length; i++)
				{
					GameObject exploson = explosonsHandler.GetExploson(explosons[i].explosonID);
					exploson.transform.position = transform.position + explosons[i].offset;
					exploson.SetActive(true);
				}	
				AudioSource.PlayClipAtPoint(myClip, transform.position);
				Destroy(gameObject);
			}
		}

		// Caps overhealing from regen or other sources at the health the ship started with.
		if(health > startingHealth) { health = startingHealth; }   
		
	}

	/// <summary>
	/// Stay, not Enter, so a bullet still overlapping next step deals damage again unless
	/// SelfDestruct removes it.
	/// </summary>
	void OnTriggerStay2D(Collider2D coll) {
		
		if (coll.tag == "Weapon")
		{
			Weapon Bullet = coll.transform.GetComponent<Weapon>();
			
			if(Bullet.isEnemyWeapon)
			{
				if(!inviceble)
				{
					health -= Bullet.damage;
					if(Bullet.isPoison)
					{myPowerups.SetPowerup(Powerups.PowerupType.Poison, 1.0f);	}
				}//this is an enemys bullet so it should destroy it after

				// Enemy bullets are removed even when the shield blocks the damage.
				Bullet.SelfDestruct();
			}
			
		}
	}

	void OnCollisionEnter2D (Collision2D coll) {
		if(coll.transform.tag == "Powerup")
		{
			PowerupScript powerup = coll.transform.GetComponent<PowerupScript>();

			myPowerups.SetPowerupInHold(powerup.myType);
			powerupTypeInHold = powerup.myType;
			powerupTimeInHold = powerup.myTime;
			
			Destroy(coll.gameObject);
		}else if(coll.transform.tag == "Enemy")
		{
			EnemyScript enemy = coll.transform.GetComponent<EnemyScript>();
			if(enemy.isPoison)
			{myPowerups.SetPowerup(Powerups.PowerupType.Poison, 5.0f);	}
			
			// Crashing into an enemy whose startingHealth is above 500 kills the player outright;
			// otherwise the enemy is zeroed and the player loses only 10 health.
			if(enemy.startingHealth>500)
			{
				health = 0;
			}
			else
			{
				enemy.health = 0;
				health -= 10;
			}
			
		}
	}
}
