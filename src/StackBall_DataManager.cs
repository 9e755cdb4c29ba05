/*
 * Holds the current score and the game and user save data, stored as LitJson files under
 * Application.persistentDataPath. Init fixes the game data path and loads it, falling back to
 * defaults when no file exists. userData starts as defaults and is read from disk only by
 * ReadUserData. Every save overwrites the whole file.
 */
using LitJson;
using System.IO;
using UnityEngine;

public class StackBall_DataManager : Singleton<StackBall_DataManager>
{
    public int currentCount;
    public StackBall_GameData data;
    public StackBall_UserData userData;
    private string defaultJsonPath;
    protected override void Init()
    {
        userData = new StackBall_UserData();
        defaultJsonPath = Application.persistentDataPath + "/" + "game_Data.json";
        data = ReadJsonData();
        Debug.Log(defaultJsonPath);
    }
    protected override void UnInit()
    {
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveByJson()
    {

        // Serializes the singleton's data field, so callers assign to it before saving, as
        // StackBall_GameManager does.
        string jsonStr = JsonMapper.ToJson(Singleton<StackBall_DataManager>.Instance.data);

        StreamWriter sw = new StreamWriter(defaultJsonPath);
        sw.Write(jsonStr);
        sw.Close();
    }

    public StackBall_GameData ReadJsonData()
    {
        if (File.Exists(defaultJsonPath))
        {
            StreamReader reader = new StreamReader(defaultJsonPath);
            string jsonStr = reader.ReadToEnd();
            reader.Close();

            // Each call builds a new object, so a caller keeping the result holds a copy separate
            // from data.
            return JsonMapper.ToObject<StackBall_GameData>(jsonStr);
        }
        else
        {
            return new StackBall_GameData();
        }
    }


    //userdata
    public void SaveUserData()
    {
        string jsonStr = JsonMapper.ToJson(Singleton<StackBall_DataManager>.Instance.userData);

        StreamWriter sw = new StreamWriter(Application.persistentDataPath + "/" + "user_Data.json");
        sw.Write(jsonStr);
        sw.Close();
    }


    public StackBall_UserData ReadUserData()
    {
        if (File.Exists(Application.persistentDataPath + "/" + "user_Data.json"))
        {
            StreamReader reader = new StreamReader(Application.persistentDataPath + "/" + "user_Data.json");
            string jsonStr = reader.ReadToEnd();
            reader.Close();

            return JsonMapper.ToObject<StackBall_UserData>(jsonStr);
        }
        else
        {
            return new StackBall_UserData();
        }
    }
}
