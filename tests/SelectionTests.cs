/*
 * Tests in the shared "Engine" collection exercise selection through ISelectable. A selected
 * archer shows its marker, fills the unit info panel, plays one sound and clears again on
 * deselect. Re-enabling the archer must not add a second SelectableObject, and an unbuilt ram
 * shows its outline only while selected. A recruit stops being selectable once it is registered as
 * one of the barrack's workers.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SelectionTests
{
    [Fact]
    public void SelectedUnitShowsItsInfoAndMarkerAndUnbuiltSiegeItsOutline()
    {
        Scene scene = Scene.Build();
        // One 0.05 s engine step runs before the archer is looked up in the game's agent list.
        Engine.Step(0.05f);
        Agent archer = Game.instance.agents.Find(x => x.agentType == AgentType.ARCHER);
        ISelectable selectable = archer;
        GameObject marker = archer.transform.Find("agent_selection").gameObject;

        selectable.Highlight(true);
        selectable.Select();
        Assert.True(marker.activeSelf);
        Assert.Equal(archer, MainGUI.instance.unitInfoAgent);
        // Exactly one play of the archer's audio source is expected for the single Select call.
        Assert.Equal(1, archer.transform.Find("audio_source").GetComponent<AudioSource>().playCount);
        Assert.True(archer.selected);

        selectable.Deselect();
        selectable.Highlight(false);
        Assert.False(marker.activeSelf);
        Assert.False(archer.selected);

        // Disabling and re-enabling the archer must leave exactly one SelectableObject, so enable
        // handling does not stack a duplicate component.
        archer.gameObject.SetActive(false);
        archer.gameObject.SetActive(true);
        Assert.Single(archer.GetComponents<SelectableObject>());

        scene.unbuiltRam.Select();
        Assert.True(scene.unbuiltRam.GetComponent<SelectableObject>().outlineShown);
        Assert.Equal(4f, scene.unbuiltRam.buildingTime);
        scene.unbuiltRam.Deselect();
        Assert.False(scene.unbuiltRam.GetComponent<SelectableObject>().outlineShown);
    }

    [Fact]
    public void WorkerAtItsWorkingPlaceIsSelectedOnlyThroughIt()
    {
        Scene scene = Scene.Build();
        ISelectable recruit = scene.recruit;
        Assert.True(recruit.IsCanBeSelected());

        // Runs up to 10 s of simulated time and stops early once the recruit is in the barrack's
        // workers list.
        CombatTests.Run(10f, () => scene.barrack.workers.Contains(scene.recruit));

        Assert.False(recruit.IsCanBeSelected());
    }
}
