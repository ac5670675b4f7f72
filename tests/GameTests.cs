// Each job of the game, driven through the start program's own scene on the stand-in.
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's world is static, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new GameTests for each test, so the field below gives every test a freshly
/// cleared world.
/// </summary>
public class GameTests {

	Scene scene = new Scene();

	/// <summary>
	/// Every item, on or off, in the order GetNext hands them out, so [0] is the first one used.
	/// </summary>
	static GameObject[] Items (BulletPool pool) {
		return pool.GetComponentsInChildren<Transform>(true).Skip(1).Select(t => t.gameObject).ToArray();
	}

	void Run (params string[] commands) {
		foreach(string command in commands) { Assert.NotEqual(Scene.Commands, scene.Do(command)); }
	}

	/// <summary>
	/// The pickup is held on contact; the tap deploys it in the one frame that follows.
	/// </summary>
	void Deploy (string type, int seconds = 5) {
		Run("pickup " + type + " " + seconds, "tap", "frames 1");
	}

	static void AssertAt (float x, float y, Vector3 position) {
		Assert.Equal(x, position.x, 3);
		Assert.Equal(y, position.y, 3);
	}

	[Fact]
	public void TiltSteersTheShipAndKeepsItOnScreen () {
		//a small tilt is not normalized: x 0.3 * 200 * 5 / 60 in the one frame that moves
		Run("tilt 0.3 -0.65", "frames 2");
		// Each frame moves a body by velocity times deltaTime, so 0.0833 is a speed of 5 over one
		// frame of 1/60 s, and y stays 0 at the resting -0.65.
		AssertAt(0.0833f, 0, scene.ship.transform.position);
		//the same speed on a slower device: twice the way in a frame of 1/30 s
		scene = new Scene();
		// Set after the Scene, whose Clear puts frameTime back to 1/60.
		Engine.frameTime = 1f / 30;
		Run("tilt 0.3 -0.65", "frames 2");
		AssertAt(0.1667f, 0, scene.ship.transform.position);
		//a full tilt is: (1, 0.65) normalized
		scene = new Scene();
		Run("tilt 1 0", "frames 2");
		AssertAt(0.2329f, 0.3028f, scene.ship.transform.position);
		Run("frames 100");
		// The ship ends pinned at 7.1 by 4 less 0.5 and 0.3, half of the 1 by 0.6 bounds the scene
		// gives its sprite.
		AssertAt(7.1f - 0.5f, 4 - 0.3f, scene.ship.transform.position);
	}

	[Fact]
	public void AnEnemyBulletTakesItsDamageAndIsSwitchedOff () {
		Run("hit 10");
		Assert.Equal(90, scene.player.health);
		// The hit used the pool's first item, which is now switched off.
		Assert.False(Items(scene.enemyBullets)[0].activeSelf);
		Run("hit 5 poison");
		Assert.Equal(Powerups.PowerupType.Poison, scene.powerups.currentPowerup);
		Assert.Equal(1, scene.powerups.powerupTime);
	}

	[Fact]
	public void TheShieldBlocksDamageButTheBulletGoes_OwnBulletsDoNothing () {
		// With the constructor's frame, these take the default gun past its 0.2 s, so its first
		// bullet has been fired and is on when checked below.
		Run("frames 12");
		Deploy("Shield");
		Run("hit 50");
		Assert.Equal(100, scene.player.health);
		Assert.False(Items(scene.enemyBullets)[0].activeSelf);

		GameObject own = Items(scene.gunBullets[0])[0];
		Assert.True(own.activeSelf);
		// Sent straight to the ship with no frame, as if the ship's own bullet touched it.
		scene.ship.SendMessage("OnTriggerStay2D", own.GetComponent<Collider2D>());
		Assert.True(own.activeSelf);
		Assert.Equal(100, scene.player.health);
	}

	[Fact]
	public void APickupIsHeldAndATapDeploysIt () {
		Run("pickup Shield 3", "frames 1");
		Assert.Equal("Shield", scene.hold.sprite.name);
		Assert.Equal(Powerups.PowerupType.None, scene.powerups.currentPowerup);
		Assert.Null(GameObject.FindGameObjectWithTag("Powerup"));
		Run("tap", "frames 1");
		Assert.Equal(Powerups.PowerupType.Shield, scene.powerups.currentPowerup);
		Assert.Equal(3, scene.powerups.powerupTime);
		Assert.Equal("None", scene.hold.sprite.name);
	}

	[Fact]
	public void ATapWithNothingHeldChangesNothing () {
		Run("tap", "frames 1");
		Assert.Equal(Powerups.PowerupType.None, scene.powerups.currentPowerup);
		Deploy("RapidFire", 1);
		// 70 frames outlast the 1 s RapidFire, so the tap finds nothing held.
		Run("frames 70", "tap", "frames 1");
		Assert.Equal(Powerups.PowerupType.None, scene.powerups.currentPowerup);
	}

	[Fact]
	public void PowerupEffectsShowAndSwitchTheGuns () {
		Deploy("BeamLaser");
		Assert.True(scene.beamLaser.activeSelf);
		// Each deploy replaces the powerup before it: effect objects, invincibility and gun locks
		// all change together.
		Assert.True(scene.gun.lockGun);
		Assert.Equal("BeamLaser", scene.hud.sprite.name);
		Deploy("Shield");
		Assert.False(scene.beamLaser.activeSelf);
		Assert.False(scene.gun.lockGun);
		Assert.True(scene.shield.activeSelf);
		Assert.True(scene.player.inviceble);
		Deploy("MinnowGun");
		Assert.False(scene.player.inviceble);
		Assert.True(scene.minnowGun.activeSelf);
		Assert.True(scene.gun.lockGun);
		Deploy("Frozon");
		Assert.False(scene.minnowGun.activeSelf);
		Assert.True(scene.gun.lockGun);
		Assert.Equal("Frozon", scene.hud.sprite.name);
	}

	[Fact]
	public void SwitchingGunsSwitchesTheOldOneOffFirst () {
		Deploy("RapidFire");
		Assert.Equal((true, false, true), (scene.gun.lockGun, scene.rapidFire.lockGun, scene.heavyGun.lockGun));
		Deploy("HeavyBullet");
		Assert.Equal((true, true, false), (scene.gun.lockGun, scene.rapidFire.lockGun, scene.heavyGun.lockGun));
	}

	[Fact]
	public void AnUnlockedGunFiresFromItsPoolAndALockedOneNothing () {
		Run("frames 30");
		GameObject[] fired = Items(scene.gunBullets[0]).Where(b => b.activeSelf).ToArray();
		// With the constructor's frame that is 31 frames, about 0.52 s, room for two shots 0.2 s
		// apart.
		Assert.Equal(2, fired.Length);
		Assert.DoesNotContain(Items(scene.gunBullets[1]), b => b.activeSelf);
	}

	[Fact]
	public void APowerupRunsOutAndTheNormalGunComesBack () {
		Deploy("HeavyBullet", 1);
		// The Shield is only held, not deployed, so once 60 frames pass the 1 s HeavyBullet
		// nothing is deployed.
		Run("pickup Shield 2", "frames 60");
		Assert.Equal(Powerups.PowerupType.None, scene.powerups.currentPowerup);
		Assert.Equal("None", scene.hud.sprite.name);
		Assert.Equal((false, true), (scene.gun.lockGun, scene.heavyGun.lockGun));
		scene.powerups.ResetPowerupDisplay();
		Assert.Equal("None", scene.hold.sprite.name);
	}

	[Fact]
	public void RegenStopsAtTheStartAndPoisonTakesEachStep () {
		scene.player.health = 81;
		//a deployed powerup acts from the next physics step
		Deploy("HealthRegen");
		Run("frames 1");
		// Two points a step from 81; twenty more steps would pass 100, but the test expects it to
		// stop there.
		Assert.Equal(83, scene.player.health);
		Run("frames 20");
		Assert.Equal(100, scene.player.health);
		Deploy("Poison");
		Run("frames 3");
		Assert.Equal(97, scene.player.health);
	}

	[Fact]
	public void ACrashZeroesASmallEnemyAndABigOneKills () {
		Run("crash 50 poison");
		// The crash costs 10 health and its poison lasts 5 s; the zeroed enemy is destroyed in its
		// next Update and leaves the world at the end of that frame.
		Assert.Equal(90, scene.player.health);
		Assert.Equal(5, scene.powerups.powerupTime);
		Assert.Equal(Powerups.PowerupType.Poison, scene.powerups.currentPowerup);
		Run("frames 1");
		Assert.Null(GameObject.FindGameObjectWithTag("Enemy"));
		Run("crash 1000");
		Assert.Equal(0, scene.player.health);
	}

	[Fact]
	public void AtZeroTheShipExplodesAndGoes () {
		// Moving first takes the ship off the origin, so the explosion offsets cannot pass by
		// chance.
		Run("tilt 1 0", "frames 2", "hit 150");
		// By the end of that frame the ship has left the world, so the status ends with gone.
		Assert.EndsWith("gone", scene.Do("frames 1"));
		Vector3 at = scene.ship.transform.position;
		Assert.Equal(0, scene.player.health);
		Assert.Equal("death", AudioSource.played.Last().name);
		AssertAt(at.x + 0.5f, at.y, Items(scene.explosions[0])[0].transform.position);
		AssertAt(at.x - 0.5f, at.y + 0.3f, Items(scene.explosions[1])[0].transform.position);
		Assert.True(Items(scene.explosions[1])[0].activeSelf);
	}

	[Fact]
	public void BulletsFlyAndExpireWithNoSound () {
		Run("frames 20");
		GameObject bullet = Items(scene.gunBullets[0])[0];
		float x = bullet.transform.position.x;
		Run("frames 1");
		// A step of 15/60 per frame is a speed of 15; with moveLeft the next frame takes it back
		// by the same step.
		Assert.Equal(x + 15f / 60, bullet.transform.position.x, 3);
		bullet.GetComponent<Weapon>().moveLeft = true;
		Run("frames 1");
		Assert.Equal(x, bullet.transform.position.x, 3);

		GameObject enemyBullet = Items(scene.enemyBullets)[0];
		enemyBullet.SetActive(true);
		// 121 frames is just over 2 s at 1/60 s; running out is not a hit, so no clip is played.
		Run("frames 121");
		Assert.False(enemyBullet.activeSelf);
		Assert.Empty(AudioSource.played);
	}

	[Fact]
	public void AHitSoundsRecyclesOrDestroysAndLeavesAMark () {
		Run("tilt 1 0", "frames 2", "hit 10");
		Assert.Equal("hit", Assert.Single(AudioSource.played).name);
		GameObject mark = Items(scene.marks)[0];
		Assert.True(mark.activeSelf);
		Vector3 at = Items(scene.enemyBullets)[0].transform.position;
		// A nonzero x shows the bullet moved with the ship, so the mark's position is not matched
		// at the origin by chance.
		Assert.NotEqual(0, at.x);
		AssertAt(at.x, at.y, mark.transform.position);
		// The first bullet was recycled, so the pool still holds all 30.
		Assert.Equal(30, Items(scene.enemyBullets).Length);

		// GetNext hands out item 1 next; with recycle off it is destroyed, and Items stops finding
		// it once the frame ends.
		Items(scene.enemyBullets)[1].GetComponent<Weapon>().recycle = false;
		Run("hit 10", "frames 1");
		Assert.Equal(29, Items(scene.enemyBullets).Length);
	}
}
