/*
 * Launches an egg from the player in a jump arc. The visual child's height is animated separately
 * while the root slides 1.5 units in a random direction, and time slows briefly just before
 * landing. On landing it spawns a Digglet for the player and swaps the egg for two shell halves
 * that fly apart, spin and fade. It then adds the spawn VFX and a screen shake.
 */
using DG.Tweening;
using UnityEngine;

public class Egg : MonoBehaviour
{
    public Digglet diggletPrefab;
    public Transform visual;

    public SpriteRenderer partTop;
    public SpriteRenderer partBot;

    Player player;
    /// <summary>
    /// Vertical offset of the visual child, apart from the ground position; Update writes it every
    /// frame.
    /// </summary>
    float height;

    public void Setup(Player _player)
    {
        player = _player;
        Spawn();
    }

    private void Update()
    {
        UpdateVisualHeight();
    }

    void UpdateVisualHeight()
    {
        visual.localPosition = visual.localPosition.SetY(height);
    }

    void Spawn()
    {
        transform.position = player.transform.position;

        // Starts from the player's drawn height, so the egg leaves from where the sprite appears.
        height = player.visual.localPosition.y;
        UpdateVisualHeight();

        Sounds.Play(Sounds.instance.eggFlyOut, transform.position, 1);

        // Rises to jumpHeight with OutQuad and falls to 0 with InQuad. The DOMove below uses the
        // summed durations, so the horizontal and vertical motion end together at OnLanded.
        DOTween.Sequence()
            .Append(
            DOVirtual.Float(height, player.ps.jumpHeight, player.ps.jumpDurationUp, (f) => height = f).SetEase(Ease.OutQuad))
            .Append(
            DOVirtual.Float(player.ps.jumpHeight, 0, player.ps.jumpDurationDown, (f) => height = f).SetEase(Ease.InQuad))
            .OnComplete(OnLanded);

        // The random point is normalized and scaled, so the landing spot is 1.5 units away.
        var dir = (Vector3)UnityEngine.Random.insideUnitCircle;
        dir /= dir.magnitude;
        dir *= 1.5f;

        transform.DOMove(transform.position + dir, player.ps.jumpDurationUp + player.ps.jumpDurationDown).SetEase(Ease.Linear);

        // 0.1 s before landing, the timescale drops to 0.2; after a 0.2 s delay it ramps back to 1
        // over 0.4 s.
        DOVirtual.DelayedCall(player.ps.jumpDurationUp + player.ps.jumpDurationDown - 0.1f /*Scripted because animation, i'm sorry*/, () =>
        {
            TimescaleController.instance.timescale = 0.2f;
            DOVirtual.Float(0.2f, 1f, 0.4f, (f) => TimescaleController.instance.timescale = f).SetDelay(0.2f);
        });
    }

    void OnLanded()
    {
        Instantiate(diggletPrefab, transform.position, Quaternion.identity).Setup(player);

        visual.gameObject.SetActive(false);
        partTop.gameObject.SetActive(true);
        partBot.gameObject.SetActive(true);
        partTop.transform.DOLocalJump(Vector3.left, 3, 1, 1);
        partBot.transform.DOLocalJump(Vector3.right, 3, 1, 1);
        partTop.DOFade(0, 0.5f).SetDelay(0.5f);
        partBot.DOFade(0, 0.5f).SetDelay(0.5f);
        // FastBeyond360 allows the full 1000 degrees, about 2.8 turns, instead of the shortest
        // path.
        partTop.transform.DOLocalRotate(Vector3.forward * 1000, 1, RotateMode.FastBeyond360);
        partBot.transform.DOLocalRotate(Vector3.back * 1000, 1, RotateMode.FastBeyond360);

        Instantiate(player.spawnVFX, transform.position, Quaternion.identity);

        CameraController.instance.Screenshake(0.6f);
    }
}
