using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as the engine would: loads Scene_GameStart and steps frames until the title
/// scene (Scene_Opening) is active, printing the scene changes and the log.
/// </summary>
public static class Program
{
    public static int Main()
    {
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("== scene: " + scene.name);
        Engine.RegisterScene(Boot.FirstScene, Boot.BuildGameStart);
        Engine.StartScene(Boot.FirstScene);
        bool reached = Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Scene_Opening", 600);
        Console.WriteLine(reached ? "== title reached" : "== title not reached");
        return reached ? 0 : 1;
    }
}
