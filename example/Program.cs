/*
 * Builds the demo scene when the first argument is demo and the game scene otherwise. It then
 * reads standard input until it ends, splitting each line at its first space into a command and
 * its argument. Only wait runs frames, rounding the seconds to whole 0.02 s frames, and then
 * prints the screen; key and touch queue input for the next frame. A bad number, key name or
 * button name, or an unknown command, prints an unknown line, and reading goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The Unity host's part: lays out a scene, runs its frames and hands it the typed input, one command a line.
Scene scene = args.Length > 0 && args[0] == "demo" ? Scene.Demo() : Scene.Game();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 2);
    string rest = words.Length > 1 ? words[1] : "";
    try
    {
        switch (words[0])
        {
            case "wait":
                Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                Console.WriteLine(scene.Show());
                break;
            case "key":
                Engine.Press(Enum.Parse<KeyCode>(rest));
                break;
            case "touch":
                Engine.Touch(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "click":
                scene.Click(rest);
                break;
            case "type":
                scene.Type(rest);
                break;
            case "extra1":
                ApptuttiExtra.Extra_Method_One();
                break;
            case "extra2":
                ApptuttiExtra.Extra_Method_Two(rest, new ExtraListener(() => Console.WriteLine("extra: success"), message => Console.WriteLine("extra: failure: " + message)));
                break;
            default:
                throw new FormatException();
        }
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is KeyNotFoundException)
    {
        Console.WriteLine("unknown: " + line);
    }
}
