using UnityEngine;

/// <summary>
/// The game's standard colours; _Colors[8] is the colour of an obstacle one hit from death.
/// </summary>
public class ColorStandards : MonoBehaviour {
	public static ColorStandards reference;
	public Color[] _Colors = new Color[9];

	void Awake(){
		reference = this;
	}
}
