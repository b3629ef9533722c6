/*
 * Sets up a level-select button from the saved state of its level. On click it records the chosen
 * world and level, then opens the game half a second later.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour 
{
	public int _Level = 1;
	public int _World = 1;
	public UISprite[] _Stars = new UISprite[3];
	public UISprite _Lock;
	public UIButton _MyButton;
	public UILabel _MyNumlabel;
	
	void Start () 
	{
		if (_MyButton == null) {
			_MyButton = GetComponent<UIButton>();
		}
		if (_MyNumlabel == null) {
			_MyNumlabel = GetComponentInChildren<UILabel>();
		}

		// The label shows the zero-based level index plus one.
		_MyNumlabel.text = (_Level + 1).ToString ();

		// A state whose integer value is 0 gives -1 and is shown locked; otherwise that many stars
		// turn yellow, e.g. a value of 3 colours the first two.
		int _stars = ((int)(DataManager._Reference.levelsInfo [_World] [_Level].state)) - 1;
		_MyButton.isEnabled = _stars != -1;


		_Lock.gameObject.SetActive (_stars == -1);

		_MyNumlabel.gameObject.SetActive (_stars > -1);

		for (int i = 0; i < _Stars.Length; i++) {
			_Stars[i].gameObject.SetActive(_stars > -1);
			if(_stars > i)
				_Stars[i].color = Color.yellow;
		}
	}

	public void OnClick()
	{
		DataManager._Reference.SetStartingLevel (_World, _Level);
		Invoke ("LoadLevel", 0.5f);
	}

	public void LoadLevel()
	{
		SceneLoader._Reference.GoToGame ();
	}
}
