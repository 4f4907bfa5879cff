/// <summary>The Classic set-up screens of scene 0_Menu.</summary>
public static class MenuClassicSetup
{
    public static void Build()
    {
    }
}
