// Stand-in for the projectile effect script: when it hits something it raises OnImpactEvent and
// destroys itself.
using UnityEngine;

public class ProjectileScript : MonoBehaviour {
	public delegate void ImpactHandler();

	public Vector3 impactNormal;
	public event ImpactHandler OnImpactEvent;

	void OnCollisionEnter(Collision collision) {
		if (OnImpactEvent != null) OnImpactEvent();
		Destroy(gameObject);
	}
}
