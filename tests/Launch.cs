using System.IO;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test as a new launch of the program: saves given or none, the game scene fresh.</summary>
public abstract class Launch
{
    static readonly string saves = Path.Combine(Path.GetTempPath(), "stackball-tests");
    static bool booted;

    protected Launch()
    {
        Application.persistentDataPath = saves;
        Directory.CreateDirectory(saves);
        foreach (string file in Directory.GetFiles(saves)) File.Delete(file);
        lygame.GaltaBex.safeInsets = default;
        if (!booted) Game.Start(false);
        booted = true;
        LoadGame(new StackBall_GameData());
    }

    /// <summary>Saves the game data, forgets what the data manager holds, and loads the game scene.</summary>
    protected static void LoadGame(StackBall_GameData saved)
    {
        File.WriteAllText(Path.Combine(saves, "game_Data.json"), JsonMapper.ToJson(saved));
        typeof(Singleton<StackBall_DataManager>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        SceneManager.LoadScene("StackBall_GameScence");
        Game.Wait(Game.Frame);
    }

    protected static StackBall_DataManager Data => Singleton<StackBall_DataManager>.Instance;
}
