// The game's three scenes, built in code the way its scene files hold them; shared pieces and helpers.
using AnimationOrTween;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("main_menu", 0, BuildMenu);
		Engine.RegisterScene("test", 1, () => BuildGame(false));
		Engine.RegisterScene("Endless", 2, () => BuildGame(true));
	}

	// An object at a local position under parent (or at the root), scale 1, no rotation.
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	public static GameObject Scaled(GameObject go, float scale)
	{
		go.transform.localScale = new Vector3(scale, scale, 1);
		return go;
	}

	public static GameObject Inactive(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	public static SpriteRenderer SpriteChild(GameObject parent, string name, Color color, float x = 0, float y = 0)
	{
		SpriteRenderer s = Obj(name, parent, x, y).AddComponent<SpriteRenderer>();
		s.sprite = new Sprite(name);
		s.color = color;
		return s;
	}

	public static UILabel Label(string name, GameObject parent, string text, float x = 0, float y = 0)
	{
		UILabel l = Obj(name, parent, x, y).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	// A button whose onClick calls target.method (when given); a sprite gives it its look.
	public static UIButton Button(string name, GameObject parent, MonoBehaviour target, string method, float x = 0, float y = 0)
	{
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<UISprite>();
		UIButton b = go.AddComponent<UIButton>();
		if (target != null) b.onClick.Add(new EventDelegate(target, method));
		return b;
	}

	public static UIPlayTween PlayTween(GameObject on, GameObject target, Direction direction,
		EnableCondition ifDisabled = EnableCondition.DoNothing, DisableCondition disable = DisableCondition.DoNotDisable)
	{
		UIPlayTween p = on.AddComponent<UIPlayTween>();
		p.tweenTarget = target;
		p.playDirection = direction;
		p.ifDisabledOnPlay = ifDisabled;
		p.disableWhenFinished = disable;
		return p;
	}

	// Tweens in the scenes wait to be played (enabled off) unless they run when their object shows.
	public static TweenAlpha Alpha(GameObject go, float from, float to, float duration, MonoBehaviour onFinished = null, string method = null)
	{
		TweenAlpha t = go.AddComponent<TweenAlpha>();
		t.from = from;
		t.to = to;
		t.duration = duration;
		t.enabled = false;
		if (onFinished != null) t.onFinished.Add(new EventDelegate(onFinished, method));
		return t;
	}

	public static TweenPosition Position(GameObject go, Vector3 from, Vector3 to, float duration)
	{
		TweenPosition t = go.AddComponent<TweenPosition>();
		t.from = from;
		t.to = to;
		t.duration = duration;
		t.enabled = false;
		return t;
	}

	public static TweenScale Scale(GameObject go, Vector3 from, Vector3 to, float duration, bool playOnShow = false)
	{
		TweenScale t = go.AddComponent<TweenScale>();
		t.from = from;
		t.to = to;
		t.duration = duration;
		t.enabled = playOnShow;
		return t;
	}

	public static Camera MainCamera()
	{
		GameObject go = Obj("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, -10);
		Camera c = go.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = 10;
		go.AddComponent<CameraResize>();
		return c;
	}

	// SceneLoader with the closing transition panel it looks up by name, and the second panel.
	static SceneLoader SceneLoaderAndPanels()
	{
		SceneLoader loader = Obj("SceneLoader").AddComponent<SceneLoader>();
		GameObject panel = Obj("TransitionPanel");
		Scale(panel, Vector3.one, Vector3.one * 55f, 0.5f);
		Obj("Black", panel).AddComponent<UI2DSprite>();
		Obj("TransitionPanel2").AddComponent<UI2DSprite>();
		return loader;
	}

	// A one-shot effect: particles that remove themselves after a while.
	public static GameObject EffectPrefab(string name, float seconds = 1f)
	{
		GameObject p = Engine.NewPrefab(name);
		p.AddComponent<ParticleSystem>();
		p.AddComponent<Renderer>();
		p.AddComponent<DestroyInXSeconds>()._Seconds = seconds;
		return p;
	}

	// Walls (BoxCollider2D, 1 thick) whose inner faces are at x = +-halfWidth and y = +-halfHeight.
	static void Walls(string tag, float halfWidth, float halfHeight)
	{
		float[,] w = { { -halfWidth - 0.5f, 0, 1, 2 * halfHeight + 2 }, { halfWidth + 0.5f, 0, 1, 2 * halfHeight + 2 },
			{ 0, halfHeight + 0.5f, 2 * halfWidth + 2, 1 }, { 0, -halfHeight - 0.5f, 2 * halfWidth + 2, 1 } };
		string[] names = { "WallLeft", "WallRight", "WallTop", "WallBottom" };
		for (int i = 0; i < 4; i++)
		{
			GameObject go = Obj(names[i], null, w[i, 0], w[i, 1]);
			go.tag = tag;
			go.AddComponent<BoxCollider2D>().size = new Vector2(w[i, 2], w[i, 3]);
		}
	}
}
