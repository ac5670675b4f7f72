using UnityEngine;

public class EnemyScript : MonoBehaviour {

	public int health = 100;
	public bool isPoison;
	[HideInInspector]
	public int startingHealth;

	void Start () {
		startingHealth = health;
	}

	// An enemy whose health reaches 0 is destroyed; a crash into the ship zeroes it.
	void Update () {
		if(health <= 0)
		{
			Destroy(gameObject);
		}
	}
}
