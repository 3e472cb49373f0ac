// Stand-in for the GoogleAnalyticsV4 plug-in: each hit is written to the engine log.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour {
	public static GoogleAnalyticsV4 instance;

	void Awake() { instance = this; }

	/// <summary>
	/// Hits are only logged here; the real plug-in sends them to Google Analytics.
	/// </summary>
	public void LogScreen(string title) { Debug.Log("Analytics screen: " + title); }
	public void LogEvent(EventHitBuilder builder) { Debug.Log("Analytics event: " + builder); }
	public void LogTiming(TimingHitBuilder builder) { Debug.Log("Analytics timing: " + builder); }
}

public class EventHitBuilder {
	private string category, action, label;
	private long value;
	public EventHitBuilder SetEventCategory(string category) { this.category = category; return this; }
	public EventHitBuilder SetEventAction(string action) { this.action = action; return this; }
	public EventHitBuilder SetEventLabel(string label) { this.label = label; return this; }
	public EventHitBuilder SetEventValue(long value) { this.value = value; return this; }
	public override string ToString() { return category + " / " + action + " / " + label + " / " + value; }
}

public class TimingHitBuilder {
	private string category, name;
	private long interval;
	public TimingHitBuilder SetTimingCategory(string category) { this.category = category; return this; }
	public TimingHitBuilder SetTimingInterval(long interval) { this.interval = interval; return this; }
	public TimingHitBuilder SetTimingName(string name) { this.name = name; return this; }
	public override string ToString() { return category + " / " + name + " / " + interval + " ms"; }
}
