using UnityEngine;

public class Gun : MonoBehaviour {

	public bool lockGun;
	public BulletPool bulletPool;
	public float fireRate = 0.2f;
	float timer;

	// A locked gun fires nothing: that is what the powerups switch.
	void Update () {
		if(!lockGun)
		{
			timer += Time.deltaTime;
			if(timer >= fireRate)
			{
				timer = 0;
				GameObject bullet = bulletPool.GetNext();
				bullet.transform.position = transform.position;
				bullet.transform.right = transform.right;
				bullet.SetActive(true);
			}
		}
	}
}
