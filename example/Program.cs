using System;
using UnityEngine;

/// <summary>
/// Starts the game as the host would: builds the scene and runs frames at a fixed step.
/// </summary>
public static class Program
{
    const float FRAME_TIME = 0.05f;

    public static int Main()
    {
        Scene scene = Scene.Build();
        Console.WriteLine("Scene: " + scene.cells.Count + " map cells, " + scene.astar.graphs.Count + " grid graphs of " + Scene.MAP_SIZE + "x" + Scene.MAP_SIZE +
            ", " + scene.crowdManager.prototypeList.Count + " crowd prototypes");
        Console.WriteLine("Town: " + scene.castle.name + " with " + scene.walls.Count + " wall segments around it");

        float endTime = 10f;
        while (Time.time < endTime)
            Engine.Step(FRAME_TIME);

        Console.WriteLine("Ran " + Time.frameCount + " frames, " + Time.time.ToString("0.0") + " s, " + Engine.exceptions.Count + " errors");
        return Engine.exceptions.Count == 0 ? 0 : 1;
    }
}
