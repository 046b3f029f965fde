// The start: does Unity's part for the game's scripts. It builds the Loading scene, drives the frame loop and
// prints the log until the load chain opens the next scene.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const int maxFrames = 60 * 120;

    public static int Main(string[] args)
    {
        LoadingScene.Register();
        SceneManager.LoadScene(LoadingScene.Name);
        EngineLoop.Frame();

        string shown = null;
        for (int frame = 0; frame < maxFrames; frame++)
        {
            string scene = SceneManager.GetActiveScene().name;
            if (scene != LoadingScene.Name)
            {
                Console.WriteLine("Next scene: " + scene);
                return 0;
            }
            var loading = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
            if (loading != null && loading.feedbackText.text != shown)
            {
                shown = loading.feedbackText.text;
                Console.WriteLine("Loading: " + shown);
            }
            if (loading != null && loading.terms.activeSelf)
            {
                Console.Write("Accept the terms of service and the privacy policy? (yes/no) ");
                if ((Console.ReadLine() ?? "").Trim().ToLowerInvariant() != "yes")
                {
                    Console.WriteLine("Terms not accepted: the game stays on the terms panel.");
                    return 0;
                }
                loading.terms.GetComponentInChildren<UnityEngine.UI.Button>().OnPointerClick(null);
            }
            EngineLoop.Frame();
        }
        Console.WriteLine("The load chain did not finish.");
        return 1;
    }
}
