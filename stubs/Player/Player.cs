// The start: stands in for the engine's player. Builds the scene the game expects, then runs the frame loop.
public static class Player
{
    public static void Main()
    {
    }
}
