/*
 * Update reads the movement axes only while Idle or Moving, setting state and direction and
 * calling GameController.instance.HideLogo on each moving frame. FixedUpdate then moves the
 * Rigidbody2D by the stored input at ps.speed units per second. DigController sets Digging and
 * calls Jump, which holds Jumping until the visual lands and then returns to Idle.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class PlayerSettings
{
    public float speed = 5;
    public float diggletDistance = 1;
    public float diggletSpeed = 5;
    public float jumpHeight = 1;
    public float jumpDurationUp = 0.3f;
    public float jumpDurationDown = 0.3f;
}

/// <summary>
/// Walks from the arrows or WASD, jumps out of a dug hole and keeps the line of digglets.
/// </summary>
public class Player : MonoBehaviour
{
    public enum State { Idle, Moving, Digging, Jumping, None }

    public State state;
    public Vector2 direction;
    public DigController digController;
    public float digProgress;
    public float endDigProgress;
    public PlayerSettings ps = new PlayerSettings();
    public Transform visual;
    public GameObject spawnVFX;

    List<Digglet> digglets = new List<Digglet>();
    Rigidbody2D rb;
    Vector2 input;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        // Digging, Jumping and None leave input and state untouched, so the dig code and Jump keep
        // control.
        if (state != State.Idle && state != State.Moving)
        {
            return;
        }

        input = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        if (input == Vector2.zero)
        {
            state = State.Idle;
            return;
        }

        state = State.Moving;
        // Set only for nonzero input, so direction keeps the last heading while idle.
        direction = input;
        GameController.instance.HideLogo();
    }

    private void FixedUpdate()
    {
        if (state == State.Moving)
        {
            // Normalizing keeps diagonals from being faster: input (1, 1) moves (0.71, 0.71) × 5 ×
            // 0.02 ≈ (0.071, 0.071) per step.
            rb.MovePosition(rb.position + input.normalized * ps.speed * Time.fixedDeltaTime);
        }
    }

    public void Jump(Action onLanded)
    {
        state = State.Jumping;
        // Only the visual child moves, so the rigidbody position stays put; with the defaults it
        // rises 1 unit in 0.3 s and falls back in 0.3 s. onLanded must not be null, since it is
        // called without a check.
        DOTween.Sequence()
            .Append(visual.DOLocalMoveY(ps.jumpHeight, ps.jumpDurationUp).SetEase(Ease.OutQuad))
            .Append(visual.DOLocalMoveY(0, ps.jumpDurationDown).SetEase(Ease.InQuad))
            .OnComplete(() =>
            {
                state = State.Idle;
                onLanded();
            });
    }

    // A new digglet follows the last one in the line, or the player.
    public Transform GetTargetForDigglet() => digglets.Count > 0 ? digglets[digglets.Count - 1].transform : transform;

    public void AddDigglet(Digglet digglet)
    {
        digglets.Add(digglet);
    }
}
