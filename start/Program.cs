// The program's start: boots the game, then reads the player's typed commands from standard input,
// one frame after each, until the input ends or the game quits.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        GameStart.Boot();
        string line;
        while ((line = Console.ReadLine()) != null && GameStart.Run(line))
        {
        }
    }
}
