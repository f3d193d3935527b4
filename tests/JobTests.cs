using UnityEngine.UI;
using Xunit;

// The scene is static, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, through the scene that the example builds and the keys and buttons a player uses.
/// </summary>
public class JobTests
{
    [Fact]
    public void StartDealsCardsOfTheCurrentLevelAndShowsTheHud()
    {
        VillageScene scene = VillageScene.Build();

        Assert.Equal(31, scene.cards.generatedCardItems.Count);
        for (int i = 0; i < 31; i++)
        {
            Assert.Equal(0, scene.cards.generatedCardItems[i].Level);
            Assert.Equal(scene.cards.generatedCardItems[i].Name, scene.cards.generatedGameObjects[i].GetComponent<Image>().sprite.name);
        }
        Assert.Equal("X 100", scene.player.MoneyText.text);
        Assert.Equal("X 3", scene.player.PeopleText.text);
        Assert.Equal("X 2", scene.player.HouseText.text);
    }

    [Fact]
    public void UpgradeRaisesTheLevelOfTheCardsThatGenerateAdds()
    {
        VillageScene scene = VillageScene.Build();

        scene.Run("u");
        Assert.Equal(1, scene.cards.CurrentLevel);
        scene.Run("generate");

        Assert.Equal(62, scene.cards.generatedCardItems.Count);
        Assert.All(scene.cards.generatedCardItems.GetRange(0, 31), card => Assert.Equal(0, card.Level));
        Assert.All(scene.cards.generatedCardItems.GetRange(31, 31), card => Assert.Equal("Big House", card.Name));
    }

    [Fact]
    public void AFullFieldLeavesTheNextFarmerIdleUntilASlotIsFreed()
    {
        VillageScene scene = VillageScene.Build();
        var people = scene.strip.people;

        foreach (string command in new[] { "tab", "j", "tab", "j", "tab", "j" })
        {
            scene.Run(command);
        }
        Assert.Same(people[0], scene.field.person1);
        Assert.Same(people[1], scene.field.person2);
        Assert.Equal(JobType.Farmer, people[2].jobType);
        Assert.Null(people[2].wheatGenerator1);

        // The first farmer becomes a woodchopper; the third, asked again (woodchopper, then farmer), takes its slot.
        foreach (string command in new[] { "tab", "j", "tab", "tab", "j", "j" })
        {
            scene.Run(command);
        }
        Assert.Same(people[2], scene.field.person1);
        Assert.Single(scene.strip.wheatGenerators);
    }
}
