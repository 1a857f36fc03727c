// Starts the game on the engine stand-in: loads the first scene (or the one named as the argument),
// then turns typed commands into frames and the player's input.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

const string Help = "Commands: run N | axis NAME V | mouse down|move X Y | mouse up | touch PHASE X Y | touch | "
    + "click|enter|exit NAME | slider NAME V | move NAME X Y | print | quit";

Scenes.Register();
// The argument may be a scene name such as Main or its build path, since Engine.Load matches
// either; with none, the scene at build index 0 is loaded.
SceneManager.LoadScene(args.Length > 0 ? args[0] : SceneUtility.GetScenePathByBuildIndex(0));
// One frame runs before the first prompt, so the loaded scene's Awake, OnEnable and Start have run
// before any command.
Host.Step();
Console.WriteLine(Help);
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // F and Named read their words only when called, so a missing word gives
    // IndexOutOfRangeException, a bad number FormatException and an unknown name
    // ArgumentException, all caught below.
    float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
    GameObject Named() => Host.Find(w[1]) ?? throw new ArgumentException("no object named " + w[1]);
    try
    {
        switch (w.Length > 0 ? w[0] : "")
        {
            case "run": Host.Step(w.Length > 1 ? int.Parse(w[1]) : 1); break;
            case "axis": Host.Axis(w[1], F(2)); break;
            // Any word but up holds the button, so down and move both press it; without X and Y
            // the position stays where it was.
            case "mouse": Host.Mouse(w[1] != "up", w.Length > 3 ? new Vector3(F(2), F(3)) : Input.mousePosition); break;
            case "touch":
                // Fewer than three arguments lift every touch; the phase is matched ignoring case,
                // as in touch began 100 200.
                Host.Touches(w.Length > 3 ? new[] { new Touch { phase = Enum.Parse<TouchPhase>(w[1], true), position = new Vector2(F(2), F(3)) } } : new Touch[0]);
                break;
            case "click": Host.Click(Named()); break;
            case "enter": Host.Enter(Named()); break;
            case "exit": Host.Exit(Named()); break;
            case "slider": Named().GetComponent<Slider>().value = F(2); break;
            case "move": Named().transform.position = new Vector3(F(2), F(3)); break;
            case "print": Console.Write(Host.Print()); break;
            case "quit": return;
            case "": break;
            default: Console.WriteLine(Help); break;
        }
    }
    catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
    {
        // Only these errors are reported before the loop goes on; any other exception ends the
        // program.
        Console.WriteLine(e.Message + "\n" + Help);
    }
}
