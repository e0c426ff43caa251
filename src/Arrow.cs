/*
 * Points an eight-way arrow sprite at the nearest egg cell not yet dug, slides it up into view,
 * and shrinks it away after a random delay once that cell is dug. Setup must be called after the
 * Map has its eggs, because it scans the map's cells once.
 */
using DG.Tweening;
using UnityEngine;

public class Arrow : MonoBehaviour
{
    public Sprite[] sprites;
    public SpriteRenderer sr;
    public bool liveUpdate;
    Vector2Int eggCell;
    public void Setup()
    {
        // If no undug egg is found, the cell stays (0,0) and the arrow points at that cell.
        Vector2Int closestCell = Vector2Int.zero;
        float closestDistance = float.MaxValue;
        foreach (var item in Map.instance.GetCells())
        {
            if (item.Value.egg && !item.Value.dug)
            {
                var dist = Vector2.Distance(Map.instance.grid.GetCellCenterWorld(item.Key.ToVector3()), transform.position);

                if (dist < closestDistance)
                {
                    closestDistance = dist;
                    closestCell = item.Key;
                }
            }
        }

        eggCell = closestCell;

        var direction = (Map.instance.grid.GetCellCenterWorld(closestCell.ToVector3()) - transform.position).normalized;

        // The angle is measured from up, counterclockwise positive, and shifted into 0..360.
        // Dividing by 45 and rounding gives an index from 0 to 8. For example, pointing left gives
        // 90, then 270, then index 6. Pointing down gives ±180, then 0 or 360, then index 0 or 8;
        // with eight sprites, 8 wraps to 0.
        var angle = Vector3.SignedAngle(Vector3.up, direction, Vector3.forward);
        angle += 180;

        var index = Mathf.RoundToInt(angle / 45);
        if (index >= sprites.Length)
        {
            index = 0;
        }

        sr.sprite = sprites[index];
        sr.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;

        Animate();

        Map.instance.OnHoleDug += Map_OnHoleDug;
    }

    private void Map_OnHoleDug(Vector3Int cellPos)
    {
        if (cellPos.ToVector2() == eggCell)
        {
            Hide();
        }
    }

    void Hide()
    {
        sr.transform.DOScale(0, 0.25f).SetDelay(UnityEngine.Random.Range(0.1f,0.5f));
    }

    void Animate()
    {
        // Starts one unit below and masked, so it seems to rise out of the ground; the mask
        // interaction is cleared when the slide ends.
        sr.transform.localPosition = Vector3.down;
        sr.transform.DOLocalMoveY(0, 0.25f).OnComplete(() =>
        {
            sr.maskInteraction = SpriteMaskInteraction.None;
        });
    }
}
