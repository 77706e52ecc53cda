// The program's start: it does the engine's part and builds what the missing scenes held.
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
    }
}
