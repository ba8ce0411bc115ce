/*
 * Drives the main-menu challenges button: a fill bar for the share of challenge goals completed,
 * and a pin with the count of challenges not yet announced. The pin appears on load once the
 * announcement flag in PlayerPrefs is set. It can also appear on the first page show after more
 * than two games played, which sets that flag. SetChecked hides the pin and marks every challenge
 * as announced.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengesMenuButton : Page<MainMenuPage>.Element, Kernel.ILoadProgression
{
    [SerializeField] private Image progressionBar, pin;
    [SerializeField] private Text pinCount;

    public void OnLoadProgression()
    {
        ChallengeParser.LoadChallenges();

        if (PlayerPrefs.GetInt("Announced Challenges", 0)>0)
        {
            int unannouncedAmount = 0;
            foreach (Challenge challenge in Multiton<Challenge>.Enumerate())
            {
                if (!challenge.HasBeenAnounced())
                    unannouncedAmount++;
            }

            pinCount.text = unannouncedAmount.ToString();
            if (unannouncedAmount> 0)
            {
                pin.enabled = true;
                pinCount.enabled = true;
            }
        }

        // Runs the page-shown refresh as well, so the bar is filled on load without waiting for
        // the page to open.
        OnPageShown();
    }

    public override void OnPageShown()
    {
        int nChallenges = 0;
        int nCompleted = 0;
        foreach (Challenge challenge in Multiton<Challenge>.Enumerate())
        {
            // Each challenge has a normal and a mirror goal, so it counts twice: 10 challenges
            // with 7 normal and 3 mirror completions give 10 / 20 = 0.5.
            nChallenges+=2;
            if (challenge.IsComplete())
                nCompleted++;
            if (challenge.IsMirrorComplete())
                nCompleted++;
        }

        SetProgression(nCompleted * 1f / nChallenges);

        SetUnannounced();
    }

    private void SetProgression(float ratio)
    {
        // A zero ratio hides the bar instead of showing an empty fill.
        if(ratio<=0)
        {
            progressionBar.enabled = false;
            return;
        }
        progressionBar.enabled = true;
        progressionBar.fillAmount = ratio;
        progressionBar.color = ProgressionBar.SampleColor(ratio);
    }

    private void SetUnannounced()
    {
        if (PlayerPrefs.GetInt("Announced Challenges", 0) == 0 && Singleton<Stats>.i.GetGamesPlayed() > 2)
        {
            PlayerPrefs.SetInt("Announced Challenges", 1);
            PlayerPrefs.Save();

            int unannouncedAmount = 0;
            foreach (Challenge challenge in Multiton<Challenge>.Enumerate())
            {
                if (!challenge.HasBeenAnounced())
                    unannouncedAmount++;
            }

            pinCount.text = unannouncedAmount.ToString();
            if (unannouncedAmount > 0)
            {
                pin.enabled = true;
                pinCount.enabled = true;
            }
        }
    }

    public void SetChecked()
    {
        pin.enabled = false;
        pinCount.enabled = false;

        foreach (Challenge challenge in Multiton<Challenge>.Enumerate())
            challenge.SetAnounced();

        PlayerPrefs.SetInt("Mirror Announced",1);
        PlayerPrefs.Save();
    }
}
