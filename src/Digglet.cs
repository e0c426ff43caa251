/*
 * A follower creature hatched from an egg. Setup registers it with the Player, takes its follow
 * target and pops it in on the UI sorting layer. After a 0.5 s spawn delay, FixedUpdate walks its
 * rigidbody toward the target until it is within the player's follow distance. It swaps between
 * the idle and moving clips only on changes and hops the sprite while it walks.
 */
using DG.Tweening;
using UnityEngine;

public class Digglet : MonoBehaviour
{
    bool spawning = true;
    public SpriteAnimator spriteAnimator;
    bool moving;
    public SpriteAnimator.Anim animIdle;
    public SpriteAnimator.Anim animMoving;
    Player player;
    Transform target;

    Rigidbody2D rb;

    Vector2 direction;
    SpriteRenderer sr;

    Tween jumpTween;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        sr = spriteAnimator.GetComponent<SpriteRenderer>();
    }

    public void Setup(Player _player)
    {
        player = _player;
        target = player.GetTargetForDigglet();
        player.AddDigglet(this);
        spriteAnimator.SetAnim(animIdle);

        sr.transform.localScale = Vector3.zero;
        sr.sortingLayerName = "UI";
        sr.sortingOrder = 40;
        sr.transform.DOScale(1, 0.25f);
        // Passing false makes the delay follow the timescale, so slow motion lengthens it. Its
        // OnComplete restores the normal sorting after spawning ends.
        DOVirtual.DelayedCall(0.5f, () => spawning = false, false).OnComplete(() => { sr.sortingLayerName = "Default"; sr.sortingOrder = 0; });
    }

    void FixedUpdate()
    {
        if (target == null)
        {
            return;
        }

        if (spawning)
        {
            return;
        }

        // The moving flag limits SetAnim calls to transitions between walking and standing.
        if (Vector2.Distance(target.position.ToVector2(), rb.position) <= player.ps.diggletDistance)
        {
            if (moving)
            {
                moving = false;
                spriteAnimator.SetAnim(animIdle);
            }

            return;
        }

        if (!moving)
        {
            moving = true;
            spriteAnimator.SetAnim(animMoving);
        }

        var dir = target.position.ToVector2() - rb.position;
        // Per physics step it moves speed × fixedDeltaTime; for example, speed 4 at 0.02 s moves
        // 0.08 units.
        var move = dir.normalized * player.ps.diggletSpeed * Time.fixedDeltaTime;

        direction = move.normalized;
        sr.flipX = direction.x < 0;

        rb.MovePosition(rb.position + move);

        // A new hop starts only after the last one ends. SetAutoKill(false) keeps the tween alive
        // so IsPlaying can be checked, and the old tween is killed before it is replaced. The
        // random duration varies the hop length.
        if (jumpTween == null || !jumpTween.IsPlaying())
        {
            jumpTween?.Kill();
            jumpTween = sr.transform.DOLocalJump(Vector3.zero, 0.2f, 1, UnityEngine.Random.Range(0.18f, 0.22f)).SetAutoKill(false);
        }
    }
}
