/// <summary>
/// Global static flags: isDebug gates debug-only output such as the scenario debug label; showFps
/// defaults off.
/// </summary>
public class HillrideDebugMode  {
    public static bool isDebug = false;
    public static bool showFps = false;
}
