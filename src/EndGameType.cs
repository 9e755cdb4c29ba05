/// <summary>
/// 游戏结束类型
/// </summary>
public enum EndGameType
{
    Win,
    Fail
}
