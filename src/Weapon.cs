using UnityEngine;

public class Weapon : MonoBehaviour {

	public int damage = 100;
	public bool isEnemyWeapon;
	public bool isPoison;
	public bool destroyOnHit;
	public bool recycle;
	public bool timedDestroy;
	public float timeToDestroy = 2.0f;	
	public bool leaveMark;
	public int markPoolID = 1;
	[HideInInspector]
	public BulletPool markPool;
	public bool makeSound;
	public AudioClip mySound;

	public bool allowMovement;
	public float speed = 15;
	public bool moveLeft;
	private Rigidbody2D rigidbody2d;
	float timer;

	/// <summary>
	/// The mark pool is matched by id among every object tagged BulletPool; with several matches
	/// the last one found wins.
	/// </summary>
	void Start () {
		if(leaveMark)
		{
			GameObject[] getMarkPools = GameObject.FindGameObjectsWithTag("BulletPool");
			foreach(GameObject pool in getMarkPools)
			{
				BulletPool poolScript = pool.GetComponent<BulletPool>();
				if(poolScript.id == markPoolID)
				{
					markPool = poolScript;
				}
			}
		}
		
		if(allowMovement)
		{
			rigidbody2d = GetComponent<Rigidbody2D>();
		}
		timer = 0;
	}

	/// <summary>
	/// Every weapon expires after timeToDestroy seconds, counted from Start or from its last
	/// recycle.
	/// </summary>
	void Update () {

		timer += Time.deltaTime;
		if(timer > timeToDestroy)
		{
			timer = 0;
			// Passing true means a timed expiry plays no hit sound.
			SelfDestruct(true);
		}
	}

	void FixedUpdate()
	{
		if(allowMovement)
		{
			if(!moveLeft)
			{
				// Velocity is reapplied every physics step along the object's own right axis, so
				// rotating the weapon steers it.
				rigidbody2d.velocity = (transform.right).normalized * speed;	
			}
			else
			{
				rigidbody2d.velocity = (transform.right).normalized * -speed;	
			}
			
		}
	}

	/// <summary>
	/// Sound and removal only happen when destroyOnHit is set, but a mark is left on every call
	/// when leaveMark is set, including timed expiry.
	/// </summary>
	public void SelfDestruct(bool timerDestroy = false)
	{

		if(destroyOnHit)
		{
	if(makeSound && !timerDestroy)
			{
				//this method will instantiate the clip on your main camera, so if you have background music then be aware 
				//that these clips will affect your main camera(ex. if you turn your bg music off it will turn these sound fx off
				//also), but since we only create sounds when we have collisions then these sound should come from the sourounding area
				//rather then giving you your spacial noises the FX, so if all the spacial noises are comming 
				//from the main camera you will have to use another method. On the final note if you stop the mainu etho and start 
				//a scene all these spacial noises may be cut off due to the main camera destoying its self and then creating a new one
				//so you may want to put the main camera as havening no parent. For the reason that you still want the main camera to be one the 
				//bottom of the hierarchy and moveable around the scene see my Schmup frame work, but if you can solve this then the best method
				//would be to instaniate a sound fx prefab at the location and set it a round until it does happend to be destroyed
				//you could also add a script to these prefabs to control more info about the prefabs
				AudioSource.PlayClipAtPoint(mySound, transform.position);
			}
			// Recycled weapons are disabled with a reset timer so a pool can reuse them; others
			// are destroyed.
			if(recycle)
			{
				timer = 0;
				gameObject.SetActive(false);
			}
			else
			{
				Destroy(gameObject);	
			}
			
		}

		if(leaveMark)
		{
			GameObject Mark = markPool.GetNext();
			Mark.transform.position = transform.position;
			Mark.SetActive(true);
		}

		
	}
}
