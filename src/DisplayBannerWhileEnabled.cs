/*
 * Shows the ad banner while this object is enabled and hides it on disable, except on the first
 * game execution or after the no-ads purchase.
 */
using UnityEngine;

public class DisplayBannerWhileEnabled : MonoBehaviour
{
	public void OnEnable(){
		if (!DataManager._Reference._FirstGameExecution && !DataManager._Reference.noAdsBought) {
			AdManager._Reference._Banner.Show ();
		}
    }

	public void OnDisable(){
		if (!DataManager._Reference._FirstGameExecution && !DataManager._Reference.noAdsBought) {
			AdManager._Reference._Banner.Hide ();
		}
    }
}
