/*
 * Runs the ship's one active powerup and shows both it and the held powerup on the HUD. Start
 * finds the tagged child objects, the guns and the two HUD images, so the other methods need it to
 * have run first. SetPowerup swaps in a new effect and restarts its timer, and Update turns the
 * effect off when that timer runs out. FixedUpdate applies regen or poison to the sibling Player's
 * health on each physics step, and SetPowerupInHold only changes the held-powerup image.
 */
using UnityEngine;
using UnityEngine.UI;
public class Powerups : MonoBehaviour {

	public enum PowerupType
	{
		None,
		BeamLaser,
		Shield,
		RapidFire,
		HeavyBullet,
		MinnowGun,
		HealthRegen,
		Poison,
		Frozon
	}

	public PowerupType currentPowerup;

	public Sprite powerupSpritesNone;
	public Sprite powerupSpritesBeamLaser;
	public Sprite powerupSpritesShield;
	public Sprite powerupSpritesRapidFire;
	public Sprite powerupSpritesHeavyBullet;
	public Sprite powerupSpritesMinnowGun;
	public Sprite powerupSpritesHealthRegen;
	public Sprite powerupSpritesPoison;
	public Sprite powerupSpritesFrozon;

	public int healthRegenRate = 2;
	public int poisonRate = 1;

	private GameObject beamLaser;
	private GameObject shield;
	private GameObject minnowGun;
	private Gun heavyGun;
	private Gun rapidFire;
	private Gun gun;
	private Player player;

	[HideInInspector]
	public float powerupTimer = 1.0f;
	[HideInInspector]
	public float powerupTime = 1.0f;

	private Image powerupDisplayImage;
	private Image powerupInHoldDisplayImage;

	// Use this for initialization
	void Start () {
		player = GetComponent<Player>();

		// Passing true also returns inactive children, so the beam laser and shield objects are
		// found while switched off; if two children share a tag, the last one found is kept.
		Transform[] allPowerupAssets = GetComponentsInChildren<Transform>(true);

		for(int i = 0; i < allPowerupAssets.Length; i++)
		{
			if(allPowerupAssets[i].tag == "BeamLaser")
			{
				beamLaser = allPowerupAssets[i].gameObject;
			}
			else if(allPowerupAssets[i].tag == "Shield")
			{
				shield = allPowerupAssets[i].gameObject;
			}
			else if(allPowerupAssets[i].tag == "Gun")
			{
				gun = allPowerupAssets[i].GetComponent<Gun>();
			}
			else if(allPowerupAssets[i].tag == "MinnowGun")
			{
				minnowGun = allPowerupAssets[i].gameObject;
			}
			else if(allPowerupAssets[i].tag == "HeavyGun")
			{
				heavyGun = allPowerupAssets[i].GetComponent<Gun>();
			}
			else if(allPowerupAssets[i].tag == "RapidFire")
			{
				rapidFire = allPowerupAssets[i].GetComponent<Gun>();
			}
		}

		// Both alternate guns start with lockGun set, the same state ThePowerupYouWant leaves them
		// in when their powerup is turned off.
		rapidFire.lockGun = true;
		heavyGun.lockGun = true;

		powerupDisplayImage = GameObject.FindGameObjectWithTag("PowerupHUD").GetComponent<Image>();
		powerupInHoldDisplayImage = GameObject.FindGameObjectWithTag("PowerupHoldHUD").GetComponent<Image>();

	}
	
	// Update is called once per frame
	void Update () {
		// The timer only counts while a powerup is active: after SetPowerup(Shield, 5.0f) it
		// starts at 0, and once it passes 5 the shield is switched off and the type returns to
		// None.
		if(currentPowerup != PowerupType.None)
		{
			powerupTimer += Time.deltaTime;
			if(powerupTimer > powerupTime)
			{
				powerupTimer = 1;
				powerupTime = 1;
				ThePowerupYouWant(currentPowerup, false);
				currentPowerup = PowerupType.None;
			}
		}
	}

	void FixedUpdate()
	{
		// The health change is per physics step, not per second: at Unity's default 50 steps a
		// second, a regen rate of 2 adds about 100 health a second. Overshoot, such as 99 + 2 =
		// 101, is clamped back by Player.CheckHealth.
		if(currentPowerup == PowerupType.HealthRegen)
		{
			if(player.health < player.startingHealth)
			{
				player.health += healthRegenRate;
			}
		}
		else if(currentPowerup == PowerupType.Poison)
		{
			player.health -= poisonRate;
		}
	}

	public void ResetPowerupDisplay()
	{
		powerupDisplayImage.sprite = powerupSpritesNone;
		powerupInHoldDisplayImage.sprite = powerupSpritesNone;
	}

	public void SetPowerup(PowerupType newPowerup, float time)
	{
		// The old powerup is undone before the new one is applied, because both may set
		// gun.lockGun. Going from BeamLaser to RapidFire clears the lock first and then sets it
		// again. In the other order, the base gun would end up unlocked.
		ThePowerupYouWant(currentPowerup, false);
		currentPowerup = newPowerup;
		ThePowerupYouWant(currentPowerup, true);
		powerupTime = time;
		powerupTimer = 0.0f;
	}

	/// <summary>
	/// HealthRegen and Poison only change the sprite here, because their effect on health comes
	/// from FixedUpdate. Any call with active false, even for None, resets the display to the empty
	/// sprite.
	/// </summary>
	public void ThePowerupYouWant(PowerupType powerupType, bool active)
	{
		if(powerupType == PowerupType.BeamLaser)
		{
			beamLaser.SetActive(active);
			gun.lockGun = active;
			if(active == true)
			{
				powerupDisplayImage.sprite = powerupSpritesBeamLaser;
			}
		}
		
		else if(powerupType == PowerupType.Shield)
		{
			player.inviceble = active;
			shield.SetActive(active);
			if(active == true)
			{
				powerupDisplayImage.sprite = powerupSpritesShield;
			}
		}
		
		else if(powerupType == PowerupType.RapidFire)
		{
			gun.lockGun = active;
			rapidFire.lockGun = !active;
			if(active == true)
			{
				powerupDisplayImage.sprite = powerupSpritesRapidFire;
			}
		}
		else if(powerupType == PowerupType.MinnowGun)
		{
			minnowGun.SetActive(active);
			gun.lockGun = active;
			if(active == true)
			{
				powerupDisplayImage.sprite = powerupSpritesMinnowGun;
			}
		}
		else if(powerupType == PowerupType.HeavyBullet)
		{

			gun.lockGun = active;
			heavyGun.lockGun = !active;
			if(active == true)
			{
				powerupDisplayImage.sprite = powerupSpritesHeavyBullet;
			}
		}
		else if(powerupType == PowerupType.HealthRegen)
		{
			if(active == true)
			{
				powerupDisplayImage.sprite = powerupSpritesHealthRegen;
			}
		}
		else if(powerupType == PowerupType.Poison)
		{
			if(active == true)
			{
				powerupDisplayImage.sprite = powerupSpritesPoison;
			}
		}
		else if(powerupType == PowerupType.Frozon)
		{
			gun.lockGun = active;
			if(active == true)
			{
				powerupDisplayImage.sprite = powerupSpritesFrozon;
			}
		}

		if(active == false)
		{
			powerupDisplayImage.sprite = powerupSpritesNone;
		}
	}

	/// <summary>
	/// Only the image changes here; the held type and its time are stored by Player.
	/// </summary>
	public void SetPowerupInHold(PowerupType powerupType)
	{
		if(powerupType == PowerupType.BeamLaser)
		{
			powerupInHoldDisplayImage.sprite = powerupSpritesBeamLaser;
		}
		
		else if(powerupType == PowerupType.Shield)
		{
			powerupInHoldDisplayImage.sprite = powerupSpritesShield;
		}
		
		else if(powerupType == PowerupType.RapidFire)
		{
			powerupInHoldDisplayImage.sprite = powerupSpritesRapidFire;
		}
		else if(powerupType == PowerupType.MinnowGun)
		{
			powerupInHoldDisplayImage.sprite = powerupSpritesMinnowGun;
		}
		else if(powerupType == PowerupType.HeavyBullet)
		{
			powerupInHoldDisplayImage.sprite = powerupSpritesHeavyBullet;
		}
		else if(powerupType == PowerupType.HealthRegen)
		{
			powerupInHoldDisplayImage.sprite = powerupSpritesHealthRegen;
		}
		else if(powerupType == PowerupType.Poison)
		{
			powerupInHoldDisplayImage.sprite = powerupSpritesPoison;
		}
		else if(powerupType == PowerupType.Frozon)
		{
			powerupInHoldDisplayImage.sprite = powerupSpritesFrozon;
		}
		else if(powerupType == PowerupType.None)
		{
			powerupInHoldDisplayImage.sprite = powerupSpritesNone;
		}
	}
}
