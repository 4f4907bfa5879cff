/// <summary>The Challenge set-up screens of scene 0_Menu.</summary>
public static class MenuChallengeSetup
{
    public static void Build()
    {
    }
}
