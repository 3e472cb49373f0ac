/*
 * On each collision, plays the dust effect, fires the animator's "ground" trigger and plays the
 * collision sound at volume 1.
 */
using UnityEngine;

public class ShieldController : MonoBehaviour
{
    public ParticleSystem DustContact;

    public AudioClip CollidedSound;

    private Animator animator;
    
    void Start()
    {
        // Cached once here, so an Animator must sit on this object before any collision.
        animator = GetComponent<Animator>();
    }

    private void OnCollisionEnter()
    {
        DustContact.Play();
        animator.SetTrigger("ground");
        MusicManager.Instance.PlaySound(CollidedSound, 1f);
    }
}
