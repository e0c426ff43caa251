/*
 * A hole sprite with its sprite mask. It starts small; MakeBig picks, only once, a random sprite
 * and matching mask, and DisableMask turns the mask's object off.
 */
using UnityEngine;

public class Hole : MonoBehaviour
{
    public SpriteMask mask;
    public Sprite small;
    public Sprite[] sprites;
    public Sprite[] masks;
    public SpriteRenderer sr;

    public bool isBig;

    private void Awake()
    {
        sr.sprite = small;
    }

    public void MakeBig()
    {
        if (isBig)
        {
            return;
        }

        isBig = true;

        // The same index is used for both arrays, so masks must be at least as long as sprites and
        // in matching order.
        var i = UnityEngine.Random.Range(0, sprites.Length);

        sr.sprite = sprites[i];
        mask.sprite = masks[i];
    }

    public void DisableMask()
    {
        mask.gameObject.SetActive(false);
    }
}
