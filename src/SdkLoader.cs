/// <summary>
/// SDK初始化：在主线程调用LyThread.init
/// </summary>
public static class SdkLoader
{
    public static void init()
    {
        LyThread.init();
    }
}
