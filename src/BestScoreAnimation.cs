/*
 * Plays a new-best celebration on the return to the menu after a losing endless run. OnGameOver
 * only raises the shouldPlay flag when that run's score beats the stored best. OnBackToMenu then
 * sets the CanvasGroup alpha to zero, consumes the flag, writes the best-score text and starts a
 * coroutine that plays the animations, the sound and the particle bursts.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animation),typeof(AudioSource))]
[Kernel.Priority(950)]
public class BestScoreAnimation : Singleton<BestScoreAnimation>, Kernel.IGameOver, Kernel.IBackToMenu
{
    public bool shouldPlay { get; private set; }

    private Animation anim;
    private AudioSource source;

    [SerializeField] private ParticleSystem[] particles;
    [SerializeField] private Animation newDesignAnim;

    private CanvasGroup canvasGroup;

    [SerializeField] private UnityEngine.UI.Text bestScoreText;

    void Awake()
    {
        anim = GetComponent<Animation>();
        source = GetComponent<AudioSource>();
        canvasGroup = GetComponent<CanvasGroup>();
        shouldPlay = false;
    }

    /// <summary>
    /// Only a Fail in endless mode counts here; once set, the flag stays true until OnBackToMenu
    /// clears it.
    /// </summary>
    public void OnGameOver(Kernel.GameOverType type)
    {
        if (Singleton<Kernel>.i.IsEndless()&&type==Kernel.GameOverType.Fail&& Singleton<Kernel>.i.GetScore()>Singleton<GameCenter>.i.GetScore("Best Score"))
            shouldPlay = true;
    }

    public void OnBackToMenu()
    {
        canvasGroup.alpha = 0;

        if (!shouldPlay)
            return;

        shouldPlay = false;

        if (bestScoreText != null)
            bestScoreText.text = string.Format("<color=#ff8800>{0}</color> {1}", LanguageParser.GetTraduction("New Best:").ToUpper(), Singleton<GameCenter>.i.GetScore("Best Score"));

        StartCoroutine(PopParticles());
    }

    /// <summary>
    /// After a half-second delay it plays the main animation, the optional second animation and the
    /// sound together. It then starts each particle system 0.2 s apart, so with three systems the
    /// last one starts 1.1 s after the coroutine begins.
    /// </summary>
    private IEnumerator PopParticles()
    {
        yield return new WaitForSeconds(0.5f);

        anim.Play();

        if (newDesignAnim != null)
            newDesignAnim.Play();

        source.Play();

        for (int i = 0; i < particles.Length; i++)
        {
            yield return new WaitForSeconds(0.2f);
            particles[i].Play();
        }

    }
}
