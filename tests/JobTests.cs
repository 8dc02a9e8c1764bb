/*
 * Exercises each job a player can do, end to end through the Play helper. Each test starts from
 * cleared PlayerPrefs plus any given ones, drives the host with button commands, key presses and
 * waits, then checks the singleton controllers, popups, PlayerPrefs and captured console output.
 * Play.Start seeds the game's random generator so boards repeat. A few tests reseed Utillib's
 * random afterwards to force one board or one roll. GameTest fails any run that writes "Exception"
 * to standard error, and tests run one at a time because they all share the same static singletons
 * and PlayerPrefs.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>One short test for each job, through the host.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Expression-bodied, so it reads the instance again on each access and follows the new popup
    /// controller after a scene reload.
    /// </summary>
    static PopupControl Popups => PopupControl.Instance;

    [Fact]
    public void Start_LoadsHomeSceneWithTheLoadingSceneKept()
    {
        Play.Start();

        Assert.True(HomeControl.Instance != null);
        // A fillAmount of 1 means the loading bar reached its end before Home came up.
        Assert.Equal(1f, LoadScene.Instance.progressBar.fillAmount);
        // The services built in the Loading scene are still alive after the switch to Home.
        Assert.True(GameConfig.Instance != null && Database.Instance != null && EffectsSound.Instance != null);
        Assert.True(UnityAds.Instance != null && AdMobAds.Instance != null && PurchaserManager.Instance != null);

        // A second copy of the Loading scene destroys its duplicates and leaves the kept ones in place.
        Database database = Database.Instance;
        GameConfig config = GameConfig.Instance;
        // Loading the Loading scene again and waiting two seconds gives its duplicate singletons
        // time to destroy themselves.
        LoadScene.Instance.StartScene("Loading");
        Play.Do("wait 2");
        // Assert.Same checks reference identity, so a fresh Database replacing the kept one fails
        // here even if its data matched.
        Assert.Same(database, Database.Instance);
        Assert.Same(config, GameConfig.Instance);
    }

    [Fact]
    public void Home_AnimatesTheButtonsInAndShowsTheTotalScoreOfAllLevels()
    {
        // Two level scores are stored under their "Level n" keys; Home must show their sum, 100 +
        // 50 = 150.
        Play.Start(("Level 1", 100), ("Level 7", 50));

        HomeControl home = HomeControl.Instance;
        // A scale of at least 1 means the Play button's grow-in has reached full size.
        Assert.True(home.btnPlay.transform.localScale.x >= 1);
        Assert.True(home.bgGroupLeft.gameObject.activeSelf && home.bgGroupRight.gameObject.activeSelf);
        Assert.Equal("150", home.txtTotalScore.text);
    }

    [Fact]
    public void Exit_EscapeOrExitOpensThePopupWhoseYesQuits()
    {
        Play.Start();
        // Escape and the Exit button open the same popup, and No closes it again.
        Play.Do("key Escape");
        Assert.True(Popups.popupExit.activeSelf);
        Play.Do("PopupControl.NoExitClick");
        Assert.False(Popups.popupExit.activeSelf);

        Play.Do("HomeControl.ExitClick");
        Assert.True(Popups.popupExit.activeSelf);
        // Printed captures what Yes writes to the console, which must include the "[quit]" marker.
        Assert.Contains("[quit]", Play.Printed("PopupControl.YesExitClick"));
    }

    [Fact]
    public void SoundAndMusic_SwapTheIconsSaveAndMute()
    {
        Play.Start();
        MediaControl media = MediaControl.Instance;
        // The third AudioSource on the effects object is the one this test checks for music
        // playback.
        AudioSource music = EffectsSound.Instance.GetComponents<AudioSource>()[2];

        // The default of 1 makes a missing key read as on, so reading 0 proves the click saved the
        // off state.
        Play.Do("HomeControl.SoundClick");
        Assert.Same(media.soundOff, media.sound.sprite);
        Assert.Equal(0, PlayerPrefs.GetInt(MediaControl.KEY_SOUND, 1));
        // With sound already off, the Music click must not play the button-click effect.
        Assert.DoesNotContain("buttonClick", Play.Printed("HomeControl.MusicClick"));
        Assert.Same(media.musicOff, media.music.sprite);
        Assert.Equal(0, PlayerPrefs.GetInt(MediaControl.KEY_MUSIC, 1));
        Assert.False(music.isPlaying);

        // A second Music click swaps the icon back and restarts the music source.
        Play.Do("HomeControl.MusicClick");
        Assert.Same(media.musicOn, media.music.sprite);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void Play_OpensTheGameAtTheSavedLevel()
    {
        // The saved LEVEL pref, not level 1, decides which level opens.
        Play.StartLevel(("LEVEL", 3));

        Assert.Equal("Level 3", GameUIControl.Instance.txtLevel.text);
    }

    [Fact]
    public void Play_FromLevel25OffersAReplayFromLevel1()
    {
        // Winning level 24 saves 25 (see the all-levels test below), so a saved 25 makes Play
        // offer the replay popup instead of a board.
        Play.Start(("LEVEL", 25));
        Play.Do("HomeControl.PlayClick");
        Assert.True(Popups.popupReplay.activeSelf);

        // Replay-all resets the saved level to 1, and after three seconds the game screen shows
        // Level 1.
        Play.Do("PopupControl.ReplayAllLevelClick", "wait 3");
        Assert.Equal(1, GameConfig.Instance.GetLevelSave());
        Assert.Equal("Level 1", GameUIControl.Instance.txtLevel.text);
    }

    [Fact]
    public void Board_PairsInABorderRingRevealedThenTargetThenCountdown()
    {
        Play.Start();
        // This first board has no move: it is reshuffled, and revealed all the same.
        Utillib.Instance.random = new System.Random(13);
        // The reshuffle of the moveless board shows up in the captured output as the swap
        // booster's sound.
        Assert.Contains("boosterSwap", Play.Printed("HomeControl.PlayClick", "wait 1"));

        string[] board = Play.Board();
        // The 6 by 6 matrix keeps an empty one-tile ring: rows 0 and 5 are blank, and each inner
        // row is '.', four tiles, '.'.
        Assert.Equal(new[] { "......", "......" }, new[] { board[0], board[5] });
        Assert.All(board.Skip(1).Take(4), row => Assert.Matches(@"^\.[A-Z]{4}\.$", row));
        // Every key occurs an even number of times, so each of the 16 tiles has a partner, making
        // 8 pairs.
        Assert.All(string.Concat(board).Where(c => c != '.').GroupBy(c => c), key => Assert.Equal(0, key.Count() % 2));
        // Scale 1 on every tile means the reveal finished within the one-second wait.
        Assert.All(Play.Matrix.Cast<Item>().Where(i => i != null), item => Assert.Equal(1f, item.transform.localScale.x));
        Assert.True(Popups.popupTarget.activeSelf);
        // The target popup shows level 1's target, and the countdown bar stays full while it is
        // up.
        Assert.Equal("8000", Popups.txtTargetScore.text);
        Assert.Equal(1f, GameUIControl.Instance.GetAmount());

        // One second later the popup is gone and the bar has started to drain.
        Play.Do("wait 1");
        Assert.False(Popups.popupTarget.activeSelf);
        Assert.True(GameUIControl.Instance.GetAmount() < 1);
    }

    [Fact]
    public void Match_RemovesTheJoinedPairScoresAndSearchesTheNextHint()
    {
        Play.StartLevel();
        ArrayList hint = GameControl.Instance.listSuggest;
        // The hint path runs from one tile to its partner, with any bends between, so only its
        // ends are tiles.
        Point first = (Point)hint[0], last = (Point)hint[hint.Count - 1];

        Play.MatchHint();

        Assert.Null(Play.Matrix[first.rowIndex, first.columnIndex]);
        Assert.Null(Play.Matrix[last.rowIndex, last.columnIndex]);
        // Level 1 starts with 16 tiles, and one match leaves 14.
        Assert.Equal(14, GameControl.Instance.CountItem);
        Assert.True(GameControl.Instance.ScoreOfLevel > 0);
        Assert.Equal("" + GameControl.Instance.ScoreOfLevel, GameUIControl.Instance.txtScore.text);
        ArrayList next = GameControl.Instance.listSuggest;
        // A new list object shows the hint search ran again after the match; its first point must
        // still hold a tile.
        Assert.NotSame(hint, next);
        Assert.NotNull(Play.Matrix[((Point)next[0]).rowIndex, ((Point)next[0]).columnIndex]);
    }

    [Fact]
    public void Win_SavesTheLevelUpStarsAndScoreAndOffersX2Boosters()
    {
        Play.StartLevel();
        Play.WinLevel();

        // Winning level 1 saves 2 as the next level to open.
        Assert.Equal(2, GameConfig.Instance.GetLevelSave());
        Assert.True(Popups.popupWin.gameObject.activeSelf);
        int stars = GameControl.Instance.StarOfLevel;
        Assert.InRange(stars, 1, 3);
        // Earned stars are the popup star images at full alpha; their count must equal
        // StarOfLevel.
        Assert.Equal(stars, Popups.popupWin.star.Count(s => s.color.a == 1));
        // levels[0] is level 1's record, and it must now hold this run's score.
        Assert.Equal(GameControl.Instance.ScoreOfLevel, GameConfig.Instance.levels[0].Score);
        Assert.Equal("Score : " + GameControl.Instance.ScoreOfLevel, Popups.popupWin.txtScoreWin.text);

        string printed = Play.Printed("Win.X2SearchWinClick", "Win.X2SwapWinClick");
        // Each x2 button plays one rewarded ad. Splitting on the marker gives one more piece than
        // it has occurrences, so 2 occurrences means one ad per click.
        Assert.Equal(2, printed.Split("[ad] AdMob RewardedAd").Length - 1);
        Assert.Equal((4, 4), (Database.Instance.SuggestCount, Database.Instance.SwapCount));
        // The x2 search button hides once claimed.
        Assert.False(Popups.popupWin.btnX2SearchWin.activeSelf);
    }

    [Fact]
    public void Win_AfterLevel24ShowsTheAllLevelsPopup()
    {
        // Level 24 is treated as the last: winning it and pressing Next opens the all-levels popup
        // instead of a new board.
        Play.StartLevel(("LEVEL", 24));
        Play.WinLevel();
        Play.Do("Win.NextWinClick");

        Assert.True(Popups.popupWinAll.activeSelf);
        Play.Do("PopupControl.MenuClick", "wait 1");
        Assert.True(HomeControl.Instance != null);
    }

    [Fact]
    public void Countdown_DropsStarsAlertsThenOffersOneContinueThenFails()
    {
        Play.StartLevel();
        GameUIControl ui = GameUIControl.Instance;
        AudioSource alert = EffectsSound.Instance.GetComponents<AudioSource>()[1];

        // Past half the countdown the third star fades out while the second stays; the 0.5 and 0.3
        // thresholds are in RuleTests.
        Play.Do("wait 32");
        Assert.Equal(0f, ui.starOnProgressBar[2].color.a);
        Assert.Equal(1f, ui.starOnProgressBar[1].color.a);
        // After 13 more seconds the countdown text turns the alert colour, but the alert sound
        // starts only after 4 seconds beyond that.
        Play.Do("wait 13");
        Assert.Equal(ui.colorAlert, ui.txtCountTime.color);
        Assert.False(alert.isPlaying);
        Play.Do("wait 4");
        Assert.True(alert.isPlaying);

        // When the bar runs out, the continue popup appears instead of the failed popup.
        Play.Do("wait 10");
        Assert.True(Popups.popupContinue.activeSelf);
        // Paused while the bar refills for the continue: the refill waits for Resume too.
        Popups.ContinueClick(Popups.gameObject);
        // Advancing 0.4 seconds makes the pause land while the continue refill is still running.
        PlayerLoop.Run(0.4f);
        Play.Do("GameUIControl.PauseClick");
        float refilling = ui.GetAmount();
        Play.Do("wait 3");
        // The amount sampled while paused must not move over three seconds.
        Assert.Equal(refilling, ui.GetAmount());
        Play.Do("PopupControl.ResumeClick", "wait 0");
        Assert.False(GameControl.Instance.IsGameOver);
        // Once resumed, the refill ends at about half the bar rather than a full one.
        Assert.InRange(ui.GetAmount(), 0.45f, 0.5f);

        // The continue can be used only once, so when the bar empties again the failed popup shows
        // instead.
        Play.Do("wait 30");
        Assert.False(Popups.popupContinue.activeSelf);
        Assert.True(Popups.popupFailed.activeSelf);
        Play.Do("PopupControl.ReplayClick", "wait 3");
        Assert.False(GameControl.Instance.IsGameOver);
        // Unity's == reports a destroyed object as null; Replay rebuilt the game scene and
        // destroyed the old GameUIControl.
        Assert.True(ui == null);
    }

    [Fact]
    public void Boosters_SpendOneEachAndAtZeroOfferAVideoForOneMore()
    {
        // The swap booster starts empty, so the swap click below opens the get-more popup.
        Play.StartLevel(("SWAP", 0));

        Play.Do("GameUIControl.SearchClick");
        // A search spends one booster, 3 down to 2, and also matches the hinted pair, leaving 14
        // tiles.
        Assert.Equal(2, Database.Instance.SuggestCount);
        Assert.Equal(14, GameControl.Instance.CountItem);

        // A second click while the bar refills spends nothing.
        Play.Do("wait 5", "GameUIControl.TimeClick", "GameUIControl.TimeClick", "wait 0.2");
        // Of the two Time clicks only one spent a booster, 3 down to 2.
        Assert.Equal(2, Database.Instance.TimeCount);
        // After five seconds of draining, the refill brings the bar back to near full within 0.2
        // seconds.
        Assert.InRange(GameUIControl.Instance.GetAmount(), 0.95f, 0.99f);

        Play.Do("GameUIControl.SwapClick");
        Assert.True(Popups.popupGetMoreBooster.activeSelf);
        // Watching the video closes the popup and grants one swap.
        Play.Do("PopupControl.WatchVideoGetMoreBoosterClick");
        Assert.False(Popups.popupGetMoreBooster.activeSelf);
        Assert.Equal(1, Database.Instance.SwapCount);

        string[] board = Play.Board();
        Play.Do("GameUIControl.SwapClick");
        Assert.Equal(0, Database.Instance.SwapCount);
        // Spending that swap reshuffles the board, so it no longer matches the snapshot.
        Assert.NotEqual(board, Play.Board());
    }

    [Fact]
    public void Pause_StopsTheCountdownUntilResumeAndLeadsToTheMenu()
    {
        Play.StartLevel();
        Play.Do("GameUIControl.PauseClick");
        Assert.True(Popups.popupPause.activeSelf);
        float left = GameUIControl.Instance.GetAmount();
        Play.Do("wait 5");
        Assert.Equal(left, GameUIControl.Instance.GetAmount());
        // While paused the bar holds its amount and clicks on tiles stay locked.
        Assert.True(EventControl.isLockedClickOnItem);

        Play.Do("PopupControl.ResumeClick");
        Assert.False(Popups.popupPause.activeSelf);
        // After Resume the bar drains again and tiles take clicks.
        Assert.True(GameUIControl.Instance.GetAmount() < left);
        Assert.False(EventControl.isLockedClickOnItem);

        // Paused while the time booster refills the bar: the refill waits for Resume too.
        GameUIControl.Instance.TimeClick(GameUIControl.Instance.gameObject);
        PlayerLoop.Run(0.4f);
        Play.Do("GameUIControl.PauseClick");
        left = GameUIControl.Instance.GetAmount();
        Play.Do("wait 3");
        Assert.Equal(left, GameUIControl.Instance.GetAmount());
        Play.Do("PopupControl.ResumeClick", "wait 1");
        // After Resume and one more second, the bar keeps draining below full.
        Assert.True(GameUIControl.Instance.GetAmount() < 1);

        // Pause, then Menu, leads back to Home.
        Play.Do("GameUIControl.PauseClick", "PopupControl.MenuClick", "wait 1");
        Assert.True(HomeControl.Instance != null);
    }

    [Fact]
    public void NightMode_DimsTheBackgroundAndIsKept()
    {
        Play.StartLevel();
        Play.Do("toggle brightness");
        // The night toggle sets the background alpha to 0.8, compared to three decimals, and saves
        // 1 under NIGHT_MODE.
        Assert.Equal(0.8f, GameUIControl.Instance.background.color.a, 3);
        Assert.Equal(1, PlayerPrefs.GetInt("NIGHT_MODE", 0));

        // Replay rebuilds the game scene, yet the toggle and the dim alpha come back from the
        // saved pref.
        Play.Do("GameUIControl.PauseClick", "PopupControl.ReplayClick", "wait 3");
        Assert.True(GameUIControl.Instance.brightness.isOn);
        Assert.Equal(0.8f, GameUIControl.Instance.background.color.a, 3);
    }

    [Fact]
    public void Leaderboard_SignsInReportsTheTotalScoreAndShowsTheBoard()
    {
        Play.Start(("Level 1", 4321));

        // The leaderboard report carries the total score, here the one stored level score, 4321.
        Assert.Contains("YOUR_LEADERBOARD_ID: 4321", Play.Printed("HomeControl.LeaderBoardClick"));
    }

    [Fact]
    public void Rate_OpensTheStorePage()
    {
        Play.Start();

        // The Rate button prints the store page URL it opens.
        Assert.Contains("[open URL] https://play.google.com/store/apps/details?id=com.example.tilematch",
            Play.Printed("HomeControl.RateClick"));
    }

    [Fact]
    public void RatePopup_OfferedOneInFourFromTheSecondStartUntilRated()
    {
        Play.Start();
        // The rate popup is not offered on the first start.
        Assert.False(Popups.popupRate.activeSelf);
        // Finds the first seed below 100 whose first Next(0, 4) returns 0, the one-in-four roll
        // that offers the popup.
        int seedOfOneInFour = Enumerable.Range(0, 100).First(seed => new System.Random(seed).Next(0, 4) == 0);

        Utillib.Instance.random = new System.Random(seedOfOneInFour);
        Play.Do("PopupControl.MenuClick", "wait 1");
        Assert.True(Popups.popupRate.activeSelf);
        // Rating opens a URL and closes the popup.
        Assert.Contains("[open URL]", Play.Printed("PopupControl.RateClick"));
        Assert.False(Popups.popupRate.activeSelf);

        // The same winning roll again, but once rated the popup is no longer offered.
        Utillib.Instance.random = new System.Random(seedOfOneInFour);
        Play.Do("PopupControl.MenuClick", "wait 1");
        Assert.False(Popups.popupRate.activeSelf);
    }

    [Fact]
    public void Shop_ShowsStorePricesAndGrantsOnlyCompletedPurchases()
    {
        Play.Start();
        Play.Do("HomeControl.ShopClick");
        Popup.ShopManager shop = Popups.popupShop;
        Assert.True(shop.gameObject.activeSelf);
        // The shop shows search sold in packs of 15 and takes the price from the store.
        Assert.Equal("+15", shop.txtTitleItemSearch.text);
        Assert.Equal("$0.99", shop.txtPriceBuySearch.text);
        Assert.True(shop.btnRemoveAds.activeSelf);

        // A declined purchase grants nothing: search stays at its starting 3 and no success popup
        // shows.
        Assert.Contains("declined", Play.Printed("PurchaserManager.BuyProductID buy_search"));
        Assert.Equal(3, Database.Instance.SuggestCount);
        Assert.False(Popups.buySuccess.gameObject.activeSelf);

        UnityPurchasing.CompletePurchaseForTest("buy_search");
        UnityPurchasing.CompletePurchaseForTest("buy_swap");
        UnityPurchasing.CompletePurchaseForTest("buy_time");
        // Completed purchases add to the starting 3 of each booster: 3 + 15 = 18 search, 3 + 15 =
        // 18 swap, 3 + 5 = 8 time.
        Assert.Equal((18, 18, 8), (Database.Instance.SuggestCount, Database.Instance.SwapCount, Database.Instance.TimeCount));
        Assert.True(Popups.buySuccess.gameObject.activeSelf);
        // The message reports the last purchase, the 5 time boosters.
        Assert.Equal("Bought 5", Popups.buySuccess.txtMessageBuySuccess.text);

        UnityPurchasing.CompletePurchaseForTest("remove_ads");
        // Buying remove_ads hides its button, and the later switch to level 2 prints no ad.
        Assert.False(shop.btnRemoveAds.activeSelf);
        Play.Do("PopupControl.CloseShopClick", "HomeControl.PlayClick", "wait 3");
        Play.WinLevel();
        Assert.DoesNotContain("[ad]", Play.Printed("Win.NextWinClick", "wait 1"));
        Assert.Equal("Level 2", GameUIControl.Instance.txtLevel.text);
    }

    [Fact]
    public void Ads_AnInterstitialBeforeTheNextLevel()
    {
        Play.StartLevel();
        Play.WinLevel();

        // Next prints an interstitial ad line, and one second later level 2 is up.
        Assert.Contains("[ad] AdMob InterstitialAd", Play.Printed("Win.NextWinClick"));
        Play.Do("wait 1");
        Assert.Equal("Level 2", GameUIControl.Instance.txtLevel.text);
    }

    [Fact]
    public void BestScoreBadge_ShownFromTheStartOnceTheStoredScoreMeetsTheTarget()
    {
        Play.StartLevel();
        // With no stored score, the best-score badge stays hidden.
        Assert.False(GameUIControl.Instance.iconBestScore.gameObject.activeSelf);

        // A stored 8000 meets level 1's target of 8000, so the badge shows from the start.
        Play.StartLevel(("Level 1", 8000));
        Assert.True(GameUIControl.Instance.iconBestScore.gameObject.activeSelf);
    }
}
