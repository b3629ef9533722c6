// Stand-in for the NGUI user-interface kit: tweens, play-tween triggers, buttons, widgets and event delegates.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Forward = 1 }
	public enum EnableCondition { DoNothing, EnableThenPlay }
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
}

// A callback wired in a scene: a method (no arguments) on a target script, or a code callback.
[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;
	public bool oneShot;
	[NonSerialized] Action callback; // code callbacks are not kept by cloning, as in the engine

	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
	public EventDelegate(Action callback) { this.callback = callback; }

	public void Execute()
	{
		if (callback != null) { callback(); return; }
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		if (!Engine.Call(target, methodName, null, false)) Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
	}

	// Runs every delegate of the list; one-shot ones are removed as they run.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d == null) continue;
			if (d.oneShot) list.Remove(d);
			d.Execute();
		}
	}
}

// Base of the tweens: advances on unscaled time while enabled, then disables itself and runs onFinished.
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public float tweenFactor;
	internal bool forward = true;
	bool playStarted;
	float waitLeft;

	protected abstract void Apply(float factor);

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	// As in the kit, a play steps the tween at once, so one already at its end finishes inside the call.
	public void Play(bool forward)
	{
		this.forward = forward;
		if (!enabled) { enabled = true; playStarted = false; }
		Update();
	}

	public void ResetToBeginning()
	{
		playStarted = false;
		tweenFactor = forward ? 0f : 1f;
		Apply(tweenFactor);
	}

	protected void Update()
	{
		float dt = Time.unscaledDeltaTime;
		if (!playStarted) { playStarted = true; waitLeft = delay; }
		if (waitLeft > 0f) { waitLeft -= dt; return; }
		float step = duration > 0f ? dt / duration : 1f;
		tweenFactor = Mathf.Clamp01(tweenFactor + (forward ? step : -step));
		Apply(tweenFactor);
		if (forward ? tweenFactor >= 1f : tweenFactor <= 0f)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Apply(float factor)
	{
		float a = from + (to - from) * factor;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.alpha = a;
		UIWidget widget = GetComponent<UIWidget>();
		if (panel == null && widget != null) widget.alpha = a;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void Apply(float factor) { transform.localPosition = from + (to - from) * factor; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	protected override void Apply(float factor) { transform.localScale = from + (to - from) * factor; }
}

// On click, plays the tweens of the target object (its own object when none is set).
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public AnimationOrTween.EnableCondition ifDisabledOnPlay = AnimationOrTween.EnableCondition.DoNothing;
	public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;
	public AnimationOrTween.DisableCondition disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;

	public void OnClick()
	{
		if (!enabled) return;
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay != AnimationOrTween.EnableCondition.EnableThenPlay) return;
			go.SetActive(true);
		}
		foreach (UITweener tw in go.GetComponents<UITweener>())
		{
			bool forward = playDirection == AnimationOrTween.Direction.Forward;
			if (disableWhenFinished != AnimationOrTween.DisableCondition.DoNotDisable)
			{
				bool disableForward = disableWhenFinished == AnimationOrTween.DisableCondition.DisableAfterForward;
				UITweener t = tw;
				tw.onFinished.Add(new EventDelegate(() => { if (t.forward == disableForward) t.gameObject.SetActive(false); }) { oneShot = true });
			}
			tw.Play(forward);
		}
	}
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
}

public class UILabel : UIWidget { public string text = ""; }
public class UISprite : UIWidget { public float fillAmount = 1f; }
public class UI2DSprite : UIWidget { public Sprite sprite2D; }
public class UIPanel : MonoBehaviour { public float alpha = 1f; }
// A slider from 0 to 1: onChange runs when its value changes; Set is how the host's send moves it.
public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float current;

	public float value
	{
		get { return current; }
		set { value = Mathf.Clamp01(value); if (current == value) return; current = value; EventDelegate.Execute(onChange); }
	}

	public void Set(float to) { value = to; }
}

// A check box: onChange runs when its value changes; a click flips it, but one of a group (group > 0)
// only turns on, and turns the others of its group off.
public class UIToggle : MonoBehaviour
{
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool current;

	public bool value
	{
		get { return current; }
		set
		{
			if (current == value) return;
			current = value;
			if (value && group != 0)
				foreach (UIToggle other in FindObjectsOfType(typeof(UIToggle)))
					if (other != this && other.group == group) other.value = false;
			EventDelegate.Execute(onChange);
		}
	}

	public void OnClick() { if (enabled) value = group == 0 ? !value : true; }
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public void OnClick() { if (enabled && isEnabled) EventDelegate.Execute(onClick); }
}
