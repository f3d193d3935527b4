/*
 * Drives the village game from the console. VillageScene.Build creates each object inactive, fills
 * in its fields and then activates it, so Awake and OnEnable see a finished object. Build then
 * runs one frame so that Start and a first Update have happened before anything is read. Main
 * prints Screen, then passes each line read to Run and prints Screen again, until input ends or
 * the line is "quit". Run turns words into key taps, holds, waits and button calls, and each of
 * these advances time through Host in whole frames of FrameLength. Screen only reads the texts and
 * state the components hold, so it shows what the game code last wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part: builds the scene that Unity would load, runs the frames, presses the keys typed
/// to it and prints the screen after each command.
/// </summary>
public static class Program
{
    public static void Main()
    {
        VillageScene scene = VillageScene.Build();
        Console.WriteLine(scene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                // A command with missing or malformed words throws here, for example "hold q" with
                // no seconds or "wait x". The exception is printed, and the session goes on with
                // the next line.
                scene.Run(line);
            }
            catch (Exception exception)
            {
                Console.WriteLine("Exception: " + exception);
            }
            Console.WriteLine(scene.Screen());
        }
    }
}

/// <summary>
/// The scene: each object is made inactive, given its fields, then activated, managers first.
/// </summary>
public class VillageScene
{
    /// <summary>
    /// Every Host.Frame call gets exactly this length, so Wait(1) runs 10 frames and a single tap
    /// lasts two frames.
    /// </summary>
    public const float FrameLength = 0.1f;
    public PlayerManager player;
    public NotificationManager notifications;
    /// <summary>
    /// The BlockManager that the land blocks are parented to, so moving its transform moves every
    /// block on it.
    /// </summary>
    public BlockManager strip;
    public CardManager cards;
    public DayManager day;
    public TutorialManager tutorial;
    public GameObject townCentre;
    public WheatGenerator field;
    public TreeHealthTracker tree;

    public static VillageScene Build()
    {
        // Empties the static scene list and the input state, so a second Build, as the tests do,
        // finds no objects, enabled maps or held keys from the previous scene.
        Host.Reset();
        var scene = new VillageScene();
        scene.player = Make<PlayerManager>("PlayerManager", p =>
        {
            // The tests expect the HUD to read "X 100" from this after Build's first frame.
            p.Money = 100;
            p.MoneyText = Make<Text>("MoneyText");
            p.PeopleText = Make<Text>("PeopleText");
            p.HouseText = Make<Text>("HouseText");
            p.WoodText = Make<Text>("WoodText");
            p.FoodText = Make<Text>("FoodText");
            // The money sound plays through this source on the same object;
            // SpendingPlaysTheMoneySound expects it to get MoneySound as its clip and be playing
            // after a purchase.
            p.gameObject.AddComponent<AudioSource>();
            p.MoneySound = new AudioClip { name = "MoneySound" };
        });
        scene.notifications = Make<NotificationManager>("NotificationManager", n =>
        {
            // The notification's text, animator and audio live on the manager's own object, and
            // Screen reads the text back through GetComponent<Text>.
            n.gameObject.AddComponent<Text>();
            n.gameObject.AddComponent<Animator>();
            n.gameObject.AddComponent<AudioSource>();
        });
        // Kept in a local as well, so the land setups further down can hand it to OnStrip.
        BlockManager strip = scene.strip = Make<BlockManager>("BlockManager", b =>
        {
            b.MoneyPerDay = 10;
            b.Offset = 0.5f;
            b.LeftSide = 2;
            b.RightSide = 2;
        });
        // The same four names are used for the card sprites and the card items, because a dealt
        // card's Image sprite is expected to be named after its item.
        var names = new[] { "Forest", "Field", "House", "Big House" };
        scene.cards = Make<CardManager>("CardManager", c =>
        {
            c.MoneyRequired = 20;
            c.CurrentLevel = 0;
            c.MustGenerateNewCards = true;
            // Made inactive, so no arrow shows until input turns one on; Screen then reports
            // "none".
            c.LeftArrow = Make<Image>("LeftArrow", null, false).gameObject;
            c.RightArrow = Make<Image>("RightArrow", null, false).gameObject;
            // Prefabs are left inactive, so their behaviours never run in the scene; only the
            // copies that Instantiate activates do.
            c.CardPrefab = Make<CardItemManager>("Card", card =>
            {
                card.CardItemImage = card.gameObject.AddComponent<Image>();
                card.cardItemSprites = names.Select(n => new CardItemSprite { Name = n, ItemSprite = new Sprite { name = n } }).ToList();
            }, false).gameObject;
            // Three items are level 0 and Big House is level 1. The tests expect a level 0 start
            // to deal only level 0 cards, and an upgrade followed by generate to add only Big
            // House.
            c.cardItems = new List<CardItem>
            {
                new CardItem { Name = "Forest", Level = 0, CardPrefab = Make<TreeHealthTracker>("Forest", t => t.Health = 10, false).gameObject },
                new CardItem { Name = "Field", Level = 0, CardPrefab = Make<WheatGenerator>("Field", null, false).gameObject },
                new CardItem { Name = "House", Level = 0, CardPrefab = Make<HouseManager>("House", h => h.HouseCapacity = 2, false).gameObject },
                new CardItem { Name = "Big House", Level = 1, CardPrefab = Make<HouseManager>("Big House", h => h.HouseCapacity = 4, false).gameObject },
            };
        });
        scene.day = Make<DayManager>("DayManager");
        // Three pages, all built inactive; the tutorial test expects page 1 to show on a first
        // start and none once the pages have been read.
        scene.tutorial = Make<TutorialManager>("TutorialManager", t =>
            t.Tutorials = Enumerable.Range(1, 3).Select(i => Make<Image>("Tutorial page " + i, null, false).gameObject).ToList());
        // Both deposits sit at y -1, the same row where the villagers start.
        Make<FoodDepositManager>("FoodDeposit", d => d.transform.position = new Vector3(-1, -1, 0));
        Make<WoodDepositManager>("WoodDeposit", d => d.transform.position = new Vector3(1, -1, 0));
        // A bare object at the origin that serves as the scroll target of "home", so scrolling to
        // it brings the strip back to x 0.
        scene.townCentre = new GameObject("TownCentre");
        // The starting land lies relative to the strip: the house at 0, the field at -0.5 and the
        // forest at 0.5. The house's capacity of 2 is the "X 2" houses shown at the start.
        Make<HouseManager>("House", h => { h.HouseCapacity = 2; OnStrip(h, strip, 0); });
        scene.field = Make<WheatGenerator>("Field", f => OnStrip(f, strip, -0.5f));
        // Health 10 lasts two wood trips in the tests: 5 is left after the first, and the tree is
        // destroyed after the second.
        scene.tree = Make<TreeHealthTracker>("Forest", t => { t.Health = 10; OnStrip(t, strip, 0.5f); });
        for (int i = 1; i <= 3; i++)
        {
            // All three villagers start at (0, -1) with the JobNone sprite and a hidden marker,
            // which the tests expect to show when the villager is selected.
            Make<Person>("Villager " + i, p =>
            {
                p.transform.position = new Vector3(0, -1, 0);
                p.MoveSpeed = 1;
                p.Marker = Make<SpriteRenderer>("Marker " + i, null, false).gameObject;
                p.JobNone = new Sprite { name = "JobNone" };
                p.JobFarmerSprite = new Sprite { name = "JobFarmer" };
                p.JobWoodChopperSprite = new Sprite { name = "JobWoodChopper" };
                p.JobTypeSpriteRender = p.gameObject.AddComponent<SpriteRenderer>();
                p.JobTypeSpriteRender.sprite = p.JobNone;
            });
        }
        // The tests read HUD text right after Build, so every behaviour must already have run
        // Start and one Update.
        Host.Frame(FrameLength);
        return scene;
    }

    /// <summary>
    /// In the stub, AddComponent on an inactive object does not call Awake or OnEnable. They first
    /// run at SetActive(true), after setup has filled in the fields. With active false they wait
    /// until an Instantiate copy is activated. Components that are not MonoBehaviours, such as
    /// Text, are unaffected either way.
    /// </summary>
    private static T Make<T>(string name, Action<T> setup = null, bool active = true) where T : Component, new()
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        T component = gameObject.AddComponent<T>();
        setup?.Invoke(component);
        gameObject.SetActive(active);
        return component;
    }

    /// <summary>
    /// The parent is set first, so the world position written next is stored as an offset from the
    /// strip, at the strip's y and z 0. For example, a field placed at -0.5 on a strip at 0 reads
    /// -1 once the strip has scrolled to -0.5.
    /// </summary>
    private static void OnStrip(Component land, BlockManager strip, float x)
    {
        land.transform.SetParent(strip.transform);
        land.transform.position = new Vector3(strip.transform.position.x + x, strip.transform.position.y, 0);
    }

    /// <summary>
    /// A key name taps that key; hold KEY S, wait S; endday, generate and home are the screen's buttons.
    /// </summary>
    public void Run(string command)
    {
        // Extra spaces produce no empty words, and a blank line gives an empty array, so
        // FirstOrDefault is null and nothing happens, not even a frame.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            // hold and wait advance time themselves and return. The screen buttons break instead,
            // so that one frame runs after the call before Screen is printed.
            case "hold":
                // The syntax is "hold q 1": the key, then seconds.
                Hold(words[1], float.Parse(words[2]));
                return;
            case "wait":
                Wait(float.Parse(words[1]));
                return;
            case "endday":
                day.EndDay();
                break;
            case "generate":
                cards.GenerateCards();
                break;
            case "home":
                strip.HandleScrollTo(townCentre.transform);
                break;
            // Any other word is taken as a key name and matched against the last segment of a
            // binding path, for example "rightArrow" or "space". An unknown key fires no action
            // but still uses two frames.
            default:
                Hold(words[0], FrameLength);
                return;
        }
        Wait(FrameLength);
    }

    /// <summary>
    /// The press fires started and performed at once, before any frame runs, and ReadValue sees the
    /// key as held during the frames. For example, Hold("q", 1) runs 10 frames with q held, then
    /// one more after the release.
    /// </summary>
    public void Hold(string key, float seconds)
    {
        Host.Press(key);
        Wait(seconds);
        Host.Release(key);
        Wait(FrameLength);
    }

    public void Wait(float seconds)
    {
        // Rounds to whole frames: Wait(1.5) runs 15 frames, and Wait(0.04) rounds 0.4 down to 0
        // and runs none.
        for (int frame = 0; frame < Math.Round(seconds / FrameLength); frame++)
        {
            Host.Frame(FrameLength);
        }
    }

    public string Screen()
    {
        var lines = new List<string>
        {
            $"Money {player.MoneyText.text} | People {player.PeopleText.text} | Houses {player.HouseText.text} | Wood {player.WoodText.text} | Food {player.FoodText.text}",
            "Notification: " + notifications.GetComponent<Text>().text,
        };
        // The last entry is the card placed next; the placement test takes the same index, 30 out
        // of 31.
        if (cards.generatedCardItems.Count > 0)
        {
            CardItem top = cards.generatedCardItems[cards.generatedCardItems.Count - 1];
            // The card objects line up with the card items by index, so the sprite shown is the
            // one on the top card's own Image.
            Sprite sprite = cards.generatedGameObjects[cards.generatedGameObjects.Count - 1].GetComponent<Image>().sprite;
            lines.Add($"Top card: {top.Name} (sprite {sprite.name}), level {top.Level}, {cards.generatedCardItems.Count} cards left");
        }
        // Left is checked first, so if both arrows are active the screen says "left".
        lines.Add("Arrow: " + (cards.LeftArrow.activeSelf ? "left" : cards.RightArrow.activeSelf ? "right" : "none"));
        // FindObjectsOfType skips inactive objects and destroyed ones are out of the scene list.
        // Therefore the inactive prefabs and a felled tree are not listed, only land in play,
        // sorted by world x.
        var blocks = Object.FindObjectsOfType<MonoBehaviour>()
            .Select(b => (x: b.transform.position.x, what: b is HouseManager h ? $"house of {h.HouseCapacity}" : b is WheatGenerator ? "field" : b is TreeHealthTracker t ? $"tree of health {t.Health}" : null))
            .Where(b => b.what != null).OrderBy(b => b.x).Select(b => $"{b.what} at x {b.x:0.00}");
        lines.Add($"Strip at x {strip.transform.position.x:0.00}: {string.Join(", ", blocks)}");
        // Villagers are numbered by their index in strip.people, not by their object names, so the
        // numbers shift when one leaves.
        for (int i = 0; i < strip.people.Count; i++)
        {
            Person p = strip.people[i];
            // The work place follows the job: a farmer shows its field and a woodchopper shows its
            // tree. A farmer that got no field has null here.
            MonoBehaviour work = p.jobType == JobType.Farmer ? p.wheatGenerator1 : p.jobType == JobType.WoodChopper ? p.tree : null;
            // Being at work wins over carrying, and carrying wins over going. "going to work"
            // needs a work place, so a farmer still flagged as going but with no field shows as
            // idle.
            string doing = p.isAtWork ? "working" : p.isGoingToDeposit ? "carrying to a deposit" : p.isGoingToWork && work != null ? "going to work" : "idle";
            string place = work == null ? "" : $", {(work is WheatGenerator ? "field" : "tree")} at x {work.transform.position.x:0.00}";
            Vector3 at = p.transform.position;
            lines.Add($"Villager {i + 1}{(p.isSelected ? " (selected)" : "")}: {p.jobType} at ({at.x:0.00}, {at.y:0.00}), {doing}{place}");
        }
        // The index of the first active page, or -1 when every page is hidden.
        int page = tutorial.Tutorials.FindIndex(t => t.activeSelf);
        lines.Add("Tutorial: " + (page < 0 ? "none" : $"page {page + 1} of {tutorial.Tutorials.Count}"));
        // The trailing newline leaves a blank line between successive screens in the console.
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }
}
