/*
 * Checks the game through the same VillageScene that the console example builds. Each test starts
 * from a fresh Build, drives the scene with Run, Hold and Wait as a player would, then reads
 * component fields and HUD text. Host keeps the scene and the input in static lists, so parallel
 * runs are turned off and every test begins with Build, which resets them. Time passes only in 0.1
 * second frames, so a wait in a test is a count of updates: Wait(1.5) is 15.
 */
using System.IO;
using UnityEngine;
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

        // At level 0, Build's single frame is expected to have dealt 31 cards already. Each card
        // must be level 0, and its card object's sprite must carry its item's name.
        Assert.Equal(31, scene.cards.generatedCardItems.Count);
        for (int i = 0; i < 31; i++)
        {
            Assert.Equal(0, scene.cards.generatedCardItems[i].Level);
            Assert.Equal(scene.cards.generatedCardItems[i].Name, scene.cards.generatedGameObjects[i].GetComponent<Image>().sprite.name);
        }
        Assert.Equal("X 100", scene.player.MoneyText.text);
        // Three villagers and the one starting house of capacity 2.
        Assert.Equal("X 3", scene.player.PeopleText.text);
        Assert.Equal("X 2", scene.player.HouseText.text);
    }

    [Fact]
    public void UpgradeRaisesTheLevelOfTheCardsThatGenerateAdds()
    {
        VillageScene scene = VillageScene.Build();

        // u is the Upgrade key; one Run of a key name is a two-frame tap.
        scene.Run("u");
        Assert.Equal(1, scene.cards.CurrentLevel);
        scene.Run("generate");

        // generate adds 31 more on top of the first 31, which keep level 0. The new ones, at
        // indices 31 to 61, are all Big House, the only level 1 item.
        Assert.Equal(62, scene.cards.generatedCardItems.Count);
        Assert.All(scene.cards.generatedCardItems.GetRange(0, 31), card => Assert.Equal(0, card.Level));
        Assert.All(scene.cards.generatedCardItems.GetRange(31, 31), card => Assert.Equal("Big House", card.Name));
    }

    [Fact]
    public void AFullFieldLeavesTheNextFarmerIdleUntilASlotIsFreed()
    {
        VillageScene scene = VillageScene.Build();
        var people = scene.strip.people;

        // Each tab moves the selection to the next villager and each j changes the selected one's
        // job. Three rounds make all three farmers, and the field's two slots leave the third with
        // no field.
        foreach (string command in new[] { "tab", "j", "tab", "j", "tab", "j" })
        {
            scene.Run(command);
        }
        Assert.Same(people[0], scene.field.person1);
        Assert.Same(people[1], scene.field.person2);
        Assert.Equal(JobType.Farmer, people[2].jobType);
        Assert.Null(people[2].wheatGenerator1);

        // The third goes to the tree, back to farming with no field free, and to the tree again.
        foreach (string command in new[] { "j", "j", "j" })
        {
            scene.Run(command);
        }
        Assert.Same(people[2], scene.tree.person1);

        // The first farmer becomes a woodchopper; the third, made a farmer again, takes its slot.
        foreach (string command in new[] { "tab", "j", "tab", "tab", "j" })
        {
            scene.Run(command);
        }
        Assert.Same(people[2], scene.field.person1);
        // The strip still lists exactly one field, so the job changes added no second entry for
        // it.
        Assert.Single(scene.strip.wheatGenerators);

        // The first, a farmer again with the field full, does not go back to its old field.
        scene.Run("tab");
        scene.Run("j");
        Assert.Null(people[0].wheatGenerator1);
    }

    [Fact]
    public void TutorialPagesStepOnJAndStayReadOnTheNextStart()
    {
        // The prefs file outlives a run. Deleting it makes this Build a first start, with page 1
        // shown.
        File.Delete(PlayerPrefs.FilePath);
        VillageScene scene = VillageScene.Build();
        var pages = scene.tutorial.Tutorials;
        Assert.True(pages[0].activeSelf);

        scene.Run("j");
        Assert.False(pages[0].activeSelf);
        Assert.True(pages[1].activeSelf);
        scene.Run("j");
        Assert.True(pages[2].activeSelf);
        scene.Run("j");
        Assert.DoesNotContain(pages, page => page.activeSelf);

        // A new Build with the prefs file still on disk is expected to show no page.
        scene = VillageScene.Build();
        Assert.DoesNotContain(scene.tutorial.Tutorials, page => page.activeSelf);
    }

    [Fact]
    public void PlacingLandPaysAndPutsTheTopCardBeyondTheSideUnlessMoneyIsShort()
    {
        VillageScene scene = VillageScene.Build();
        // The last of the 31 cards, which is the one placed next.
        CardItem top = scene.cards.generatedCardItems[30];

        // With no arrow chosen, space places nothing: money and the card count are unchanged.
        scene.Run("space");
        Assert.Equal("X 100", scene.player.MoneyText.text);
        Assert.Equal(31, scene.cards.generatedCardItems.Count);

        scene.Run("rightArrow");
        // Placing on the right costs the 20 of MoneyRequired (100 to 80) and uses up one card (31
        // to 30). The clone, named with the stub's "(Clone)" suffix, stands at x 1.
        scene.Run("space");
        Assert.Equal("X 80", scene.player.MoneyText.text);
        Assert.Equal("New Notification: 20 Gold Coins consumed", scene.notifications.GetComponent<Text>().text);
        Assert.Equal(30, scene.cards.generatedCardItems.Count);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == top.CardPrefab.name + "(Clone)" && t.position.x == 1);

        // Set below the price of 20, so the next placement is refused and nothing is spent or used
        // up.
        scene.player.Money = 10;
        scene.Run("space");
        Assert.Equal("New Notification: Not Enough Money to place land. Need 20 Gold coins", scene.notifications.GetComponent<Text>().text);
        Assert.Equal("X 10", scene.player.MoneyText.text);
        Assert.Equal(30, scene.cards.generatedCardItems.Count);
    }

    [Fact]
    public void TabSelectsTheNextVillagerAndWrapsAndEscapeCancels()
    {
        VillageScene scene = VillageScene.Build();
        var people = scene.strip.people;

        // The first tab selects villager 1 and shows its marker. The fourth wraps from villager 3
        // back to villager 1.
        scene.Run("tab");
        Assert.True(people[0].Marker.activeSelf);
        scene.Run("tab");
        Assert.False(people[0].Marker.activeSelf);
        Assert.True(people[1].Marker.activeSelf);
        scene.Run("tab");
        scene.Run("tab");
        Assert.False(people[2].Marker.activeSelf);
        Assert.True(people[0].isSelected);

        // escape clears both the selection and every marker.
        scene.Run("escape");
        Assert.DoesNotContain(people, p => p.Marker.activeSelf || p.isSelected);
    }

    [Fact]
    public void FarmersAndWoodchoppersCarryTheirGoodsToTheDeposits()
    {
        VillageScene scene = VillageScene.Build();
        Person farmer = scene.strip.people[0];
        Person woodchopper = scene.strip.people[1];

        scene.Run("tab");
        scene.Run("j");
        // At MoveSpeed 1, 15 frames cover 1.5 units, more than the about 1.12 from (0, -1) to the
        // field at (-0.5, -1). Seven more seconds are enough for one harvest and a trip to the
        // deposit.
        scene.Wait(1.5f);
        Assert.True(Vector2.Distance(farmer.transform.position, scene.field.transform.position) <= 0.1f);
        scene.Wait(7);
        Assert.Equal("X 5", scene.player.FoodText.text);
        Assert.Equal("New Notification: Deposited 5 Food", scene.notifications.GetComponent<Text>().text);

        scene.Run("tab");
        // Two taps take villager 2 from no job through farmer to woodchopper. One trip then leaves
        // 5 wood and takes the tree from 10 to 5.
        scene.Run("j");
        scene.Run("j");
        scene.Wait(8);
        Assert.Equal("X 5", scene.player.WoodText.text);
        Assert.Equal(5, scene.tree.Health);

        scene.Wait(7);
        // Assert.Null would check the reference itself, which is still set. The stub's == operator
        // treats a destroyed object as null.
        Assert.True(scene.tree == null);
        Assert.Equal(JobType.None, woodchopper.jobType);
        Assert.False(woodchopper.isGoingToWork || woodchopper.isAtWork || woodchopper.isGoingToDeposit);

        // The farmer, made a woodchopper while at work with no tree left, stops working.
        foreach (string command in new[] { "tab", "tab", "j" })
        {
            scene.Run(command);
        }
        scene.Wait(5);
        Assert.False(farmer.isAtWork || farmer.isGoingToDeposit);
    }

    [Fact]
    public void PlacedHouseAddsItsCapacityToTheHouses()
    {
        VillageScene scene = VillageScene.Build();

        // Adds the house prefab straight to the strip, with no card or payment. Its capacity of 2
        // joins the first house's 2, and after one frame the HUD shows 4.
        scene.strip.AddBlock(1, scene.cards.cardItems.Find(card => card.Name == "House").CardPrefab);
        scene.Wait(0.1f);

        Assert.Equal("X 4", scene.player.HouseText.text);
    }

    [Fact]
    public void HoldingQScrollsTheStripWithItsLandAndHomeBringsItBack()
    {
        VillageScene scene = VillageScene.Build();

        // One second with q held moves the strip 0.5 to the left. The field, placed 0.5 left of
        // the strip, moves with it from -0.5 to -1.
        scene.Hold("q", 1);
        Assert.Equal(-0.5, scene.strip.transform.position.x, 3);
        Assert.Equal(-1, scene.field.transform.position.x, 3);

        // The one frame that follows the button is expected to bring the strip back to the town
        // centre at x 0.
        scene.Run("home");
        Assert.Equal(0, scene.strip.transform.position.x, 3);
    }

    [Fact]
    public void EndOfDaySendsAwayTheUnhousedAndPaysTheRest()
    {
        VillageScene scene = VillageScene.Build();
        var people = scene.strip.people;

        // The third, selected, tries the field and the tree and farms with no field free, then leaves.
        foreach (string command in new[] { "tab", "j", "tab", "j", "tab", "j", "j", "j", "endday", "tab" })
        {
            scene.Run(command);
        }

        Assert.True(people[0].isSelected);
        Assert.Same(people[0], scene.field.person1);
        Assert.Equal(2, scene.strip.people.Count);
        Assert.Equal("X 2", scene.player.PeopleText.text);
        Assert.Equal("X 120", scene.player.MoneyText.text);
        Assert.Equal("New Notification: 1 have left the town due to lack of houses. \n20 Gold Coins earned from 2 People.", scene.notifications.GetComponent<Text>().text);
    }

    [Fact]
    public void SpendingPlaysTheMoneySound()
    {
        VillageScene scene = VillageScene.Build();
        AudioSource audio = scene.player.GetComponent<AudioSource>();
        Assert.False(audio.isPlaying);

        // leftArrow picks the left side before space places the top card, which spends 20 and
        // plays the sound.
        scene.Run("leftArrow");
        scene.Run("space");

        Assert.True(audio.isPlaying);
        Assert.Same(scene.player.MoneySound, audio.clip);
        Assert.Equal("X 80", scene.player.MoneyText.text);
    }
}
