/// <summary>The Classroom set-up screens of scene 0_Menu.</summary>
public static class MenuClassroomSetup
{
    public static void Build()
    {
    }
}
