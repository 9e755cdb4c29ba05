/*
 * Tests for save data, the ball config table, main-thread dispatch, audio playback and random
 * picks, each run against a fresh launch from Launch: an emptied saves folder, a default save file
 * and a newly loaded game scene.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class DataTests : Launch
{
    [Fact]
    public void GameAndUserDataAreSavedAndLoadedWithDefaultsWithoutAFile()
    {
        // Launch has just written a default save, so the file is deleted to make the reads below
        // run with no file at all.
        System.IO.File.Delete(Application.persistentDataPath + "/game_Data.json");
        Assert.Equal(1, Data.ReadJsonData().currentLv);
        Assert.True(Data.ReadJsonData().isShake);
        Assert.Equal(1000, Data.ReadUserData().coinsCount);

        // The saved values are read back twice and compared as one tuple, so both 7 and 40 must
        // come out of the save.
        Data.data = new StackBall_GameData { currentLv = 7, maxScore = 40 };
        Data.SaveByJson();
        // User data is saved through its own call, separate from the game data saved above.
        Data.userData.coinsCount = 5;
        Data.SaveUserData();
        Assert.Equal((7, 40), (Data.ReadJsonData().currentLv, Data.ReadJsonData().maxScore));
        Assert.Equal(5, Data.ReadUserData().coinsCount);
    }

    [Fact]
    public void BallConfigTableIsReadFromTheShippedFile()
    {
        Assert.Equal(new[] { 1, 2, 3 }, BinDataReader.Instance.GetPlayerStatList().Select(row => row.ID));
        Assert.Equal(2, BinDataReader.Instance.GetPlayerStatData(2).ID);
        // An ID missing from the table yields null instead of throwing.
        Assert.Null(BinDataReader.Instance.GetPlayerStatData(9));
    }

    [Fact]
    public void AnActionFromAWorkerThreadRunsOnTheFrameLoopWithinATick()
    {
        SdkLoader.init();
        int ranOn = 0;
        // The worker is joined before the first assert, so ranOn still being 0 proves the action
        // was queued rather than run on the worker.
        var worker = new Thread(() => LyThread.runOnAppMainThread(() => ranOn = Thread.CurrentThread.ManagedThreadId));
        worker.Start();
        worker.Join();
        Assert.Equal(0, ranOn);
        // Waiting lets frames pass, and the queued action then runs on the thread that drives the
        // frame loop, the test's own thread.
        Game.Wait(0.24f);
        Assert.Equal(Thread.CurrentThread.ManagedThreadId, ranOn);
    }

    [Fact]
    public void SoundsAndMusicReachTheirSourcesWithClipAndPitch()
    {
        AudioManager.Instance.PlaySound(12, 1.3f);
        AudioManager.Instance.PlayMusic(1, true);
        AudioSource sound = AudioManager.Instance.soundSource, music = AudioManager.Instance.musicSource;
        Assert.Equal(("12", 1.3f, true), (sound.clip.name, sound.pitch, sound.isPlaying));
        Assert.Equal(("1", true), (music.clip.name, music.loop));
        // With the pitch left out, the 1.3 from the first call does not carry over and the pitch
        // is back at 1.
        AudioManager.Instance.PlaySound(21);
        Assert.Equal(("21", 1f), (sound.clip.name, sound.pitch));
    }

    [Fact]
    public void RandomNumGivesDistinctValuesInRange()
    {
        var picked = TitleData.RandomNum(10, 150);
        Assert.Equal(10, picked.Distinct().Count());
        Assert.All(picked, n => Assert.InRange(n, 0, 149));
        // Asking for zero values gives an empty result.
        Assert.Empty(TitleData.RandomNum(0, 5));
    }
}
