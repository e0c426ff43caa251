/*
 * Applies a shared timescale to Unity's clock every frame. Other scripts write timescale, and
 * pressing G sets it to 0.2 until G is released.
 */
using UnityEngine;

public class TimescaleController : MonoBehaviour
{
    public float timescale = 1;

    public static TimescaleController instance;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.G)) timescale = 0.2f;
        else if (Input.GetKeyUp(KeyCode.G)) timescale = 1f;

        Time.timeScale = timescale;
        // Scales the physics step with time, so fixed steps keep their real-time rate; for
        // example, 0.2 gives 0.004 s steps.
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
    }
}
