/*
 * Eases this object toward the target's position plus offset each frame, with vsync off and a 60
 * fps frame-rate target.
 */
using UnityEngine;

public class Camera_Follow : MonoBehaviour
{
    [Tooltip("Choose camera follow target")]
    public Transform target;
    [Tooltip("Adjusts the camera offset from the target")]
    public Vector3 offset;
    [Tooltip("Applies smoothing to the camera movement")]
    public float smoothTime = 0.3f;

    private Vector3 velocity = Vector3.zero;

    void Awake()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
    }

    private void LateUpdate()
    {
        if (target != null)
        {
            Vector3 targetPosition = target.position + offset;
            // velocity persists between frames via ref, keeping damping continuous; smoothTime is
            // roughly the time to close the gap.
            transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);
        }
    }
}
