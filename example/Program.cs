/*
 * Builds the scene once, prints the command help and the first screen, then reads standard input
 * until it ends. Each line is split on spaces, and its first word picks a Scene call or an Input
 * change. A malformed command prints the help and the loop goes on; it does not end. Such commands
 * include a missing argument, a bad number, or an unknown key or direction.
 */
using System;
using UnityEngine;

/// <summary>
/// Brings up the scene, then reads commands from standard input until its end.
/// </summary>
public static class Program
{
    const string Help = "commands: run N | press KEY | swipe up|down|left|right | tilt X | send OBJECT METHOD [ARG] | print";

    public static void Main()
    {
        Scene.Build();
        Console.WriteLine(Help);
        Console.Write(Scene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // A blank line splits into no words, so it maps to the empty case and does
                // nothing.
                switch (a.Length > 0 ? a[0] : "")
                {
                    case "": break;
                    case "run": Scene.Run(int.Parse(a[1])); break;
                    // Key names are matched without regard to case, so "space" and "Space" both
                    // parse.
                    case "press": Scene.Press((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); break;
                    case "swipe":
                        Scene.Swipe(a[1] switch { "up" => Vector2.up, "down" => Vector2.down, "left" => Vector2.left, "right" => Vector2.right, _ => throw new FormatException() });
                        break;
                    // Only the x of the simulated accelerometer is set, and y and z become zero;
                    // the invariant culture makes "0.5" parse on any locale.
                    case "tilt": Input.acceleration = new Vector3(float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture), 0, 0); break;
                    case "send": Scene.Send(a[1], a[2], a.Length > 3 ? a[3] : null); break;
                    case "print": Console.Write(Scene.Screen()); break;
                    default: Console.WriteLine(Help); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                // Missing words, numbers that fail to parse and unknown enum names all end here
                // instead of ending the program.
                Console.WriteLine(Help);
            }
        }
    }
}
