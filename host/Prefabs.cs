// The obstacle prefabs of LevelReader._ObstaclePrefabs, in the order the level files' "type" values use.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Set at the start of ObstaclePrefabs and read by Obstacle and Protected. Obstacles made
	/// before that call would be handed whatever value the field held then.
	/// </summary>
	static GameObject creationEffect;

	/// <summary>
	/// The returned index is the type value. For example, 0 is the plain Obstacle, 3 the protected
	/// one, 4 the passable one, 5 to 7 the traps in trapNames order, and 14 ChainStarter, for
	/// fifteen entries in all.
	/// </summary>
	public static GameObject[] ObstaclePrefabs()
	{
		creationEffect = EffectPrefab("CreationEffect", 0.3f);
		GameObject mother = Obstacle("ObstacleMother", new Color(0.9f, 0.5f, 0.9f));
		ObstacleMother m = mother.AddComponent<ObstacleMother>();
		// The child is made without a creation effect and at half scale. The mother holds 2 of
		// them, with motherType.DEATH.
		m._ObstacleChild = Scaled(Obstacle("ObstacleChild", new Color(0.9f, 0.6f, 0.9f), creation: false), 0.5f);
		m._ChildNumber = 2;
		m._InstantiateEvent = motherType.DEATH;

		GameObject coward = Obstacle("ObstacleCoward", new Color(0.6f, 0.8f, 1f));
		ObstacleCoward c = coward.AddComponent<ObstacleCoward>();
		c._CoweringEyes = new Sprite("CoweringEyes");
		c._Range = 2;

		GameObject passable = Obstacle("PassableObstacle", new Color(0.5f, 1f, 0.8f));
		// The outer collider grows to 0.6 and becomes a trigger. The Hard child's 0.45 collider
		// starts disabled and is handed to PassableObstacle along with a 0.3 s grow time.
		passable.GetComponent<CircleCollider2D>().radius = 0.6f;
		passable.GetComponent<CircleCollider2D>().isTrigger = true;
		GameObject hard = Obj("Hard", passable);
		hard.tag = "Obstacle";
		hard.layer = 9;
		CircleCollider2D hardCollider = hard.AddComponent<CircleCollider2D>();
		hardCollider.radius = 0.45f;
		hardCollider.enabled = false;
		PassableObstacle pass = passable.AddComponent<PassableObstacle>();
		pass._HardCollider = hardCollider;
		pass._GrowTime = 0.3f;

		GameObject[] traps = new GameObject[3];
		string[] trapNames = { "TrapperSimple", "TrapperRotateUntilTrap", "TrapperRotateAfterTrap" };
		for (int i = 0; i < 3; i++)
		{
			traps[i] = Obstacle(trapNames[i], new Color(1f, 0.8f, 0.2f), breakable: false);
			traps[i].tag = "Trap";
			traps[i].GetComponent<CircleCollider2D>().isTrigger = true;
			// (trapType)i follows trapNames, so the names and the enum values must stay in the
			// same order. Traps are unbreakable, tagged Trap, and use trigger colliders.
			traps[i].AddComponent<TrapperBehaviour>()._Type = (trapType)i;
		}

		GameObject rotating = Obstacle("RotatingObstacle", new Color(1f, 0.6f, 0.3f));
		RotateOnHit r = rotating.AddComponent<RotateOnHit>();
		// Find looks up the child that Obstacle asks SpriteChild to make under the name Sprite.
		r._RotationTarget = rotating.transform.Find("Sprite");
		r._ReturnTime = 1;

		GameObject animated = Obstacle("AnimatedObstacle", new Color(0.8f, 1f, 0.4f));
		PlayAnimationOnHit a = animated.AddComponent<PlayAnimationOnHit>();
		a._MyAnimator = animated.AddComponent<Animator>();
		a._AnimName = "Hit";

		GameObject watcher = Obstacle("WatcherObstacle", new Color(0.7f, 0.7f, 1f));
		watcher.AddComponent<RotateTowards>();

		GameObject damaging = Obstacle("DamagingObstacle", new Color(0.3f, 0.3f, 0.3f), breakable: false);
		// These tags overwrite the Obstacle tag set by Obstacle, so the unbreakable one ends up
		// Untagged.
		damaging.tag = "Damaging";
		GameObject unbreakable = Obstacle("UnbreakableObstacle", new Color(0.6f, 0.6f, 0.6f), breakable: false);
		unbreakable.tag = "Untagged";

		return new GameObject[] {
			Obstacle("Obstacle", new Color(0.3f, 0.7f, 1f)), mother, coward, Protected(), passable,
			traps[0], traps[1], traps[2], rotating, animated, watcher, damaging, unbreakable,
			Obstacle("HellBovine", new Color(0.9f, 0.2f, 0.1f)), Obstacle("ChainStarter", new Color(1f, 1f, 0.5f)) };
	}

	// tag Obstacle, layer GoThroughObstacle, Sprite and Eyes children, a circle collider on a kinematic body;
	// breakable ones get ObstacleBehaviour (1 hit point) and ScoreBehaviour.
	static GameObject Obstacle(string name, Color color, bool breakable = true, bool creation = true)
	{
		// By default an obstacle is breakable and gets the shared creation effect. Passing false
		// for either drops that part.
		GameObject p = Engine.NewPrefab(name);
		p.tag = "Obstacle";
		p.layer = 9;
		SpriteRenderer sprite = SpriteChild(p, "Sprite", color);
		SpriteRenderer eyes = SpriteChild(p, "Eyes", Color.white);
		if (breakable) Breakable(p, sprite, eyes);
		p.AddComponent<ShakeOnDeath>();
		if (creation) p.AddComponent<CreationEffect>()._CreationEffectPrefab = creationEffect;
		p.AddComponent<CircleCollider2D>().radius = 0.5f;
		p.AddComponent<Rigidbody2D>().isKinematic = true;
		return p;
	}

	/// <summary>
	/// Returns the behaviour so Protected can keep the core's copy.
	/// </summary>
	static ObstacleBehaviour Breakable(GameObject go, SpriteRenderer sprite, SpriteRenderer eyes)
	{
		ObstacleBehaviour o = go.AddComponent<ObstacleBehaviour>();
		o._HitPoints = 1;
		o._MySpriteRenderer = sprite;
		o._MyEyesRenderer = eyes;
		o._BlinkEyes = new Sprite("BlinkEyes");
		o._PanicEyes = new Sprite("PanicEyes");
		go.AddComponent<ScoreBehaviour>()._MySpriteRenderer = sprite;
		return o;
	}

	// A core shielded by two guards; the core can be hit once both guards are gone.
	static GameObject Protected()
	{
		GameObject p = Engine.NewPrefab("ProtectedObstacle");
		p.layer = 9;
		p.AddComponent<Rigidbody2D>().isKinematic = true;
		ProtectedObstacle protect = p.AddComponent<ProtectedObstacle>();
		p.AddComponent<CreationEffect>()._CreationEffectPrefab = creationEffect;
		string[] names = { "Guard0", "Guard1", "Core" };
		for (int i = 0; i < 3; i++)
		{
			// Guard0 sits at y 0.9, Guard1 at -0.9 and the core at 0.
			GameObject part = Obj(names[i], p, 0, i == 2 ? 0 : (i == 0 ? 0.9f : -0.9f));
			part.tag = "Obstacle";
			// The core goes on layer 0, while both guards keep layer 9.
			part.layer = i == 2 ? 0 : 9;
			ObstacleBehaviour o = Breakable(part, SpriteChild(part, "Sprite", new Color(0.4f, 0.5f, 1f)), SpriteChild(part, "Eyes", Color.white));
			part.AddComponent<CircleCollider2D>().radius = 0.4f;
			part.AddComponent<Rigidbody2D>().isKinematic = true;
			if (i == 2) protect._Core = o;
		}
		SpriteRenderer shield = SpriteChild(p, "Shield", new Color(0.5f, 0.7f, 1f, 0.5f));
		// A scale of 2.6 spans -1.3 to 1.3, the reach of the guards' 0.4 colliders placed 0.9 from
		// the centre.
		shield.transform.localScale = new Vector3(2.6f, 2.6f, 1);
		protect._SpritesToAnimate = new SpriteRenderer[] { shield };
		protect._UnprotectedEyesSprite = new Sprite("UnprotectedEyes");
		return p;
	}
}
