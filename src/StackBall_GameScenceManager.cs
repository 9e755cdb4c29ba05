/*
 * Save records written by LitJson, whose initializers give the values used when no file exists,
 * plus a helper drawing distinct random indices.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

[System.Serializable]
public class StackBall_GameData
{
    public int maxScore;
    public int currentLv = 1;
    public bool isShake = true;
}

[System.Serializable]
public class StackBall_UserData
{
    public int diamondCount;
    public int curretnLvID = 1;
    public int coinsCount = 1000;//初始值1000
    public int currentNeedCoinsCount = 100;

}

public static class TitleData
{

    private static System.Random random = new System.Random();
    /// <summary>
    /// Returns wantNum distinct values in 0 to dataCount - 1, in draw order; wantNum above
    /// dataCount never ends.
    /// </summary>
    public static List<int> RandomNum(int wantNum, int dataCount)
    {
        HashSet<int> randomPool = new HashSet<int>();
        List<int> newNum = new List<int>();
        while (randomPool.Count < wantNum)
        {
            int num = random.Next(0, dataCount);

            if (randomPool.Add(num))
            {
                newNum.Add(num);
            }
        }

        return newNum;
    }
}
