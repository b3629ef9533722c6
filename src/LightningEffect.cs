using UnityEngine;

/// <summary>
/// Redraws the line through five random points each frame to make it flicker.
/// </summary>
public class LightningEffect : MonoBehaviour {

	public LineRenderer _MyLineRenderer;
	int _Positions = 5;
	public float _Size = 2;

	// Use this for initialization
	void Start () {
		_MyLineRenderer.SetVertexCount(_Positions);
	}
	
	// Update is called once per frame
	void Update () {
		for(int i=0; i< _Positions; i++)
		{
			// Each point lies in a square _Size wide centred on the object.
			_MyLineRenderer.SetPosition(i, new Vector3(Random.value-.5f,Random.value-.5f,0)*_Size);	
		}
	}
}
