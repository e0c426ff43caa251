/*
 * While Player.state is Digging, value swings as a cosine of time, and each hit is graded by how
 * near value is to zero. StartDig snaps to the nearest undug cell's centre and spawns a hole; Hit
 * adds the grade's share and eases digProgress toward it; Finish marks the cell dug, raises
 * Map.OnHoleDug, spawns an egg or an arrow, and jumps the player, disabling the hole's mask on
 * landing.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Owns the dig key: Space starts a dig on a cell not yet dug, then each Space is a hit.
/// </summary>
public class DigController : MonoBehaviour
{
    public Player player;
    public DigPanel digPanel;
    public float value;
    public Action OnDigAction;

    public float swingSpeed = 3;
    // Widest |value| for a perfect, great and good hit, and what each adds to endDigProgress.
    public float[] categories = { 0.15f, 0.4f, 0.7f };
    public float[] shares = { 0.5f, 0.34f, 0.25f };

    Vector3Int cellPos;
    Hole hole;
    float swing;

    private void Update()
    {
        if (player.state == Player.State.Digging)
        {
            swing += Time.deltaTime * swingSpeed;
            // With swingSpeed 3, value runs from 1 to -1 and back every 2π/3 ≈ 2.1 s.
            value = Mathf.Cos(swing);
        }

        if (!Input.GetKeyDown(KeyCode.Space))
        {
            return;
        }

        // The else-if keeps the Space that starts a dig from also being graded; while Jumping or
        // None, the key does nothing.
        if (player.state == Player.State.Digging)
        {
            Hit();
        }
        else if (player.state == Player.State.Idle || player.state == Player.State.Moving)
        {
            StartDig();
        }
    }

    void StartDig()
    {
        cellPos = Map.instance.GetClosestCell(transform.position);
        if (Map.instance.GetCell(cellPos).dug)
        {
            return;
        }

        transform.position = Map.instance.GetClosestCellCenter(transform.position);
        player.state = Player.State.Digging;
        hole = Instantiate(GameController.instance.hole, transform.position, Quaternion.identity);
        player.digProgress = 0;
        player.endDigProgress = 0;
        swing = 0;
        value = 1;
        digPanel.Show();
    }

    void Hit()
    {
        // |value| 0.3 fails 0.15 but fits 0.4, so cat is 1 and adds 0.34; two perfects, three
        // greats or four goods reach 1.
        var cat = Array.FindIndex(categories, c => Mathf.Abs(value) <= c);
        if (cat < 0)
        {
            // A miss gets 3, which only the panel reads; it adds no progress.
            cat = 3;
        }
        else
        {
            player.endDigProgress = Mathf.Min(1, player.endDigProgress + shares[cat]);
        }

        DOVirtual.Float(player.digProgress, player.endDigProgress, 0.2f, (f) => player.digProgress = f);

        OnDigAction?.Invoke();
        hole.MakeBig();
        digPanel.OnStoppedCategory(cat);

        // Tests endDigProgress, not the tweened digProgress, so the finish does not wait for the
        // 0.2 s tween.
        if (player.endDigProgress >= 1)
        {
            Finish();
        }
    }

    void Finish()
    {
        digPanel.Hide();

        var cell = Map.instance.GetCell(cellPos);
        cell.dug = true;
        Map.instance.OnHoleDug?.Invoke(cellPos);

        if (cell.egg)
        {
            Instantiate(GameController.instance.eggs.Random(), transform.position, Quaternion.identity).Setup(player);
        }
        else
        {
            Instantiate(GameController.instance.arrow, transform.position, Quaternion.identity).Setup();
        }

        player.Jump(hole.DisableMask);
    }
}
