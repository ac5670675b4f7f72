// The start: does the engine's and the phone's part on the stand-in. It builds the scene in code, with
// blank sprites and clips that only have names, reads commands from standard input, one a line, runs
// the frames and prints a status line after each command.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Builds one Scene and answers each line of standard input with Scene.Do's reply until ReadLine
// returns null. Scene wires the ship, its guns, the HUD images and every pool into Engine's static
// world, then runs one frame so each component's Awake and Start have run before the first
// command. Commands only change Input, add objects or run frames; collisions are never computed,
// so Meet switches the other object on, runs a frame for its Start and sends the collision message
// to the ship itself. Because the world is static, building a new Scene wipes the previous one.
Scene scene = new Scene();
for(string line; (line = Console.ReadLine()) != null; ) { Console.WriteLine(scene.Do(line)); }

public class Scene {

	/// <summary>
	/// Do returns exactly this string for an unknown or unparsable command, which is how the tests
	/// tell a failed command from a status line.
	/// </summary>
	public const string Commands = "commands: tilt X Y | tap | frames N | pickup TYPE SECONDS | hit DAMAGE [poison] | crash HEALTH [poison]";
	public GameObject ship, beamLaser, shield, minnowGun;
	public Player player;
	public Powerups powerups;
	public Gun gun, rapidFire, heavyGun;
	public Image hud, hold;
	public BulletPool marks, enemyBullets;
	public BulletPool[] gunBullets, explosions;

	public Scene () {
		// Clear also zeroes the tilt and resets frameTime to 1/60, so the resting tilt must be set
		// after it, and a caller wanting another frame time must set it after building the Scene.
		Engine.Clear();
		//the phone held at rest, at the angle that Player's 0.65 offset reads as level
		Input.acceleration = new Vector3(0, -0.65f, 0);

		ship = Child(null, "Player");
		player = ship.AddComponent<Player>();
		powerups = ship.AddComponent<Powerups>();
		ship.AddComponent<Rigidbody2D>();
		ship.AddComponent<SpriteRenderer>().bounds.size = new Vector3(1, 0.6f, 0);
		player.myClip = new AudioClip { name = "death" };
		player.explosons = new[] {
			new ExplosonInfo { explosonID = 6, offset = new Vector3(0.5f, 0, 0) },
			new ExplosonInfo { explosonID = 7, offset = new Vector3(-0.5f, 0.3f, 0) } };
		// Each PowerupType name needs a public Powerups field named powerupSprites plus that name;
		// otherwise GetField returns null and SetValue throws. Naming each sprite after its type
		// is what lets Status print the powerup a HUD image shows.
		foreach(string type in Enum.GetNames<Powerups.PowerupType>())
		{
			typeof(Powerups).GetField("powerupSprites" + type).SetValue(powerups, new Sprite { name = type });
		}
		hud = Child(null, "PowerupHUD").AddComponent<Image>();
		hold = Child(null, "PowerupHoldHUD").AddComponent<Image>();
		// Status reads both sprites' names, so neither may be null.
		hud.sprite = hold.sprite = powerups.powerupSpritesNone;

		//the pools: marks have id 1, Weapon's markPoolID
		marks = Pool(1, null);
		// Ids 2, 3 and 4, indexed below in the order gun, rapidFire, heavyGun.
		gunBullets = new[] { Bullets(2, false), Bullets(3, false), Bullets(4, false) };
		enemyBullets = Bullets(5, true);
		// The explosion pools go under this handler so that its GetExploson finds them by id among
		// its children.
		Transform explosonsHandler = Child(null, "ExplosonsHandler").AddComponent<ExplosonsHandler>().transform;
		explosions = new[] { Pool(6, explosonsHandler), Pool(7, explosonsHandler) };

		gun = Mount("Gun", gunBullets[0]);
		rapidFire = Mount("RapidFire", gunBullets[1]);
		rapidFire.fireRate = 0.1f;
		heavyGun = Mount("HeavyGun", gunBullets[2]);
		beamLaser = Child(ship.transform, "BeamLaser", false);
		shield = Child(ship.transform, "Shield", false);
		minnowGun = Child(ship.transform, "MinnowGun", false);
		//the scene is loaded: its first frame runs
		Frame();
	}

	public string Do (string line) {
		// Extra spaces are dropped, so an empty line gives the command "" and gets the command
		// list; the poison flag is read from the third word whatever the command, but only hit and
		// crash use it.
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string command = word.Length > 0 ? word[0] : "";
		bool poison = word.Length > 2 && word[2] == "poison";
		try
		{
			if(command == "tilt") { Input.acceleration = new Vector3(Number(word[1]), Number(word[2]), 0); }
			else if(command == "tap") { Input.touches = new[] { new Touch { phase = TouchPhase.Ended } }; }
			else if(command == "frames") { for(int n = int.Parse(word[1]); n > 0; n--) { Frame(); } }
			else if(command == "pickup")
			{
				Powerups.PowerupType type = Enum.Parse<Powerups.PowerupType>(word[1]);
				float time = Number(word[2]);
				PowerupScript pickup = Child(null, "Powerup").AddComponent<PowerupScript>();
				pickup.myType = type;
				pickup.myTime = time;
				Meet(pickup.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = pickup.gameObject });
			}
			else if(command == "hit")
			{
				int damage = int.Parse(word[1]);
				// GetNext hands out the pool's children in turn: from next 0 in a pool of 30 it
				// gives the first child, then the second, and after the thirtieth the first again.
				Weapon bullet = enemyBullets.GetNext().GetComponent<Weapon>();
				bullet.damage = damage;
				bullet.isPoison = poison;
				bullet.transform.position = ship.transform.position;
				Meet(bullet.gameObject, "OnTriggerStay2D", bullet.GetComponent<Collider2D>());
			}
			else if(command == "crash")
			{
				int health = int.Parse(word[1]);
				EnemyScript enemy = Child(null, "Enemy").AddComponent<EnemyScript>();
				enemy.health = health;
				enemy.isPoison = poison;
				Meet(enemy.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = enemy.gameObject });
			}
			else { return Commands; }
		}
		catch(Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			return Commands;
		}
		return Status();
	}

	public string Status () {
		Vector3 at = ship.transform.position;
		string guns = string.Join(",", new[] { gun, rapidFire, heavyGun }.Where(g => !g.lockGun).Select(g => g.tag));
		// Every clip played since the Scene was built, not only this command's.
		string sounds = string.Join(",", AudioSource.played.Select(clip => clip.name));
		// Invariant formatting keeps the decimal point a dot; " gone" is added once no active
		// object in the world carries the Player tag.
		return FormattableString.Invariant($"ship ({at.x:0.00}, {at.y:0.00}) health {player.health} powerup {powerups.currentPowerup} hud {hud.sprite.name} hold {hold.sprite.name} guns [{guns}] bullets {gunBullets.Sum(Showing)} marks {Showing(marks)} explosions {explosions.Sum(Showing)} sounds [{sounds}]")
			+ (GameObject.FindGameObjectWithTag("Player") == null ? " gone" : "");
	}

	//one frame; a tap's touch ends in it
	void Frame () {
		Engine.Run();
		Input.touches = new Touch[0];
	}

	//it comes into the scene, so its Start runs in a frame, then it touches the ship
	void Meet (GameObject other, string message, object what) {
		other.SetActive(true);
		Frame();
		ship.SendMessage(message, what);
	}

	static float Number (string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	/// <summary>
	/// Inactive objects and everything below them are skipped, and the pool's own Transform comes
	/// first, hence minus one: two fired bullets give three Transforms and a count of 2.
	/// </summary>
	static int Showing (BulletPool pool) { return pool.GetComponentsInChildren<Transform>(false).Length - 1; }

	GameObject Child (Transform parent, string tag, bool active = true) {
		GameObject child = new GameObject(tag) { tag = tag };
		child.transform.parent = parent;
		child.SetActive(active);
		return child;
	}

	Gun Mount (string tag, BulletPool bullets) {
		Gun mounted = Child(ship.transform, tag).AddComponent<Gun>();
		mounted.bulletPool = bullets;
		return mounted;
	}

	//thirty switched-off objects under a BulletPool
	BulletPool Pool (int id, Transform parent) {
		BulletPool pool = Child(parent, "BulletPool").AddComponent<BulletPool>();
		pool.id = id;
		for(int i = 0; i < 30; i++) { Child(pool.transform, "Untagged", false); }
		return pool;
	}

	//a pool of recycled bullets: the guns' fly, the enemy's hit with a sound and leave a mark
	BulletPool Bullets (int id, bool enemy) {
		BulletPool pool = Pool(id, null);
		// Skip(1) drops the pool's own Transform, which GetComponentsInChildren lists first.
		foreach(Transform item in pool.GetComponentsInChildren<Transform>(true).Skip(1))
		{
			item.gameObject.tag = "Weapon";
			item.gameObject.AddComponent<Rigidbody2D>();
			item.gameObject.AddComponent<Collider2D>();
			Weapon bullet = item.gameObject.AddComponent<Weapon>();
			bullet.recycle = bullet.destroyOnHit = true;
			bullet.allowMovement = !enemy;
			bullet.isEnemyWeapon = bullet.makeSound = bullet.leaveMark = enemy;
			bullet.mySound = new AudioClip { name = "hit" };
		}
		return pool;
	}
}
