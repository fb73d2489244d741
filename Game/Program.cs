// The start: registers the two scenes, builds Loading, then hands stdin to the host (the stand-in for the
// Unity player and the player's mouse), which answers typed commands on stdout.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Console.InputEncoding = System.Text.Encoding.UTF8;
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Scenes.Register();
        Host.Load("Loading");
        Host.Run(Console.In);
    }
}
