/*
 * Shows on the sibling Text how many times GiveReward has been called, starting the count at 1.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class AppodealRewardCounter : MonoBehaviour {

    private int count = 0;

    public void GiveReward() {
        this.GetComponent<Text>().text
            = string.Format("Reward Count: {0}", ++count);
    }
}
