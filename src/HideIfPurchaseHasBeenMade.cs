/*
 * Deactivates its game object at start when the no-ads purchase is recorded.
 */
using UnityEngine;

public class HideIfPurchaseHasBeenMade : MonoBehaviour
{
	void Start ()
    {
		if (DataManager._Reference.noAdsBought)
			gameObject.SetActive (false);
	}
}
