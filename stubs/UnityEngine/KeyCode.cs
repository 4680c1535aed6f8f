// Stand-in for the Unity engine's KeyCode (Unity's numbers; the keys the game and the stand-in use).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        Menu = 319,
        Mouse0 = 323,
    }
}
