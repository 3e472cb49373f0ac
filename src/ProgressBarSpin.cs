/*
 * Spins this object about its forward axis in the negative direction at 100 degrees per second,
 * scaled by frame time, using a transform cached in Start.
 */
using UnityEngine;

public class ProgressBarSpin : MonoBehaviour
{
    #region Private Fields

    private Transform myTransform;

    #endregion Private Fields

    #region Private Methods

    private void Start()
    {
        myTransform = transform;
    }

    private void Update()
    {
        myTransform.Rotate(Vector3.forward * Time.deltaTime * -100f);
    }

    #endregion Private Methods
}
