// Stand-in for Unity's UnityEngine.KeyCode (engine is not rebuilt).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Comma = 44,
        Slash = 47,
        Equals = 61,
        BackQuote = 96,
        A = 97,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        J = 106,
        M = 109,
        N = 110,
        R = 114,
        S = 115,
        T = 116,
        W = 119,
        X = 120,
        Z = 122,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        LeftShift = 304
    }
}
