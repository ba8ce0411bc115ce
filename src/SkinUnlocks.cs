/*
 * Decides when skins unlock, from play statistics, score thresholds, in-game feats, day streaks,
 * rewarded videos and coin purchases. Kernel events drive the checks: Start replays saved totals
 * silently, and OnGameOver checks per-game and lifetime figures. In endless mode OnHoopPassed
 * checks feats measured since the previous hoop, while LateUpdate tracks rotation, time and height
 * between hoops. Unlocks requested here go through UnlockSkin, which parks a request in
 * uncaughtSkins when it throws so that Skin.OnBackToMenu can apply it later through IsUncaught.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SkinUnlocks : Singleton<SkinUnlocks>, Kernel.INewGame, Kernel.IStartGame, Kernel.IPassHoop, Kernel.IGameOver, Kernel.IContinue, Kernel.IBackToMenu
{
    /// <summary>
    /// Maps a skin name to the alreadyHad flag of an unlock that could not be applied yet.
    /// </summary>
    private Dictionary<string, bool> uncaughtSkins = new Dictionary<string, bool>();

    private bool lastWasContinue;

    private Vector2 lastRotation;
    private float totalRotation;
    private float pizzaTimer;
    private float minHeight;

    /// <summary>
    /// -1 means the value has not yet been read from PlayerPrefs.
    /// </summary>
    private int yellowHoopAdsWatched = -1;

    private void UnlockSkin(string skinName,bool alreadyHad)
    {
        try
        {
            // Skin.Get or any later step may throw. Every unlock also reruns the total-count
            // rules, and that recursion ends because those rules only fire on skins still Locked.
            Skin.Get(skinName).Unlock(alreadyHad);

            CheckTotalSkinUnlocked(alreadyHad);

            if (Singleton<MainMenuPage>.i.IsVisible())
                Singleton<MainMenuPage>.i.Show();
        }
        catch
        {
            try
            {
                // Dictionary.Add throws on a duplicate key and the exception is swallowed, so the
                // first alreadyHad recorded for a skin is kept.
                uncaughtSkins.Add(skinName, alreadyHad);
            }
            catch { }
        }
    }

    public bool IsUncaught(Skin skin)
    {
        try
        {
            // The indexer throws KeyNotFoundException when no unlock is pending, and the catch
            // turns that into false. The entry is not removed, but later Unlock calls return early
            // once the skin is earned.
            skin.Unlock(uncaughtSkins[skin.Name]);
            return true;
        }
        catch
        {
            return false;
        }
    }

    void Start()
    {
        // Passing alreadyHad as true restores skins earned in earlier sessions without the
        // unlocked popup. The total-count check runs last so that it sees those restored skins.
        CheckGamesPlayed(Singleton<Stats>.i.GetGamesPlayed(), true);
        CheckHoopsPassedInEndless(Singleton<Stats>.i.GetTotalHoopsInEndless(), true);
        CheckCompletedChallenges(Challenge.GetCompleteAmount(), true);
        CheckMirrorCompletedChallenges(Challenge.GetMirrorCompleteAmount(), true);
        CheckDayStreak();
        CheckTotalSkinUnlocked(true);
    }

    public void OnGameOver(Kernel.GameOverType type)
    {
        // A game that can still be continued is not over yet, so nothing is checked.
        if (type == Kernel.GameOverType.CanContinue)
            return;

        if(Singleton<Kernel>.i.IsEndless())
        {
            CheckGamesPlayed(Singleton<Stats>.i.GetGamesPlayed(), false);
            CheckHoopsPassedInEndless(Singleton<Stats>.i.GetTotalHoopsInEndless(), false);
            CheckGameSwishes(Singleton<Stats>.i.GetLastSwishes(), false);

            CheckSkinPlays(Skin.SkinType.Ball);
            CheckSkinPlays(Skin.SkinType.Wing);
            CheckSkinPlays(Skin.SkinType.Hoop);

            CheckLastNonSwishHoopStreak(Singleton<Stats>.i.GetLastHighestNonSwishStreak());
        }
        else if (type == Kernel.GameOverType.Success)
        {
            CheckCompletedChallenges(Challenge.GetCompleteAmount(), false);
            CheckMirrorCompletedChallenges(Challenge.GetMirrorCompleteAmount(), false);

            // The challenge named 19 gives wingRainbow only when every one of its hoops was a
            // swish.
            if(Singleton<Kernel>.i.GetChallenge().name=="19")
            {
                if (Singleton<Kernel>.i.GetChallenge().GetHoopCount() == Singleton<Stats>.i.GetLastSwishes())
                    UnlockSkin("wingRainbow", false);
            }
               
        }

        // These two run for every finished game, endless or not, including failed challenges.
        CheckSecondChances(Singleton<Stats>.i.GetSecondChances());
        CheckDayStreak();
    }

    public void CheckScore(int score,bool fromLeaderboard)
    {
        // Thresholds are independent, so one score unlocks every tier it reaches: a score of 60
        // after a continue gives volley, football, hoopWhiteBack and green.
        if (score >= 150)
            UnlockSkin("bowling", fromLeaderboard);
        if (score >= 100)
            UnlockSkin("baseball", fromLeaderboard);
        // Leaderboard replays skip this rule because it depends on the ball selected now.
        if (!fromLeaderboard && score>=75 && Skin.GetSelected(Skin.SkinType.Ball).Name=="watermelon")
            UnlockSkin("wingGreen", false);
        if (score >= 50 && lastWasContinue)
            UnlockSkin("volley", false);
        if (score >= 50)
            UnlockSkin("football", fromLeaderboard);
        if (score >= 25 && lastWasContinue)
            UnlockSkin("hoopWhiteBack", false);
        if (score >= 25)
            UnlockSkin("green", fromLeaderboard);
    }

    private void CheckGamesPlayed(int gamesPlayed,bool alreadyHadIt)
    {
        if (gamesPlayed >= 30)
            UnlockSkin("red", alreadyHadIt);
        if (gamesPlayed >= 100)
            UnlockSkin("black", alreadyHadIt);
        if (gamesPlayed >= 200)
            UnlockSkin("moon", alreadyHadIt);
    }

    private void CheckHoopsPassedInEndless(int hoops,bool alreadyHadIt)
    {
        if (hoops >= 1000)
            UnlockSkin("poolball", alreadyHadIt);
        if (hoops >= 2000)
            UnlockSkin("watermelon", alreadyHadIt);
    }

    public void CheckHighestHoopStreak(int hoops,bool fromLeaderboard)
    {
        if (hoops >= 3)
            UnlockSkin("yellow", fromLeaderboard);
        if (hoops >= 30)
            UnlockSkin("cd", fromLeaderboard);
        if (hoops >= 50)
            UnlockSkin("hoopPinkBack", fromLeaderboard);
    }

    public void CheckHighestSwishStreak(int highestSwishStreak,bool fromLeaderboard)
    {
        if (highestSwishStreak >= 3)
            UnlockSkin("purple", fromLeaderboard);
        if (highestSwishStreak >= 10)
            UnlockSkin("pink", fromLeaderboard);
        if (highestSwishStreak >= 15)
        {
            UnlockSkin("white", fromLeaderboard);
            UnlockSkin("poker", fromLeaderboard);
        }
        if (highestSwishStreak >= 25)
            UnlockSkin("wingRed", fromLeaderboard);
    }

    private void CheckCompletedChallenges(int completed,bool alreadyHadIt)
    {
        if (completed >= 15)
            UnlockSkin("blue",alreadyHadIt);
        if (completed >= 30)
            UnlockSkin("rainbow", alreadyHadIt);
        if (completed >= 51)
            UnlockSkin("yinyang", alreadyHadIt);
    }

    private void CheckMirrorCompletedChallenges(int completed, bool alreadyHadIt)
    {
        if (completed >= 51)
            UnlockSkin("fdban", alreadyHadIt);
    }

    void LateUpdate()
    {
        // Vector2.Angle gives an unsigned angle of 0 to 180 degrees, so turning in either
        // direction adds up. This runs even outside Play, unlike the timer and height tracking
        // below.
        totalRotation += Vector2.Angle(lastRotation, Singleton<Dunky>.i.transform.right);
        lastRotation = Singleton<Dunky>.i.transform.right;

        if (Singleton<Kernel>.i.GetState() != Kernel.State.Play)
            return;

        pizzaTimer += Time.deltaTime;

        CheckDunkyHeight();
    }

    public void OnGameStarted()
    {
        totalRotation = 0;
        lastRotation = Singleton<Dunky>.i.transform.right;

        pizzaTimer = 0;
        minHeight = 0;
    }

    public void OnContinue()
    {
        // lastWasContinue stays set for the rest of the run and is cleared by a new game or a
        // return to the menu; rotation tracking restarts from the current facing.
        lastWasContinue = true;

        totalRotation = 0;
        lastRotation = Singleton<Dunky>.i.transform.right;
    }

    public void OnHoopPassed(int swish)
    {
        if (!Singleton<Kernel>.i.IsEndless())
            return;

        // A single hoop with a swish value of 4 or more also unlocks purple.
        if (swish >= 4)
            UnlockSkin("purple", false);

        CheckDeltaRotationSinceLastHoop();
        CheckTimeSinceLastHoop();
        CheckMinDunkyHeight();
    }

    private void CheckDeltaRotationSinceLastHoop()
    {
        if (!Singleton<Kernel>.i.IsEndless())
            return;

        // 1800 degrees is five full turns between two hoops; the total is then cleared for the
        // next gap.
        if (totalRotation >= 1800)
            UnlockSkin("earth", false);

        totalRotation = 0;
    }

    private void CheckTimeSinceLastHoop()
    {
        // Fires after more than 8 seconds since the previous hoop or the game start; the timer
        // only advances while playing.
        if (pizzaTimer > 8)
            UnlockSkin("pizza", false);

        pizzaTimer = 0;
    }

    private void CheckTotalSkinUnlocked(bool alreadyHad)
    {
        int unlocked = Skin.GetUnlockedSkinAmount();
        int unlockedMystery = Skin.GetUnlockedMysterySkinAmount();

        try
        {
            // Only skins still Locked qualify, so Hidden skins and skins already earned are
            // skipped; any exception from Skin.Get is swallowed.
            if (unlocked >= 15 && Skin.Get("beachball").GetState() == Skin.State.Locked)
                UnlockSkin("beachball", alreadyHad);

            if (unlocked >= 25 && Skin.Get("hoopBlueBack").GetState() == Skin.State.Locked)
                UnlockSkin("hoopBlueBack", alreadyHad);

            if (unlockedMystery >= 2 && Skin.Get("hoopBlackBack").GetState() == Skin.State.Locked)
                UnlockSkin("hoopBlackBack", alreadyHad);
        }
        catch { }
    }

    private void CheckDayStreak()
    {
        // Works on the day of the month. A last-seen day of 14 and today 15 gives a delta of 1 and
        // adds to the streak. A gap of two or more resets it to 1, and the same day leaves it
        // unchanged.
        int delta = DateTime.Now.Day;
        delta -= PlayerPrefs.GetInt("Day", 0);

        if (delta > 1)
            PlayerPrefs.SetInt("Day Streak", 1);
        else if (delta == 1)
        {
            int streak = PlayerPrefs.GetInt("Day Streak", 1);
            streak += 1;

            PlayerPrefs.SetInt("Day Streak", streak);

            // Only the step that reaches exactly 7 unlocks hypnotic.
            if (streak == 7)
                UnlockSkin("hypnotic", false);
        }

        PlayerPrefs.SetInt("Day", DateTime.Now.Day);
    }

    public int GetDayStreak()
    {
        return PlayerPrefs.GetInt("Day Streak", 1);
    }

    public void OnNewGame()
    {
        lastWasContinue = false;
    }

    public void OnBackToMenu()
    {
        lastWasContinue = false;
    }

    public int GetAdsWatchedForYellowHoop()
    {
        if (yellowHoopAdsWatched < 0)
            yellowHoopAdsWatched =  PlayerPrefs.GetInt("Ads For Yellow Hoop", 0);

        return yellowHoopAdsWatched;
    }

    public void WatchVideo()
    {
        // Without a loaded video nothing is counted or unlocked.
        if (!Ads.i.HasRewardedVideoAvailable())
        {
            EasyMobile.MobileNativeAlert.ShowOneButtonAlert(LanguageParser.GetTraduction("Video loading failed"), LanguageParser.GetTraduction("We could not load any video ad. Please connect to the Internet or wait a few seconds."), LanguageParser.GetTraduction("OK"));
            return;
        }

        // The tennis skin needs one video. Any other skin on the page advances the yellow hoop
        // counter, which unlocks that skin at 5.
        if (Singleton<SkinHowToUnlockPage>.i.GetCurrentSkin().Name == "tennis")
        {
            Singleton<SkinHowToUnlockPage>.i.Hide();
            UnlockSkin("tennis",false);
            Singleton<SkinsPage>.i.Show();
        }
        else
        {
            yellowHoopAdsWatched = GetAdsWatchedForYellowHoop() + 1;
            PlayerPrefs.SetInt("Ads For Yellow Hoop", yellowHoopAdsWatched);

            if (yellowHoopAdsWatched >= 5)
            {
                Singleton<SkinHowToUnlockPage>.i.Hide();
                UnlockSkin("hoopYellowBack", false);
                Singleton<SkinsPage>.i.Show();
            }
            else
                Singleton<SkinHowToUnlockPage>.i.Refresh();        
        }

        // The ad starts only after the counter or unlock above has been applied.
        Ads.i.WatchVideo();
    }

    public int GetSkinsPlay()
    {
        string skinsPlayed = PlayerPrefs.GetString("Skins played", string.Empty);
        if (skinsPlayed.Length == 0)
            return 0;

        // An empty string would split into one empty item, so it is handled above as 0.
        return skinsPlayed.Split('|').Length;
    }

    private void CheckSkinPlays(Skin.SkinType type)
    {
        Skin skin = Skin.GetSelected(type);
        if (skin == null)
            return;

        string name = skin.Name;
        // Default skins are not counted toward the played-skins collection.
        if (name == "normal" || name == "wing" || name == "hoopBack")
            return;

        string skinsPlayed = PlayerPrefs.GetString("Skins played", string.Empty);

        string[] previousSkins = skinsPlayed.Split('|');
        if (previousSkins == null || (previousSkins.Length == 1 && previousSkins[0].Length == 0))
        {
            PlayerPrefs.SetString("Skins played", name);
            return;
        }
        
        // Rebuilds the list with the current skin first and any earlier copy of it dropped: stored
        // red|moon played with moon gives moon|red and an amount of 2.
        string newSkins = name;
        int amount = 1;
        foreach (string skinName in previousSkins)
        {
            if (skinName != name)
            {
                amount++;
                newSkins += string.Format("|{0}", skinName);
            }
        }

        PlayerPrefs.SetString("Skins played", newSkins);

        // More than 11 means at least 12 distinct non-default skins have been played.
        if(amount > 11)
            UnlockSkin("smiley", false);
    }

    private void CheckDunkyHeight()
    {
        // Only values below zero are recorded, since minHeight starts at 0 on each new game; a
        // continue does not reset it.
        if (Singleton<Dunky>.i.transform.position.y < minHeight)
            minHeight = Singleton<Dunky>.i.transform.position.y;
    }

    private void CheckMinDunkyHeight()
    {
        // The low point may have been reached at any time earlier in the game, not just since the
        // last hoop.
        if (minHeight <= -8.5f)
            UnlockSkin("buoy", false);
    }

    private void CheckGameSwishes(int swishes,bool alreadyHadIt)
    {
        // Per-game swishes repeat the streak rules for poker and wingRed; hoopGreenBack also needs
        // the watermelon ball selected.
        if (swishes >= 15)
            UnlockSkin("poker", alreadyHadIt);

        if (swishes >= 25)
            UnlockSkin("wingRed", alreadyHadIt);

        if(!alreadyHadIt && swishes>=25&&Skin.GetSelected(Skin.SkinType.Ball).Name=="watermelon")
            UnlockSkin("hoopGreenBack", false);
    }

    private void CheckLastNonSwishHoopStreak(int nonSwish)
    {
        if (nonSwish >= 20)
            UnlockSkin("wingPink", false);
    }

    private void CheckSecondChances(int secondChances)
    {
        if (secondChances >= 10)
            UnlockSkin("wingBlue", false);
    }

    public void CheckHoopBounces(int bounces)
    {
        if (Singleton<Kernel>.i.IsEndless() && bounces >= 5)
            UnlockSkin("wingOrange", false);
    }

    public void BuyWithCoins()
    {
        int price = Singleton<SkinHowToUnlockPage>.i.GetCurrentSkin().GetCoinsCost();
        // Too few coins opens the shop instead; otherwise the skin is unlocked before the coins
        // are taken.
        if (Singleton<CollectableCenter>.i.GetCoins()<price)
            Singleton<ShopPage>.i.Show();
        else
        {
            UnlockSkin(Singleton<SkinHowToUnlockPage>.i.GetCurrentSkin().Name, false);
            Singleton<CollectableCenter>.i.Pay(price);
            Singleton<SkinHowToUnlockPage>.i.Hide();
            Singleton<SkinsPage>.i.Show();
        }
    }
}
