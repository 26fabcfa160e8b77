using System;
using UnityEngine;

/// <summary>
/// Starts the game as the host would: builds the scene and runs frames at a fixed step through
/// one day, its night and the next daybreak.
/// </summary>
public static class Program
{
    const float FRAME_TIME = 0.05f;
    const float MAX_TIME = 400f;

    public static int Main()
    {
        Scene scene = Scene.Build();
        Console.WriteLine("Scene: " + scene.cells.Count + " map cells, " + scene.astar.graphs.Count + " grid graphs of " + Scene.MAP_SIZE + "x" + Scene.MAP_SIZE +
            ", " + scene.crowdManager.prototypeList.Count + " crowd prototypes");
        Console.WriteLine("Town: " + scene.castle.name + " with " + scene.walls.Count + " wall segments around it");

        bool clicked = false;
        bool nightSeen = false;
        float dayAgainTime = -1f;
        while (Time.time < MAX_TIME && (dayAgainTime < 0f || Time.time < dayAgainTime + 5f))
        {
            Engine.Step(FRAME_TIME);
            if (!clicked && Time.time > 8f)
            {
                clicked = true;
                Click(scene);
            }
            if (!SunAndMoon.instance.isDay)
                nightSeen = true;
            else if (nightSeen && dayAgainTime < 0f)
                dayAgainTime = Time.time;
        }

        Console.WriteLine("Ran " + Time.frameCount + " frames, " + Time.time.ToString("0.0") + " s, " + Engine.exceptions.Count + " errors");
        return Engine.exceptions.Count == 0 ? 0 : 1;
    }

    /// <summary>
    /// What the player's clicks do: select an archer, try a worker, select the unbuilt ram.
    /// </summary>
    static void Click(Scene scene)
    {
        Agent archer = Game.instance.agents.Find(x => x.agentType == AgentType.ARCHER && !x.isWorker);
        ISelectable selectable = archer;
        selectable.Highlight(true);
        Console.WriteLine("Selection marker of " + archer.name + " shown: " + archer.transform.Find("agent_selection").gameObject.activeSelf);
        if (selectable.IsCanBeSelected())
            selectable.Select();
        Console.WriteLine(scene.recruit.name + " can be selected directly: " + ((ISelectable)scene.recruit).IsCanBeSelected());
        selectable.Deselect();
        selectable.Highlight(false);

        scene.unbuiltRam.Select();
        Console.WriteLine(scene.unbuiltRam.name + " (" + scene.unbuiltRam.type + ") builds in " + scene.unbuiltRam.buildingTime + " s");
        scene.unbuiltRam.Deselect();
    }
}
