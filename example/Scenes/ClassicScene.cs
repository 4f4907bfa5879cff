/// <summary>Scene 1_ClassicMode_PC, built in code.</summary>
public static class ClassicScene
{
    public static void Build()
    {
    }
}
