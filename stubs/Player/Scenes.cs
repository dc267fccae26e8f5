// Stand-in for the Unity project's scenes: each is built in code and holds only what the game's code looks up.
namespace Player
{
    public static class Scenes
    {
        public static void Register()
        {
        }
    }
}
