// The host: Unity's part of starting the game. It makes a new scene, adds a GameObject "Game"
// with the Game component, and reads commands from standard input (see README.md).
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

Host.NewScene();
new GameObject("Game", typeof(Game));
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = Regex.Matches(line, "\"[^\"]*\"|\\S+");
    if (words.Count == 0)
    {
        continue;
    }
    Console.WriteLine("> " + line);
    string Arg(int i) => words.Count > i ? words[i].Value.Trim('"') : null;
    var found = true;
    switch (Arg(0))
    {
        case "wait":
            Host.Wait(float.Parse(Arg(1), CultureInfo.InvariantCulture));
            break;
        case "click":
            found = Host.Tap(Arg(1));
            break;
        case "down":
            found = Host.Press(Arg(1));
            break;
        case "up":
            found = Host.Release(Arg(1));
            break;
        case "touch":
            found = Host.Touch(Arg(1), Arg(2));
            break;
        case "show":
            Console.Write(Host.Show(Arg(1)));
            break;
        default:
            Console.WriteLine("unknown command: " + line);
            break;
    }
    if (!found)
    {
        Console.WriteLine("no such object, or no contact: " + line);
    }
}
Host.Quit();
