// The host program: plays the engine's part. It builds the scene, runs the player loop on
// simulated time and reads typed commands from standard input (typed or piped), printing the
// screen after each one. Settings: GAME_SERVER (the server stand-in), GAME_DATA (saved data).
using System;
using System.Text;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Console.InputEncoding = Encoding.UTF8;
        // Outside effects are printed with the screen, not also as they happen.
        var console = Console.Out;
        Console.SetOut(System.IO.TextWriter.Null);
        SceneBuilder.Build();
        SceneBuilder.Settle();
        Console.SetOut(console);
        Console.Write(Commands.Screen());
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // A " # " starts a comment, as in the README's sample.
            int comment = line.IndexOf(" # ");
            line = (comment >= 0 ? line.Substring(0, comment) : line).Trim();
            if (line == "" || line.StartsWith("#"))
                continue;
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            Console.SetOut(System.IO.TextWriter.Null);
            string screen = Commands.Run(line);
            Console.SetOut(console);
            Console.Write(screen);
            if (line == "quit")
                break;
        }
    }
}
