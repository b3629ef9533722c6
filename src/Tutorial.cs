/*
 * Runs a one-time tutorial as a state machine in Update. It plays the enter clip, loops until a
 * tap, plays the enter clip reversed, then a ball-direction clip until a tap, and tears down.
 * OnDisable marks the tutorial shown and saves, which also runs when the object is destroyed.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour 
{
	public float _WaitTime;
	int _AnimationState;
	public GameObject[] _Paddles;
	
	// Use this for initialization
	void Start () 
	{
		if(DataManager._Reference.tutorialShown)
		{
			Destroy(gameObject);
		}
		else
		{
			_Paddles = GameObject.FindGameObjectsWithTag("Paddle");
			foreach(GameObject paddle in _Paddles)
			{
				// Parenting the paddles makes them follow the tutorial's transform until state 6
				// detaches them.
				paddle.transform.parent = transform;
			}
			
			_AnimationState = 0;
			Invoke("PlayAnimation", _WaitTime);
		}
	}
	
	void OnDisable ()
	{
		if(!DataManager._Reference.tutorialShown)
		{
			DataManager._Reference.tutorialShown = true;
			DataManager._Reference.SaveData();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(_AnimationState == 1 && !animation.IsPlaying("TutorialEnter"))
		{
			_AnimationState = 2;
			animation.Play("TutorialLoop");
		}
		else if(_AnimationState == 2 && ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0)))
		{
			_AnimationState = 3;
			// Switching to Once lets the looping clip finish its current pass, which state 3 waits
			// for.
			animation["TutorialLoop"].wrapMode = UnityEngine.WrapMode.Once;
		}
		else if(_AnimationState == 3 && !animation.IsPlaying("TutorialLoop"))
		{
			_AnimationState = 4;
			animation.Play("TutorialEnter");
			// Negative speed, starting from the clip's end, plays TutorialEnter backwards as an
			// exit.
			animation["TutorialEnter"].speed = -animation["TutorialEnter"].speed;
			animation["TutorialEnter"].time = animation["TutorialEnter"].length;
		}
		else if(_AnimationState == 4 && !animation.isPlaying)
		{
			_AnimationState = 5;
			animation.Play("TutorialShowBallDirection");
		}
		else if(_AnimationState == 5 && ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0)))
		{
			_AnimationState = 6;
			animation["TutorialShowBallDirection"].wrapMode = UnityEngine.WrapMode.Once;
		}
		else if(_AnimationState == 6 && !animation.isPlaying)
		{
			_AnimationState = 0;
			
			foreach(GameObject paddle in _Paddles)
			{
				paddle.transform.parent = null;
			}
			
			Destroy(gameObject);
		}
	}
	
	void PlayAnimation ()
	{
		_AnimationState = 1;
		animation.Play("TutorialEnter");
	}
}
