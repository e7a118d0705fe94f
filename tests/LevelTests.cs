/*
 * Checks the level's behaviour by building it, driving frames with Level.Run and asserting on the
 * state of the soldier, player, gun, HUD, flame and version label. xUnit makes a new instance for
 * each test, so each test gets a new Level. Time.time and Input are static, so they carry over
 * from test to test. Most checks pass a done condition to Run and assert whether it was met in
 * time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests {
	Level l = new(null);

	bool At(Vector3 p) => Vector3.Distance(l.soldier.transform.position, p) < 0.01f;

	// The player, behind the soldier, is unseen.
	[Fact]
	public void SoldierPatrols() {
		Assert.False(l.Run(3, () => !At(default)));
		// The point is about 7.07 units away, so at speed 3.5 it takes about 2.02 s, roughly 101
		// frames.
		l.soldier.Seen(new(5, 0, 5));
		Assert.True(l.Run(3, () => At(new(5, 0, 5))));
		Assert.True(l.Run(300, () => GameController.gc.waypoints.Any(w => At(w.position))));
	}

	[Fact]
	public void SoldierSeesAndShootsPlayer() {
		PlayerScript p = l.player;
		l.Run(1);
		p.transform.position = new(0, 0, 20);
		Assert.True(l.Run(5, () => l.soldier.state == "aim"));
		Assert.InRange(l.soldier.transform.position.z, 4.5f, 5.5f);
		Assert.True(l.Run(3, () => p.health == 80));
		// The player's collider is a sphere of radius 1 around p + (0, 1, 0), so a ray stops on
		// its surface 1 unit from that centre.
		Assert.Equal(1, Vector3.Distance(PoolController.pc.solidShotHit.objects[0].transform.position, p.transform.position + new Vector3(0, 1, 0)), 3);
		Assert.True(l.Run(10, () => p.state == "dead"));
		Assert.True(l.Run(5, () => At(p.transform.position)));
	}

	[Theory]
	[InlineData(0, -1, -1)]
	[InlineData(1, 0, 1)]
	public void SoldierIsHurtAndDies(float x, float z, float side) {
		StandartEnemy s = l.soldier;
		Animator a = s.GetComponent<Animator>();
		Vector3 shot = new(x, 0, z);
		s.Damage(30, shot);
		Assert.Equal(true, a.parameters["damage"]);
		s.Damage(70, shot);
		Assert.Equal(side, a.parameters["deathDir"]);
		Assert.True(s.dead && s.rigidbody.isKinematic && !s.enabled && !s.GetComponent<NavMeshAgent>().enabled && !s.collider.enabled);
	}

	[Fact]
	public void BigGunTargetsAndFires() {
		StringWriter o = new();
		Console.SetOut(o);
		BigGun g = l.gun;
		float y = 0, at = Time.time, n = 0;
		l.Run(200, () => {
			if (g.targetY != y) {
				Assert.True(Time.time - at >= 1 && g.targetY % 1 == 0 && g.targetY is >= 0 and < 360);
				(y, at, n) = (g.targetY, Time.time, n + 1);
			}
			return false;
		});
		Assert.True(n >= 60);
		// Splitting the output on "cannon" gives one more piece than there are shots.
		Assert.InRange(o.ToString().Split("cannon").Length - 1, n / 10, n / 2);
		Assert.Contains(PoolController.pc.bigGunFire.objects, e => e.activeSelf && e.transform.position == g.shotPos.position);
		g.TargetShip();
		l.Run(10);
		Vector3 up = new(0, 1, 0);
		// The test compares where each rotation sends the up vector rather than comparing the
		// quaternions, because q and -q give the same rotation.
		Assert.Equal(0, Vector3.Distance(Quaternion.Euler(270, 200, 0) * up, g.transform.rotation * up), 3);
		g.startTargeting();
		Assert.True(l.Run(10, () => g.targetY != 200));
	}

	[Fact]
	public void HudShowsWhileAiming() {
		GameObject[] t = l.hud.things;
		Input.mouse[1] = true;
		l.Run(5);
		Assert.True(t.All(g => g.activeSelf));
		Assert.Equal(-0.05f, t[1].transform.localPosition.x, 3);
		Input.mouse[1] = false;
		l.Run(0.02f);
		Assert.DoesNotContain(t, g => g.activeSelf);
	}

	[Fact]
	public void FlameFlickers() {
		l.Run(1);
		Assert.False(l.Run(2, () => l.flame.scale is not { x: >= 50 and <= 125, y: 25, z: 25 }));
		Assert.InRange(l.flame.transform.localScale.x, 40, 135);
	}

	[Theory]
	[InlineData("0.06", "An Updated version")]
	[InlineData("0.05", "V 0.05")]
	[InlineData(null, "V 0.05")]
	public void VersionLabel(string online, string label) {
		string file = Path.GetTempFileName();
		// With no file, the fetch fails, which should leave the local label.
		if (online == null) File.Delete(file); else File.WriteAllText(file, online);
		l = new("file://" + file);
		l.Run(0.1f);
		Assert.StartsWith(label, l.version.versionGUI.text);
		Input.anyKeyDown = true;
		l.Run(0.02f);
		Assert.False(l.version.versionGUI.enabled || l.version.enabled);
	}
}
