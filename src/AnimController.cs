/*
 * Picks the player sprite's animation, facing and mask mode from the parent Player's state and
 * direction, and shakes the sprite on each dig action raised by the player's dig controller. It
 * runs in LateUpdate, so it reads the state after every Update call of the frame. A clip is only
 * set again when the state or the up-facing flag changes, so a running clip is not restarted every
 * frame.
 */
using DG.Tweening;
using UnityEngine;

public class AnimController : MonoBehaviour
{
    public SpriteAnimator.Anim idle;
    public SpriteAnimator.Anim idleUp;
    public SpriteAnimator.Anim moving;
    public SpriteAnimator.Anim movingUp;

    public Player.State animState;
    SpriteRenderer sr;
    Player player;
    SpriteAnimator spriteAnimator;
    public bool animUp;

    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        player = GetComponentInParent<Player>();
        spriteAnimator = GetComponent<SpriteAnimator>();
        player.digController.OnDigAction += OnDigAction;
    }

    void OnDigAction()
    {
        sr.transform.DOShakeRotation(0.4f, 10, 15);
    }

    private void LateUpdate()
    {
        // Up-facing only counts while moving, so an upward direction while idle, digging or
        // jumping still uses the side clips.
        bool tempAnimUp = player.direction.y > 0 && player.state == Player.State.Moving;
        if (player.state != animState || animUp != tempAnimUp)
        {
            // Remembered so that the next frames can detect a change and skip resetting the clip.
            animState = player.state;

            switch (player.state)
            {
                case Player.State.Idle:
                    spriteAnimator.SetAnim(idle);
                    break;
                case Player.State.Moving:

                    if (tempAnimUp)
                    {
                        spriteAnimator.SetAnim(movingUp);
                    }
                    else
                    {
                        spriteAnimator.SetAnim(moving);
                    }

                    break;
                // Digging and jumping reuse the idle and moving clips.
                case Player.State.Digging:
                    spriteAnimator.SetAnim(idle);
                    break;
                case Player.State.Jumping:
                    spriteAnimator.SetAnim(moving);
                    break;
                case Player.State.None:
                    break;
                default:
                    break;
            }

            // VisibleOutsideMask draws the sprite only outside any SpriteMask, so parts of it over
            // a hole mask are hidden while digging or jumping.
            if (player.state == Player.State.Digging || player.state == Player.State.Jumping)
            {
                sr.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
            }
            else
            {
                sr.maskInteraction = SpriteMaskInteraction.None;
            }
        }

        // Facing is updated every frame, even without a state change; a zero x direction leaves
        // the sprite unflipped.
        sr.flipX = player.direction.x < 0;

        animUp = tempAnimUp;
    }
}
