using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scene as the example does.
/// </summary>
static class Host
{
    public static GameManager Game => GameManager.Instance;

    /// <summary>
    /// Play on the main menu, then the given frames (180: driving, with fuel burning).
    /// </summary>
    public static CarController StartRun(int frames = 180)
    {
        Scene.Build();
        Scene.Send("UIManager", "StartGame", "true");
        Scene.Run(frames);
        return GameManager.currCar;
    }

    public static void DriveTo(float x)
    {
        for (int i = 0; i < 3000 && GameManager.currCar.transform.position.x < x; i++)
        {
            Scene.Run(1);
        }
    }

    /// <summary>
    /// Hides the pickups and bombs, so that only what a test does happens to the car.
    /// </summary>
    public static void ClearTrack()
    {
        foreach (var pickup in UnityEngine.Object.FindObjectsOfType<BoostPickup>())
        {
            pickup.gameObject.SetActive(false);
        }
        foreach (var bomb in UnityEngine.Object.FindObjectsOfType<Bomb>())
        {
            bomb.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// What the action prints.
    /// </summary>
    public static string Out(Action action)
    {
        var was = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(was);
        }
        return text.ToString();
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
