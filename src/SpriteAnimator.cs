/*
 * SetAnim restarts the clock and shows frame 0 at once; Update then picks the frame from elapsed
 * time and fps, so nothing changes until SetAnim has been called.
 */
using System;
using UnityEngine;

// Loops the current clip's frames on the SpriteRenderer beside it.
public class SpriteAnimator : MonoBehaviour
{
    [Serializable]
    public class Anim
    {
        public Sprite[] frames;
        public float fps = 8;
    }

    Anim anim;
    float time;
    SpriteRenderer sr;

    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    public void SetAnim(Anim _anim)
    {
        anim = _anim;
        time = 0;
        sr.sprite = anim.frames[0];
    }

    private void Update()
    {
        if (anim == null)
        {
            return;
        }

        time += Time.deltaTime;
        // At 8 fps with 4 frames, time 0.6 s gives index 4 % 4 = 0, the start of the loop.
        sr.sprite = anim.frames[(int)(time * anim.fps) % anim.frames.Length];
    }
}
