/*
 * Shows a tap target during the "Try harder" action and counts the player's taps on the action
 * object. StartAction resets the hit count and turns on input counting; Update reads only the
 * first touch, and StopAction turns counting off. When a touch ends while the action is running,
 * NumHits goes up by one. Odd counts show a short "+N%" label, and reaching MAX_HITS calls
 * OnActionFinished.
 */
using UnityEngine;

public class ButtonTargetController : MonoBehaviour {

    public Animator ButtonTargetAnimator;

    public GameObject FloatingTextPrefab;
    
    private Animator myAnimator;
    private Transform myTransform;

    /// <summary>
    /// Set by StartAction and never cleared, so Update must check runningAction before using it.
    /// </summary>
    private TryHarderAction currentAction;
    private bool runningAction;
    private int showHash = Animator.StringToHash("show");
    private int clickingHash = Animator.StringToHash("clicking");

    public AudioClip TapSound;
    public AudioClip ActionRunningSound;

	// Use this for initialization
	void Start () {
        myAnimator = GetComponent<Animator>();
        myTransform = GetComponent<Transform>();
	}

    public void StartAction(TryHarderAction action)
    {
        ButtonTargetAnimator.SetBool(showHash, true);
        runningAction = true;
        currentAction = action;
        action.NumHits = 0;

        MusicManager.Instance.PlaySound(ActionRunningSound, 1f);
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            // Only touch index 0 is read. The clicking animation follows every touch, even when no
            // action is running.
            TouchPhase phase = Input.GetTouch(0).phase;
            if (phase == TouchPhase.Began)
            {
                myAnimator.SetBool(clickingHash, true);
            } else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
            {
                myAnimator.SetBool(clickingHash, false);
                if (runningAction)
                {
                    currentAction.NumHits++;
                    // Labels appear only on odd counts: the first tap shows "+1%", the second
                    // shows nothing, and the third shows "+3%". The red color therefore shows only
                    // when MAX_HITS is odd.
                    if (currentAction.NumHits % 2 == 1)
                    {
                        GameObject floatingPointsText = Instantiate(FloatingTextPrefab);
                        TextMesh floatingPointsMesh = floatingPointsText.GetComponent<TextMesh>();
                        floatingPointsMesh.text = string.Format("+{0}%", currentAction.NumHits);
                        
                        if (currentAction.NumHits == TryHarderAction.MAX_HITS)
                        {
                            floatingPointsMesh.color = Color.red;
                        }
                        floatingPointsText.transform.SetParent(myTransform, false);
                        Destroy(floatingPointsText, 0.5f);
                    }

                    // The check uses >=, so each tap at or past MAX_HITS calls OnActionFinished
                    // again until StopAction clears runningAction.
                    if (currentAction.NumHits >= TryHarderAction.MAX_HITS)
                    {
                        currentAction.OnActionFinished();
                    }

                    MusicManager.Instance.PlaySound(TapSound, 1f);
                }
            }
        }
    }

    public void StopAction(TryHarderAction action)
    {
        ButtonTargetAnimator.SetBool(showHash, false);
        runningAction = false;
    }
}
