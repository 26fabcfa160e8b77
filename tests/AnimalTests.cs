/*
 * Drives the engine stub in fixed 0.05 s steps over a freshly built Scene and checks animal
 * behaviour frame by frame. Deer must stay in their cells, eat, and sleep at night, while sheep
 * eat only at free farm places and never sleep. A hit kills an animal, the spawner drops it at
 * once, and a condition can delay its removal. Sheep entering the farm are logged once each, and
 * visibility conditions follow the camera view. Every test ends by requiring Engine.exceptions to
 * be empty.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs classes of one collection one after another; the engine's lists and clock are static,
/// so these tests must not run in parallel with the other engine tests.
/// </summary>
[Collection("Engine")]
public class AnimalTests
{
    /// <summary>
    /// Counts its own time rather than reading Time.time, so 1 s gives about 20 steps (float
    /// accumulation can add one). eachFrame runs after every step, so assertions inside it see
    /// every frame.
    /// </summary>
    static void Run(float seconds, System.Action eachFrame = null)
    {
        for (float t = 0f; t < seconds; t += 0.05f)
        {
            Engine.Step(0.05f);
            eachFrame?.Invoke();
        }
    }

    /// <summary>
    /// Rebuilt on every call from Game.instance.animals, so each check sees the current animals.
    /// </summary>
    static List<Sheep> Sheep() { return Game.instance.animals.OfType<Sheep>().ToList(); }

    static bool Eats(WildAnimal animal) { return animal.animator.currentAnim == AgentAnimationType.EAT; }

    [Fact]
    public void DeerWanderEatAndSleepInTheirCellAndSheepEatAtTheFarm()
    {
        Scene scene = Scene.Build();
        bool deerAte = false, sheepAte = false;
        // The flags are OR-accumulated, so one frame of eating anywhere in the 30 s is enough. A
        // sheep counts only while it holds an eatPlace.
        Run(30f, () =>
        {
            foreach (WildAnimal deer in scene.forestSpawner.animals)
            {
                Assert.True(deer.cell.Contains(deer.position));
                deerAte |= Eats(deer);
            }
            sheepAte |= Sheep().Exists(x => Eats(x) && x.eatPlace != null);
        });
        // Still three deer after 30 s means none died or was removed while wandering.
        Assert.Equal(3, scene.forestSpawner.animals.Count);
        Assert.True(deerAte && sheepAte && scene.farm.allAnimalsInside);

        // After switching to night, 25 s must be enough for every deer to reach the sleep
        // animation, while no sheep may be sleeping.
        scene.sunAndMoon.SetDay(false);
        Run(25f);
        Assert.All(scene.forestSpawner.animals, x => Assert.Equal(AgentAnimationType.SLEEP, x.animator.currentAnim));
        Assert.All(Sheep(), x => Assert.NotEqual(AgentAnimationType.SLEEP, x.animator.currentAnim));
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AnyHitKillsAndTheSpawnerForgetsTheAnimal(bool hunterKeepsIt)
    {
        // Two hits of 0.01 must be enough to kill, and the spawner's list must shrink from 3 to 2
        // right away, before the body is removed.
        Scene scene = Scene.Build();
        Run(1f);
        WildAnimal deer = scene.forestSpawner.animals[0];
        if (hunterKeepsIt)
            deer.AddCondition(Conditions.ANIMAL_DONT_DESTROY_AGENT);
        deer.TakeDamage(new DamageData(0.01f));
        deer.TakeDamage(new DamageData(0.01f));
        Assert.True(deer.dead);
        Assert.Equal(2, scene.forestSpawner.animals.Count);

        // With ANIMAL_DONT_DESTROY_AGENT the deer must outlive deadTime; without it the object
        // must be destroyed, which the overloaded != reports as equal to null.
        Run(deer.deadTime + 1f);
        Assert.Equal(hunterKeepsIt, deer != null);
        deer.RemoveCondition(Conditions.ANIMAL_DONT_DESTROY_AGENT);
        Run(deer.deadTime + 1f);
        Assert.True(deer == null);
        // The destroyed deer must also be gone from the game's animal list, not only dead.
        Assert.DoesNotContain(deer, Game.instance.animals);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SheepAreMarkedInsideTheFarmOnce()
    {
        Scene scene = Scene.Build();
        // Console output is captured to count the farm messages and is restored in finally, so a
        // failing run does not leave later tests writing into this StringWriter.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Run(15f);
            // Moving one sheep 10 units out of the farm after all three are in must neither log
            // again nor clear its ANIMAL_INSIDE_FARM condition.
            Sheep()[0].navAI.Teleport(scene.farm.position + new Vector3(10f, 0f, 0f));
            Run(1f);
        }
        finally
        {
            Console.SetOut(console);
        }
        string[] told = log.ToString().Split('\n').Where(x => x.Contains("animals inside")).ToArray();
        // Takes the six characters after the first ": " of each matching line, for example "2 of
        // 3", so the log must hold exactly one count per sheep, in order.
        Assert.Equal(new[] { "1 of 3", "2 of 3", "3 of 3" }, told.Select(x => x.Substring(x.IndexOf(": ") + 2, 6)));
        Assert.All(Sheep(), x => Assert.True(x.HaveCondition(Conditions.ANIMAL_INSIDE_FARM)));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SheepEatOnlyAtAFreePlaceOneEach()
    {
        Scene scene = Scene.Build();
        // Marking the first place taken makes the next GetFreeEatPlace return a different place,
        // so two places are blocked.
        FarmEatPlace first = scene.farm.GetFreeEatPlace();
        first.isFree = false;
        scene.farm.GetFreeEatPlace().isFree = false;
        // With those places taken, no sheep may eat or hold a place during the whole 70 s.
        Run(70f, () => Assert.DoesNotContain(Sheep(), x => Eats(x) || x.eatPlace != null));

        first.isFree = true;
        Run(1f);
        // Freeing one place must let exactly one sheep claim it within a second.
        Assert.Single(Sheep(), x => x.eatPlace == first);
        bool ate = false;
        Run(10f, () =>
        {
            List<FarmEatPlace> held = Sheep().Where(x => x.eatPlace != null).Select(x => x.eatPlace).ToList();
            // No two sheep may hold the same place in any frame; Distinct removes duplicates, so
            // the counts differ if two sheep share one.
            Assert.Equal(held.Count, held.Distinct().Count());
            ate |= Sheep().Exists(x => Eats(x) && x.eatPlace == first);
        });
        Assert.True(ate);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void OnlyAnimalsInTheCameraViewAreVisible()
    {
        Scene scene = Scene.Build();
        Run(0.5f);
        WildAnimal deer = scene.forestSpawner.animals[0];
        // Moves the deer out of view, into view and out again; (-24, 0, 24) is expected in the
        // camera view and (-40, 0, 40) outside it. Both conditions must flip together within 0.5
        // s.
        foreach (bool visible in new[] { false, true, false })
        {
            deer.navAI.Teleport(visible ? new Vector3(-24f, 0f, 24f) : new Vector3(-40f, 0f, 40f));
            Run(0.5f);
            Assert.Equal(visible, deer.HaveCondition(Conditions.ANIMAL_VISIBLE));
            Assert.Equal(!visible, deer.HaveCondition(Conditions.ANIMAL_NOT_VISIBLE));
        }
        Assert.Empty(Engine.exceptions);
    }
}
