/*
 * Runs the credits screen: keeps the display awake, moves a RectTransform up by scrollAmount each
 * frame until its y reaches -3.7, then loads "Main" three seconds later; Escape loads it at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsScroller : MonoBehaviour {

    private RectTransform mTransform;
    public float scrollAmount;
    private bool scrolling;

    // Use this for initialization
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        mTransform = GetComponent<RectTransform>();
        scrolling = true;
        if (GoogleAnalyticsV4.instance != null) {
            GoogleAnalyticsV4.instance.LogScreen ("Credits");
        }
    }

    // Update is called once per frame
    void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) ReturnToMain ();
        // The step is per frame, so scroll speed follows the frame rate.
        if (mTransform.position.y < -3.7)
        {
            Debug.Log("Y: " + mTransform.position.y);
            mTransform.position = new Vector3(mTransform.position.x,
                mTransform.position.y + scrollAmount, mTransform.position.z);
        }
        else if (scrolling)
        {
            // Clearing the flag keeps the delayed return from being scheduled again on later
            // frames.
            scrolling = false;
            Invoke("ReturnToMain", 3);
        }
    }

    void ReturnToMain()
    {
        Application.LoadLevel("Main");
    }
}
