/// <summary>
/// Developer switch, set when the loading screen opens the debug console.
/// </summary>
public static class Behind
{
    public static bool devMode;
}
