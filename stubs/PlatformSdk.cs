// Stand-in for the platform SDK (lygame, welvabex). The signature check always refuses; toasts,
// vibration and the rank's user go to the console; the exit dialog answers "confirm".
using System;
using UnityEngine;

namespace lygame
{
    public struct Rect
    {
        public int left, top, right, bottom;
    }

    public class UserInfo
    {
        public string userName, headImgUrl, score_all, score_week;
        public int sex;
    }

    public static class GaltaBex
    {
        /// <summary>What getSafeInsets answers: zero unless the host or a test sets it.</summary>
        public static Rect safeInsets;

        public static bool checkSignature() => false;

        public static void showToast(string message) => Debug.Log("[toast] " + message);

        public static void openExitGame(Action<bool> callback)
        {
            Debug.Log("[exit dialog] confirm");
            callback(true);
        }

        public static Rect getSafeInsets() => safeInsets;
    }

    public static class GameRank
    {
        public static UserInfo defaultUserInfo { get; private set; }

        public static void setDefaultUserInfo(string gameId, UserInfo info)
        {
            defaultUserInfo = info;
            Debug.Log("[rank] " + gameId + ": " + info.userName);
        }
    }
}

namespace welvabex
{
    public static class LyGames
    {
        public static void vibrate(long milliseconds) => Debug.Log("[vibrate] " + milliseconds + " ms");
    }
}
