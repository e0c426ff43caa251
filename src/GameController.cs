/*
 * Scene-wide controller reached through a static instance. Escape quits, R reloads the scene at
 * build index 0, and F1 toggles the music. HideLogo slides the logo away once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public Egg[] eggs;
    public Hole hole;
    public Arrow arrow;

    public SpriteRenderer vfxFade;

    public RectTransform logo;


    bool logoHidden = false;
    public AudioSource music;

    public static GameController instance;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) { Application.Quit(); }

        // Reloading the scene rebuilds all of its objects, and each one sets its static instance
        // again in Awake.
        if (Input.GetKeyDown(KeyCode.R)) { SceneManager.LoadScene(0); }

        if (Input.GetKeyDown(KeyCode.F1))
        {
            if (music.isPlaying)
            {
                music.Pause();
            }
            else
            {
                music.Play();
            }
        }
    }

    public void HideLogo()
    {
        // The flag ensures that repeated calls start only one slide tween.
        if (logoHidden)
        {
            return;
        }

        logoHidden = true;
        logo.DOLocalMoveY(1100, 0.4f).SetEase(Ease.InBack);
    }
}
