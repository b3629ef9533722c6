/*
 * Sets up a world-select button from saved level states: its colour, earned versus possible stars,
 * lock and mascot visibility, a progress fill for a locked puzzle world, and the colour of its
 * star icon.
 */
using UnityEngine;

public class WorldButton : MonoBehaviour
{
	public int _World;
	public UISprite _Star;
	public UISprite _Lock;
	public UIButton _MyButton;
	public UISprite _FillStar;
	public UILabel _StarsArchieved;
    public GameObject _Mascot;

	public Color[] _Colors = new Color[4];

	void Start () 
	{
		if (_MyButton == null) {
			_MyButton = GetComponent<UIButton>();
		}

		// Colours repeat every four worlds, so world 5 uses colour 1.
		_MyButton.defaultColor = _Colors [_World % 4];
		_MyButton.hover = _Colors [_World % 4];

		int _currentScore = 0;
		int _maxScore = 0;
		bool _isLevelAvailable = false;
		// Each level adds three possible stars; states outside the four listed cases add nothing.
		// Levels in OneStar, ThreeStars and an unlisted state give 4 / 9, and the world counts as
		// available if any level hits a listed case.
		for (int level = 0; level < DataManager._Reference.levelsInfo[_World].Count; level++) {
			_maxScore += 3;
			switch(DataManager._Reference.levelsInfo[_World][level].state) {
			case levelState.OneStar :
					_currentScore += 1;
					_isLevelAvailable = true;
					break;
			case levelState.TwoStars :
					_currentScore += 2;
					_isLevelAvailable = true;
					break;
			case levelState.ThreeStars :
					_currentScore += 3;
					_isLevelAvailable = true;
					break;
			case levelState.Unblocked :
					_isLevelAvailable = true;
					break;
			}
		}
		_StarsArchieved.text = _currentScore.ToString() + " / " + _maxScore.ToString();
		_MyButton.isEnabled = _isLevelAvailable;

		_Star.gameObject.SetActive (_isLevelAvailable);
		_StarsArchieved.gameObject.SetActive (_isLevelAvailable);
		_Lock.gameObject.SetActive (!_isLevelAvailable);
		
		for (int t = 0; t < transform.childCount; t++) 
		{

			// The mascot child is found by name: the one-based world number, or cow or puzzle for
			// those two special worlds.
			string name = (_World + 1).ToString();
			if(_World == LevelReader._CowWorldIndex)
				name = "cow";
			else if(_World == LevelReader._PuzzleWorldIndex)
				name = "puzzle";
			
			if(transform.GetChild(t).name == name)
			{
				_Mascot = transform.GetChild(t).gameObject;
				_Mascot.SetActive(_isLevelAvailable);
				break;
			}
		}

		if(_World == LevelReader._PuzzleWorldIndex && !_isLevelAvailable)
		{
			_FillStar.gameObject.SetActive(true);

			// Stars from every world before the puzzle world's index are summed; with 12 stars and
			// 24 needed, the fill is 0.5.
			float prevScore = 0;
			for (int i = 0; i < LevelReader._PuzzleWorldIndex; i++) 
			{
				for (int level = 0; level < DataManager._Reference.levelsInfo[i].Count; level++) {
					switch(DataManager._Reference.levelsInfo[i][level].state) {
					case levelState.OneStar :
						prevScore += 1;
						break;
					case levelState.TwoStars :
						prevScore += 2;
						break;
					case levelState.ThreeStars :
						prevScore += 3;
						break;
					}
				}
			}
		
			_FillStar.fillAmount = prevScore / DataManager._StarsToUnlockPuzzle;
		}
		else
		{
			_FillStar.gameObject.SetActive(false);
		}

		// A world with no levels gives 0 of 0 and counts as complete.
		if (_currentScore == _maxScore) {
			_Star.color = Color.yellow;
		} else if(_currentScore > 1) {
			_Star.color = Color.white;
		}
		else
		{
			_Star.color = Color.grey;
		}
	}
}
