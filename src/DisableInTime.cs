using UnityEngine;

/// <summary>
/// Disables the scene object it's attached to after a set interval.
/// </summary>
public class DisableInTime : MonoBehaviour
{
    public float disableTimeMax = 1.0f;

    private float disableTime;

    /// <summary>
    /// The timer restarts on every enable, so a pooled object gets the full interval each time it
    /// is reused.
    /// </summary>
    private void OnEnable()
    {
        // Reset the disable timer.
        disableTime = 0.0f;
    }

    private void Update()
    {
        // Increment the disable timer.
        disableTime += Time.deltaTime;

        // Check if the enable timer is over the max.
        if(disableTime >= disableTimeMax)
        {
            // Disable the object.
            gameObject.SetActive(false);
        }
    }
}
