/*
 * Drives the dig meter UI. A needle follows the dig controller's value, two fill bars show the
 * player's dig progress, and show and hide pop tweens play with sounds. OnStoppedCategory shows a
 * rating label and plays a sound for each stop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DigPanel : MonoBehaviour
{
    public RectTransform arrow;
    public DigController digController;
    public Image fill;
    public Image underFill;

    public GameObject[] labels;
    public RectTransform labelsParent;

    private void Awake()
    {
        // Starts at zero scale, so it stays invisible until Show.
        transform.localScale = Vector3.zero;
        labelsParent.localScale = Vector3.zero;
    }

    void Update()
    {
        // Maps a value in -1..1 to -90..90 degrees; for example, 0.5 gives (1.5/2)·180 − 90 = 45,
        // a needle tilted counterclockwise.
        var angle = ExtensionMethods.Map(digController.value, -1, 1, -90, 90);
        arrow.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);

        // Stops following the dig controller once endDigProgress reaches 1, so the panel stays put
        // while it hides.
        if (digController.player.endDigProgress < 1)
        {
            transform.position = digController.transform.position;
        }
        fill.fillAmount = digController.player.digProgress;
        underFill.fillAmount = digController.player.endDigProgress;
    }

    public void Show()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        fill.fillAmount = 0;
        underFill.fillAmount = 0;

        Sounds.Play(Sounds.instance.indicatorAppear, transform.position, 1);
    }

    public void Hide()
    {
        transform.DOScale(0, 0.3f).SetEase(Ease.InBack);

        Sounds.Play(Sounds.instance.indicatorHide, transform.position, 1);
    }

    /// <summary>
    /// 0 is perfect, with a shake; 1 is great; 2 is good. Any other value plays no sound and turns
    /// all three labels off. labels needs at least three entries.
    /// </summary>
    public void OnStoppedCategory(int cat)
    {
        if (cat == 0)
        {
            GetComponent<RectTransform>().DOShakePosition(0.4f, 10, 20);
            Sounds.Play(Sounds.instance.perfect, transform.position, 1);
        }
        if (cat == 1)
        {
            Sounds.Play(Sounds.instance.great, transform.position, 1);
        }
        if (cat == 2)
        {
            Sounds.Play(Sounds.instance.good, transform.position, 1);
        }

        for (int i = 0; i < 3; i++)
        {
            labels[i].SetActive(i == cat);
        }

        // Killing the earlier tweens and resetting rotation, scale and position lets rapid stops
        // restart cleanly. The label pops in over 0.2 s, drops from y=163 to 0 after 0.4 s, and
        // shrinks to zero from 0.45 s over 0.1 s.
        labelsParent.DOKill();
        labelsParent.localRotation = Quaternion.identity;
        labelsParent.DORotate(new Vector3(0, 0, UnityEngine.Random.Range(-10f, 10f)), 0.2f).SetEase(Ease.OutQuad);
        labelsParent.localScale = Vector3.zero;
        labelsParent.DOScale(1, 0.2f).SetEase(Ease.OutElastic);
        labelsParent.localPosition = new Vector3(0, 163, 0);
        labelsParent.DOLocalMoveY(0, 0.2f).SetDelay(0.4f).SetEase(Ease.OutQuad);
        labelsParent.DOScale(0, 0.1f).SetDelay(0.45f);
    }
}
