/// <summary>Scene 3_ClassroomMode, built in code.</summary>
public static class ClassroomScene
{
    public static void Build()
    {
    }
}
