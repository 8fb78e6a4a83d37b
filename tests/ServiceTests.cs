/*
 * Runs the example program through Run and checks the lines printed by the StoreKit, GameCenter,
 * LocalNotifications, Mobclix, Youmi and Flurry bindings, along with the shown objects and the
 * save file. Each Run starts from a fresh or seeded save folder. StartInProcess lets a test set
 * binding state or report scores first, and a second Run on the same folder checks what a
 * restarted game reads back.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>What reaches the phone services: purchase, leaderboards, the unlock reminder, ads, analytics.</summary>
public class ServiceTests
{
    /// <summary>A save of a player who first played that many days ago.</summary>
    private static string FirstPlayedDaysAgo(int days)
    {
        // The seed marks the game as already run and backdates FirstPlayedDate, which decides the
        // open level set and the days left.
        return SaveTests.Seed(delegate(GameState state)
        {
            state.FirstExecution = false;
            state.FirstPlayedDate = DateTime.Today.AddDays(-days);
        });
    }

    [Fact]
    public void BuyOpensThePopUpAsksTheStoreAndOnlyAPaidAnswerUnlocks()
    {
        // The pop-up shows in this order: open after Buy, closed after Cancel, closed after a
        // failed Accept, and open again from level selection. Each of the three Accepts asks the
        // store and fails, so the Buy button stays and the save stays unpaid.
        Run unpaid = new Run().Start("frames 3;tap Buy Button;show PopUpBuy;tap CancelBuyButton;show PopUpBuy;tap Buy Button;tap AcceptBuyButton;frames 3;" +
            "show PopUpBuy;tap Buy Button;tap AcceptBuyButton;frames 3;show Buy Button;" + Run.ToLevelSelect + "tap Buy Button;show PopUpBuy;tap AcceptBuyButton;frames 3;show Buy Button;quit");
        string[] popUp = unpaid.Shown("PopUpBuy");
        Assert.Contains("active=True", popUp[0]);
        Assert.Contains("active=False", popUp[1]);
        Assert.Contains("active=False", popUp[2]);
        Assert.Contains("active=True", popUp[3]);
        Assert.Equal(3, unpaid.Count("[StoreKit] purchaseProduct zombie_unlock_full_game 1"));
        Assert.Equal(3, unpaid.Count("[StoreKit] purchaseFailed no payment can be made here"));
        Assert.All(unpaid.Shown("Buy Button"), l => Assert.Contains("active=True", l));
        Assert.Contains("<HasPurchasedGame>false</HasPurchasedGame>", unpaid.SaveFile);

        // Setting paidForTests on StoreKitBinding makes the purchase succeed: the button hides,
        // the banner is destroyed and the save records the purchase.
        Run paid = new Run().StartInProcess("frames 3;tap Buy Button;tap AcceptBuyButton;frames 3;show Buy Button;quit",
            run => run.Set("StoreKitBinding", "paidForTests", true));
        paid.Has("[StoreKit] purchaseSuccessful zombie_unlock_full_game");
        Assert.Contains("active=False", paid.Shown("Buy Button")[0]);
        paid.Has("[Mobclix] destroyBanner");
        Assert.Contains("<HasPurchasedGame>true</HasPurchasedGame>", paid.SaveFile);

        // A restart on the paid folder creates no ads and hides Buy in both menus.
        Run next = new Run(paid.Folder).Start("frames 3;show Buy Button;" + Run.ToLevelSelect + "show Buy Button");
        Assert.DoesNotContain(next.Lines, l => l.StartsWith("[Mobclix]"));
        Assert.All(next.Shown("Buy Button"), l => Assert.Contains("active=False", l));
    }

    [Fact]
    public void SignInAndLevelSelectionMergeTheLeaderboardsIntoTheSaveAndShowThem()
    {
        // Level 3 (index 2) is stored at 5000 while its board has 100, and level 2 has 9000 on the
        // board but nothing stored. Merging keeps the higher of each: 5000 is uploaded for
        // zombie_level_3, and 9000 goes into the save and onto card 2 with position 1. Card 1,
        // with no board score, hides its position.
        string folder = SaveTests.Seed(state => state.LevelDataList[2].score = 5000);

        Run run = new Run(folder).StartInProcess("frames 5;show RankingValue;" + Run.ToLevelSelect + "show LevelCard02/ScoreText;show LevelCard03/ScoreText;show LevelCard02/PositionText;show LevelCard01/PositionText;quit", delegate(InProcess game)
        {
            game.Call("GameCenterBinding", "reportScore", 9000L, "zombie_level_2");
            game.Call("GameCenterBinding", "reportScore", 100L, "zombie_level_3");
            game.Call("GameCenterBinding", "reportScore", 9100L, "Total");
        });

        Assert.Equal("1", Run.Text(run.Shown("RankingValue")[0]));
        run.Has("UPLOADING HIGHER STORED SCORES");
        run.Has("[GameCenter] reportScore 5000 zombie_level_3");
        Assert.Equal("9000", Run.Text(run.Shown("LevelCard02/ScoreText")[0]));
        Assert.Equal("5000", Run.Text(run.Shown("LevelCard03/ScoreText")[0]));
        Assert.Contains("active=True", run.Shown("LevelCard02/PositionText")[0]);
        Assert.Equal("1", Run.Text(run.Shown("LevelCard02/PositionText")[0]));
        Assert.Contains("active=False", run.Shown("LevelCard01/PositionText")[0]);
        Assert.Contains("<LevelData><score>9000</score>", run.SaveFile);
        Assert.Equal(2, run.Count("[GameCenter] retrieveScoresForPlayerId G:local Total"));
        run.Has("[GameCenter] retrieveScoresForPlayerId G:local all");
    }

    [Fact]
    public void EnteringLevelSelectionUnpaidSchedulesTheNextUnlockDay()
    {
        Run first = new Run().Start(Run.ToLevelSelect);
        // A new player's next set opens 3 days from today.
        first.Has("[LocalNotifications] scheduleNotification " + DateTime.Today.AddDays(3).ToString("yyyy-MM-dd") + " 00:00 New levels unlocked!");

        Run later = new Run(FirstPlayedDaysAgo(4)).Start(Run.ToLevelSelect);
        // Four days in, the next set opens on day 6, which is 2 days from today.
        later.Has("[LocalNotifications] scheduleNotification " + DateTime.Today.AddDays(2).ToString("yyyy-MM-dd") + " 00:00 New levels unlocked!");

        Run paid = new Run(SaveTests.Seed(state => state.HasPurchasedGame = true)).Start(Run.ToLevelSelect);
        // A paid player gets no reminder.
        Assert.DoesNotContain(paid.Lines, l => l.StartsWith("[LocalNotifications]"));
    }

    [Fact]
    public void UnpaidCardsOpenThreeLevelsEveryThreeDaysAndALockedCardOffersTheBuyPopUp()
    {
        // On day 0 only cards 1 to 3 are open, so card 4 shows 3 days left and card 12, in set 3,
        // shows 9. After scrolling, tapping locked card 4 loads no level, while its lock button
        // opens the buy pop-up that Cancel closes.
        Run fresh = new Run().Start(Run.ToLevelSelect + "show LevelCard03/LockedButton;show LevelCard04/LockedDaysText;show LevelCard12/LockedDaysText;" +
            "drag -643;frames 60;tap LevelCard04/CardBackgroundTop;frames 30;tap LevelCard04/LockedButton;show PopUpBuy;tap CancelBuyButton;show PopUpBuy");
        Assert.Contains("active=False", fresh.Shown("LevelCard03/LockedButton")[0]);
        Assert.EndsWith("active=True position=(235.0, 10.0, -1.0) text=\"3\"", fresh.Shown("LevelCard04/LockedDaysText")[0]);
        Assert.EndsWith("text=\"9\"", fresh.Shown("LevelCard12/LockedDaysText")[0]);
        Assert.DoesNotContain("scene Level04", fresh.Lines);
        Assert.Contains("active=True", fresh.Shown("PopUpBuy")[0]);
        Assert.Contains("active=False", fresh.Shown("PopUpBuy")[1]);

        // At seven days set 2 is open and card 7 sits at the origin. Card 10 opens in 2 days, card
        // 1 wraps round to day 12 (5 left) and card 4 to day 15 (8 left).
        Run week = new Run(FirstPlayedDaysAgo(7)).Start(Run.ToLevelSelect + "show LevelCard07;show LevelCard10/LockedDaysText;show LevelCard01/LockedDaysText;show LevelCard04/LockedDaysText");
        Assert.Contains("position=(0.0, 0.0, 0.0)", week.Shown("LevelCard07")[0]);
        Assert.EndsWith("position=(235.0, 10.0, -1.0) text=\"2\"", week.Shown("LevelCard10/LockedDaysText")[0]);
        Assert.EndsWith("position=(460.0, 10.0, -1.0) text=\"5\"", week.Shown("LevelCard01/LockedDaysText")[0]);
        Assert.EndsWith("text=\"8\"", week.Shown("LevelCard04/LockedDaysText")[0]);

        // A paid player sees no lock, even on card 12, which is placed at x 825.
        Run paid = new Run(SaveTests.Seed(state => state.HasPurchasedGame = true)).Start(Run.ToLevelSelect + "show LevelCard12/LockedButton;show LevelCard12");
        Assert.Contains("active=False", paid.Shown("LevelCard12/LockedButton")[0]);
        Assert.Contains("position=(825.0, 0.0, 0.0)", paid.Shown("LevelCard12")[0]);
    }

    [Fact]
    public void AdsStartForUnpaidPlayersWithAFullScreenAdAtLevelStartAndEveryFifthRetry()
    {
        // The pelvis line marks the point between the fourth and fifth retry: one full-screen ad
        // shows before it and a second at the fifth retry.
        Run unpaid = new Run().Start(Run.Play + "tap HudRetryButton;tap HudRetryButton;tap HudRetryButton;tap HudRetryButton;show pelvis;tap HudRetryButton;frames 2");
        Assert.Contains(unpaid.Lines, l => l.StartsWith("[Mobclix] createBannerAndroid"));
        unpaid.Has("adDidLoadEvent");
        int beforeFifth = Array.IndexOf(unpaid.Lines, unpaid.Shown("pelvis")[0]);
        Assert.Equal(1, unpaid.Lines.Take(beforeFifth).Count(l => l == "[Mobclix] requestAndDisplayFullScreenAd"));
        Assert.Equal(2, unpaid.Count("[Mobclix] requestAndDisplayFullScreenAd"));
        unpaid.Has("fullScreenAdShownEvent");

        // A Chinese LANG starts Youmi ads instead of Mobclix.
        Run chinese = new Run().Start("frames 2", lang: "zh_CN.UTF-8");
        chinese.Has("[Youmi] InitAds YOUR_YOUMI_APP_ID 30 False");
        chinese.Has("[Youmi] ShowAds");
        Assert.DoesNotContain(chinese.Lines, l => l.StartsWith("[Mobclix]"));

        // A paid player reaches Level01 with no ads.
        Run paid = new Run(SaveTests.Seed(state => state.HasPurchasedGame = true)).Start(Run.Play);
        paid.Has("scene Level01");
        Assert.DoesNotContain(paid.Lines, l => l.StartsWith("[Mobclix]"));
    }

    [Fact]
    public void TheSessionALevelPlayedAndABuyClickAreLogged()
    {
        // Flurry's session starts before any other Flurry line, and the cancelled buy click and
        // the level played are each logged.
        Run run = new Run().Start("frames 2;tap Buy Button;tap CancelBuyButton;" + Run.Play);

        Assert.Equal("[Flurry] startSession YOUR_FLURRY_APPLICATION_ID", run.Lines.First(l => l.StartsWith("[Flurry]")));
        run.Has("[Flurry] logEvent ClickedBuyButton False");
        run.Has("[Flurry] logEvent PlayedLevel_eLevel01 False");
    }
}
