/*
 * Plays the game through its scenes by driving Game with text commands such as "hold N", "tap X"
 * and "back", and checks the screen text those commands return together with scene objects found
 * by component type. The helpers read the tower under GroundControl, whose children after the
 * first are the floors, and Paint retags floor segments so that a round's outcome is fixed in
 * advance. Smashed floors leave the tower, so the drop in Floors.Length from 150 counts the
 * smashed floors. Each test starts from Launch's fresh save and scene.
 */
using System;
using System.IO;
using System.Linq;
using lygame;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The jobs of the game, played through the example's scenes.</summary>
public class GameTests : Launch
{
    static T Find<T>() where T : Component => Game.Find<T>();
    static Transform Tower => Find<GroundControl>().transform;
    /// <summary>
    /// Floors[0] is the floor the ball meets first.
    /// </summary>
    static Transform[] Floors => Tower.Cast<Transform>().Skip(1).ToArray();
    static StackBall_PlayerBall Ball => Find<BallControl>().transform.GetChild(0).GetComponent<StackBall_PlayerBall>();

    static void Paint(string tag, params Transform[] floors)
    {
        // When no floors are given, every floor of the tower is retagged.
        foreach (Transform floor in floors.Length > 0 ? floors : Floors)
            foreach (Transform segment in floor) segment.tag = tag;
    }

    /// <summary>A round of three colour floors, then a black one under the held ball.</summary>
    static void Die()
    {
        Paint("color");
        Paint("black", Floors[3]);
        // Because Floors[3] is the black one, three colour floors are smashed before the round
        // ends, which is the score the revive test expects.
        Game.Run("hold 1");
    }

    [Fact]
    public void BootShowsTheRefusedSignatureRanksTheGuestAndLoadsTheGameScene()
    {
        var console = new StringWriter();
        TextWriter stdout = Console.Out;
        // Console output is captured during boot so the toast text can be checked, then restored
        // before the asserts.
        Console.SetOut(console);
        SceneManager.LoadScene("Boot");
        Game.Wait(0.28f);
        Console.SetOut(stdout);
        Assert.Contains("[toast] 签名无效", console.ToString());
        Assert.StartsWith("游客", GameRank.defaultUserInfo.userName);
        Assert.Null(Find<GroundControl>());
        // At 0.28 s the game scene is not yet up; by 0.34 s it is.
        Game.Wait(0.06f);
        Assert.NotNull(Find<GroundControl>());
    }

    [Fact]
    public void TowerHas150FloorsOfTheLevelsStackSomeBlackAndSpins()
    {
        string stack = PlayerPrefs.GetString("currentLvStack1");
        // The stack name has the form "Stack_N" and each floor has N + 3 segments, so "Stack_5"
        // gives 8.
        int segments = int.Parse(stack.Substring("Stack_".Length)) + 3;
        Assert.Equal(150, Floors.Length);
        Assert.All(Floors, floor => Assert.Equal(segments, floor.childCount));
        Assert.InRange(Floors.Count(f => f.Cast<Transform>().Any(s => s.tag == "black")), 1, 10);
        Assert.Equal(-75, Find<GroundControl>().ground.position.y);
        float yaw = Tower.eulerAngles.y;
        Game.Wait(0.1f);
        // A change in yaw over 0.1 s shows the tower is spinning.
        Assert.NotEqual(yaw, Tower.eulerAngles.y);

        // Reloading the scene keeps the level's saved stack, so the segment count stays the same.
        SceneManager.LoadScene("StackBall_GameScence");
        Game.Wait(Game.Frame);
        Assert.All(Floors, floor => Assert.Equal(segments, floor.childCount));
    }

    [Fact]
    public void HoldingSmashesFloorsThatGoBackToTheirPool()
    {
        Paint("color");
        Transform first = Floors[0];
        string screen = Game.Run("hold 0.5");
        int smashed = 150 - Floors.Length;
        Assert.True(smashed > 3);
        Assert.Contains("txtCurrentScore: " + smashed, screen);
        Assert.DoesNotContain("imgLvSld: 0%", screen);
        Assert.False(first.gameObject.activeSelf);
        // The first floor is deactivated and is no longer counted as spawned in the "Floors" pool.
        Assert.False(PoolManager.Pools["Floors"].IsSpawned(first));
    }

    [Fact]
    public void ASmashedFloorScoresOnce()
    {
        Paint("color");
        Transform floor = Floors[0];
        Ball.gameObject.SendMessage("OnTriggerEnter", floor.GetChild(0).GetComponent<Collider>());
        Ball.gameObject.SendMessage("OnTriggerEnter", floor.GetChild(1).GetComponent<Collider>());
        // Two segments of one floor are hit, yet the score is 1, so a floor scores only once.
        Assert.Equal(1, Data.currentCount);
    }

    [Fact]
    public void ReleasedBallBouncesAndItsWaterStainGoesBackAfterHideTime()
    {
        Paint("color");
        Transform stain = null;
        // Without a hold, the ball falls onto Floors[0]; this waits up to 100 frames for a stain
        // to appear under one of its segments.
        for (int frame = 0; frame < 100 && stain == null; frame++)
        {
            Game.Wait(Game.Frame);
            stain = Floors[0].Cast<Transform>().SelectMany(s => s.Cast<Transform>()).FirstOrDefault();
        }
        Assert.NotNull(stain);
        Assert.True(Ball.playerRigibody.velocity.y > 0);
        Game.Wait(1.4f);
        Assert.True(stain.gameObject.activeSelf);
        Game.Wait(0.14f);
        Assert.False(stain.gameObject.activeSelf);
        Assert.Equal("ParticlesPool", stain.parent.name);
        // A bounce leaves all 150 floors in place.
        Assert.Equal(150, Floors.Length);
        // The loop waits until the stain is reused, then checks that its alpha is back at full.
        for (int frame = 0; frame < 100 && !stain.gameObject.activeSelf; frame++) Game.Wait(Game.Frame);
        Assert.InRange(stain.GetComponent<MeshRenderer>().material.color.a, 0.99f, 1f);
    }

    [Fact]
    public void AStreakOfMoreThan20MakesTheBallInvincibleAndBlackFloorsBreak()
    {
        Paint("color");
        Game.Run("hold 1.8");
        Assert.True(Ball.isInvincible);
        int left = Floors.Length;
        // Every remaining floor is now black, yet holding smashes some of them while the ball
        // stays active.
        Paint("black");
        Game.Run("hold 0.5");
        Assert.True(Ball.gameObject.activeSelf);
        Assert.True(Floors.Length < left);
        // Invincibility has worn off within 2.5 s.
        Game.Wait(2.5f);
        Assert.False(Ball.isInvincible);
    }

    [Fact]
    public void BlackFloorEndsTheRoundAndAgainOrBackRebuildsWithScore0()
    {
        Die();
        Assert.False(Ball.gameObject.activeSelf);
        string screen = Game.Screen();
        Assert.Contains("txtCurrentLv1: 1", screen);
        Assert.Contains("txtNextLv: 2", screen);
        Game.Run("tap helpBtn");
        Assert.Equal("21", AudioManager.Instance.soundSource.clip.name);
        // Both "again" and "back" rebuild all 150 floors and reset the score to 0.
        screen = Game.Run("tap againBtn");
        Assert.Contains("txtCurrentScore: 0", screen);
        Assert.Equal(150, Floors.Length);
        Assert.True(Ball.gameObject.activeSelf);

        Die();
        Assert.Contains("txtCurrentScore: 0", Game.Run("tap backBtn"));
        Assert.Equal(150, Floors.Length);
    }

    [Fact]
    public void GroundWinsShowsThePassPanelSavesTheNextLevelAndNextKeepsTheScore()
    {
        Paint("color");
        // Holding for 12 s smashes all 150 floors and reaches the ground.
        string screen = Game.Run("hold 12");
        Assert.Contains("currentLvTxt: 1", screen);
        Assert.Contains("countTxt: 150", screen);
        Assert.Contains("maxScoreTxt: 最佳分数:150", screen);
        Assert.Equal(2, Data.ReadJsonData().currentLv);
        // A second contact with the ground does not advance the saved level past 2.
        Ball.gameObject.SendMessage("OnTriggerEnter", Find<GroundControl>().ground.GetComponent<Collider>());
        Assert.Equal(2, Data.ReadJsonData().currentLv);
        screen = Game.Run("tap nextBtn");
        Assert.Contains("txtCurrentLv: 2", screen);
        // Unlike again and back, next keeps the score of 150 and saves a stack for level 2.
        Assert.Contains("txtCurrentScore: 150", screen);
        Assert.True(PlayerPrefs.HasKey("currentLvStack2"));
        Assert.Equal(150, Floors.Length);
    }

    [Fact]
    public void WithAdsAFailOffersReviveThatBringsTheBallBackInvincible()
    {
        // Setting isAds makes a failed round offer the revive button.
        Find<StackBall_GameManager>().isAds = true;
        Die();
        Assert.Contains("buttons: reviveBtn", Game.Screen());
        Game.Run("tap reviveBtn");
        Assert.True(Ball.gameObject.activeSelf);
        Assert.True(Ball.isInvincible);
        // The revived round keeps the 3 points from the colour floors smashed by Die.
        Assert.Contains("txtCurrentScore: 3", Game.Screen());
    }

    [Fact]
    public void FlyInLabelShowsOnceAt70PercentAndBackGoesToTheMenuWithScore0()
    {
        Paint("color");
        Find<BallControl>().startInvincibleCount = 1000;
        var panel = Find<StackBall_GamePanel>();
        // Holding starts with no release, and the loop waits frame by frame until the level bar
        // reaches 70%.
        Find<BallControl>().OnButtonDown();
        while (panel.imgLvSld.fillAmount < 0.7f) Game.Wait(Game.Frame);
        Game.Wait(Game.Frame);
        Assert.True(panel.flyImg.transform.GetChild(0).gameObject.activeSelf);
        Game.Wait(1.5f);
        // The label is gone after 1.5 s and does not show again 0.5 s later.
        Assert.False(panel.flyImg.activeSelf);
        Game.Wait(0.5f);
        Assert.False(panel.flyImg.activeSelf);

        Assert.Contains("currentLvTxt: 第1关", Game.Run("tap backBtn"));
        // Leaving mid-round through back resets the count to 0.
        Assert.Equal(0, Data.currentCount);
    }

    [Fact]
    public void MainMenuShowsTheLevelPlaysAndOpensSettings()
    {
        Game.Run("tap backBtn");
        Assert.Contains("setTitle", Game.Run("tap setBtn"));
        Assert.Contains("txtCurrentLv: 1", Game.Run("tap playBtn"));
    }

    [Fact]
    public void TheMenuShowsTheSavedLevelBeforeAnyRoundHasEnded()
    {
        // The menu reads the level from the save even though no round has ended yet.
        LoadGame(new StackBall_GameData { currentLv = 7, maxScore = 40 });
        Assert.Contains("currentLvTxt: 第7关", Game.Run("tap backBtn"));
    }

    [Fact]
    public void BackKeyConfirmsTheExitDialogAndQuits()
    {
        Assert.Equal("quit", Game.Run("back"));
    }

    [Fact]
    public void ADuplicateSingletonLeavesTheLiveOne()
    {
        StackBall_GameManager live = StackBall_GameManager.Instance;
        // Adding a second instance does not replace the one already live.
        new GameObject("copy").AddComponent<StackBall_GameManager>();
        Assert.Same(live, StackBall_GameManager.Instance);
    }

    [Fact]
    public void SafeAreaInsetsPullTheUiRootIn()
    {
        // The insets are set before LoadGame so that they apply when the scene loads: offsetMin
        // takes (left, bottom) = (10, 30) and offsetMax takes (-right, -top) = (-20, -40).
        GaltaBex.safeInsets = new lygame.Rect { left = 10, top = 40, right = 20, bottom = 30 };
        LoadGame(new StackBall_GameData());
        var root = (RectTransform)Find<StackBall_FitSafeArea>().transform;
        Assert.Equal((10f, 30f), (root.offsetMin.x, root.offsetMin.y));
        Assert.Equal((-20f, -40f), (root.offsetMax.x, root.offsetMax.y));
    }

    [Fact]
    public void OnEndGameMergesTheBestZeroesTheCountAndSaves()
    {
        LoadGame(new StackBall_GameData { currentLv = 3, maxScore = 40 });
        Data.currentCount = 55;
        StackBall_GameManager.Instance.OnEndGame();
        Assert.Equal(0, Data.currentCount);
        // The best score becomes the larger of 40 and 55, the count is zeroed and level 3 is kept;
        // a later 20 leaves 55 in place.
        Assert.Equal((3, 55), (Data.ReadJsonData().currentLv, Data.ReadJsonData().maxScore));
        Data.currentCount = 20;
        StackBall_GameManager.Instance.OnEndGame();
        Assert.Equal(55, Data.ReadJsonData().maxScore);
    }

    [Fact]
    public void HexToColorReadsRrGgBbAa()
    {
        // The pairs are read as R, G, B, A: FF gives 1, 00 gives 0, and 80 is 128, so alpha is
        // 128/255.
        Color color = GroundControl.Instance.HexToColor("FF000080");
        Assert.Equal((1f, 0f, 0f, 128 / 255f), (color.r, color.g, color.b, color.a));
    }
}
