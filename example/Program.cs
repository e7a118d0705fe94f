// The start: builds a small level in code and runs it. Argument: the version URL.
using System;
using UnityEngine;

Level l = new(args.Length > 0 ? args[0] : null);
// Both are the objects' own transforms, so later reads of s.position and s.forward give the
// soldier's place and heading at that moment.
Transform s = l.soldier.transform, p = l.player.transform;
// The soldier patrols; the player steps into its sight, then behind it to aim; last, it shoots the soldier.
l.Run(6);
p.position = s.position + s.forward * 20;
l.Run(4);
p.position = s.position - s.forward * 30;
// PlayerScript reads button 1 on each Update, so the player's state stays "aim" for these 150
// frames.
Input.mouse[1] = true;
l.Run(3);
Input.mouse[1] = false;
l.gun.TargetShip();
l.Run(2);
l.gun.startTargeting();
// Engine.Frame clears this at the end of a frame, so it counts as pressed for one frame only.
Input.anyKeyDown = true;
l.Run(2);
for (int i = 0; i < 4; i++) {
	// Four hits of 25 take away 100 health, each hit pointing from the player toward the soldier.
	l.soldier.Damage(25, s.position - p.position);
	l.Run(1);
}

public class Level {
	public PlayerScript player;
	public StandartEnemy soldier;
	public BigGun gun;
	public TrommelHUDController hud;
	public TurbineFire flame;
	public VersionScript version;
	int frames;

	public Level(string url) {
		// Clears the previous level's objects. AddComponent runs Awake at once, so
		// GameController.gc and PoolController.pc point at this level's objects before their
		// fields are filled in below.
		Engine.NewLevel();
		player = Body("Player", -20).AddComponent<PlayerScript>();
		player.gameObject.tag = "Player";
		GameController game = Add<GameController>();
		game.player = player;
		game.waypoints = new[] { Place(10, 10), Place(-10, 10), Place(0, 20) };
		PoolController pools = Add<PoolController>();
		pools.bigGunFire = Effects();
		pools.solidShotHit = Effects();
		GameObject s = Body("Soldier", 0);
		// SetTrigger("shoot") on this animator sends "Shoot" to the soldier's scripts.
		s.AddComponent<Animator>().events["shoot"] = "Shoot";
		s.AddComponent<NavMeshAgent>();
		s.AddComponent<Rigidbody>();
		soldier = s.AddComponent<StandartEnemy>();
		soldier.shootLight = s.AddComponent<Light>();
		soldier.gunAudio = s.AddComponent<AudioSource>();
		soldier.shotSound = new() { name = "rifle" };
		// One transform serves as both, and Run moves it with the body each frame.
		soldier.head = soldier.shotPos = Place(0, 0);
		gun = Add<BigGun>();
		gun.shotPos = Place(30, 0);
		gun.shotAudio = gun.gameObject.AddComponent<AudioSource>();
		gun.shotClip = new() { name = "cannon" };
		hud = Add<TrommelHUDController>();
		hud.things = new[] { new GameObject("Drum"), Place(0.3f, 0).gameObject };
		flame = Add<TurbineFire>();
		flame.transform.localScale = flame.scale;
		version = Add<VersionScript>();
		version.url = url;
		version.versionGUI = version.gameObject.AddComponent<GUIText>();
	}

	static T Add<T>() where T : Component, new() => new GameObject(typeof(T).Name).AddComponent<T>();

	static Transform Place(float x, float z) {
		Transform t = new GameObject("Place").transform;
		t.position = new(x, 0, z);
		return t;
	}

	// A body's collider: a sphere of radius 1 around its middle.
	static GameObject Body(string name, float z) {
		GameObject g = Place(0, z).gameObject;
		Collider c = g.AddComponent<Collider>();
		(g.name, c.center, c.radius) = (name, new Vector3(0, 1, 0), 1);
		return g;
	}

	static Pool Effects() {
		// Three inactive objects, which Pool.Spawn hands out in turn.
		Pool p = new() { objects = new GameObject[3] };
		for (int i = 0; i < p.objects.Length; i++) (p.objects[i] = new GameObject("Effect")).SetActive(false);
		return p;
	}

	// Runs 0.02 s frames until done holds, printing a line a second; the head, holding the gun, follows the body.
	public bool Run(float seconds, Func<bool> done = null) {
		Transform b = soldier.transform;
		// The frame count is rounded from seconds: Run(0.1f) gives 5 frames and Run(6) gives 300.
		for (int n = (int)MathF.Round(seconds * 50); n > 0; n--) {
			soldier.head.position = b.position + b.rotation * new Vector3(0, 1.6f, 0.5f);
			soldier.head.rotation = b.rotation;
			Engine.Frame(0.02f);
			// frames counts across calls, so a line comes at each whole second since the level
			// began, not since this call.
			if (++frames % 50 == 0) Console.WriteLine($"{frames / 50,2}s gun {gun.targetY,3} | soldier {soldier.state} {b.position.x:0},{b.position.z:0} hp {soldier.health}"
				+ $" | player {player.state} hp {player.health} | HUD {hud.things[0].activeSelf} | flame {flame.transform.localScale.x:0} | {(version.versionGUI.enabled ? version.versionGUI.text : "-")}");
			if (done?.Invoke() == true) return true;
		}
		return false;
	}
}
