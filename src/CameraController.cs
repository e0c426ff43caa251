/*
 * A single shared instance, set in Awake, shakes the camera's position for 0.3 s on request.
 */
using DG.Tweening;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public static CameraController instance;

    private void Awake()
    {
        instance = this;
    }

    public void Screenshake(float strength)
    {
        transform.DOShakePosition(0.3f, strength, 20);
    }
}
