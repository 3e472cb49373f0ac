/*
 * Runs a countdown that fills an Image from 0 to 1, using the Animator's "counting" bool as the
 * running flag. Count starts it, and Update polls wall-clock time each frame and raises
 * OnCountdownExpired once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms.GameCenter;

public class TimerController : MonoBehaviour
{
	
	private Animator animator;
	private System.DateTime countdownTarget;
	private TimeSpan countSpan;
	private int countingHash = Animator.StringToHash("counting");
	public Image Timer;
	public event CountdownExpiredHandler OnCountdownExpired;
	public delegate void CountdownExpiredHandler();

	void Awake () 
	{
		animator = GetComponent<Animator>();
	}

	void Start () 
	{
		animator.SetBool(countingHash, false);	
	}

	public void Count(TimeSpan amountSeconds)
	{
		countSpan = amountSeconds;
		countdownTarget = System.DateTime.Now+countSpan;
		animator.SetBool(countingHash, true);
	}

	public void StopTimer()
	{
		animator.SetBool(countingHash, false);
	}

	void Update()
	{
		if (animator.GetBool(countingHash)) 
		{
			// With no subscriber, the countdown is cancelled without touching the fill.
			if (OnCountdownExpired == null)
			{
				animator.SetBool(countingHash, false);
				return;
			}
		
			var diffSpan = countdownTarget - System.DateTime.Now;
			var dif = (int)diffSpan.TotalMilliseconds;

			if (dif < 0)
				dif = 0;

			// A 10 s span with 2.5 s left gives 1 - 2500/10000 = 0.75.
			Timer.fillAmount = 1f-( dif / (float)(int)countSpan.TotalMilliseconds);

			if (dif == 0)
			{
				// Clearing the flag before invoking makes the event fire once, and lets a handler
				// restart with Count.
				animator.SetBool(countingHash, false);
				if (OnCountdownExpired != null)
					OnCountdownExpired();
			}
		}
	}
}
