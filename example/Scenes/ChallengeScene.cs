/// <summary>Scene 2_ChallengeMode_PC, built in code.</summary>
public static class ChallengeScene
{
    public static void Build()
    {
    }
}
