/*
 * Both Unity callbacks are empty, so attaching this component has no effect.
 */
using UnityEngine;

public class LightShake : MonoBehaviour 
{

	void Start () 
	{

	}

	void Update () 
	{
	
	}
}
