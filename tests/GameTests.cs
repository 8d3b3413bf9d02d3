/*
 * Drives a small dungeon game through Play's text commands and frame stepping, then checks the
 * scene's objects, found by name or tag. Shared helpers drop items from the spawner's carryable
 * list, spawn enemies, latch inventory slots onto the ritual, and walk the player through doors
 * until the room changes. Path finds door routes through the room graph, and ChangeRoom follows
 * them. xUnit creates a new instance for each test, so each test starts from the scene Play.Build
 * makes in the constructor.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Each test builds the scene that the start builds and plays it through the start's commands.
// The engine stand-in is static, so the tests stay in this one class and run one after another.
public class GameTests
{
    public GameTests() => Play.Build();

    /// <summary>
    /// Each lookup searches the scene again on every access, so these properties still work after a
    /// test calls Play.Build a second time.
    /// </summary>
    static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    static PlayerState State => GameObject.Find("status").GetComponent<PlayerState>();
    static RoomGenerator Rooms => GameObject.Find("Handler").GetComponent<RoomGenerator>();
    static EnemySpawner Spawner => GameObject.Find("Handler").GetComponent<EnemySpawner>();
    /// <summary>
    /// The cursor image for a latched item; its enabled flag shows whether anything is held.
    /// </summary>
    static Image Latched => GameObject.Find("$latched").GetComponent<Image>();
    static string EndText => GameObject.Find("end").GetComponent<Text>().text;
    /// <summary>
    /// A null sprite marks an empty slot, and an empty slot's count text is "".
    /// </summary>
    static Sprite SlotSprite(int slot) => GameObject.Find("slot" + slot).GetComponent<Image>().sprite;
    static string SlotCount(int slot) => GameObject.Find("slot" + slot).GetComponentInChildren<Text>().text;
    static string RitualSprite(int slot) => GameObject.Find("ritual" + slot).GetComponent<Image>().sprite.name;
    static void Click(string name) => Play.Command("click " + name);

    static GameObject Drop(string item, Vector3 position)
    {
        // First throws if no carryable item has that name; the newest entry of instantiated is
        // taken as the dropped object.
        Spawner.AddExternal(Spawner.carryableItems.First(i => i.name == item), position);
        return Spawner.instantiated.Last();
    }

    static void PickUp(string item)
    {
        Drop(item, Player.transform.position);
        // One frame lets the player's contact with the item pick it up.
        Play.Frames(1);
    }

    static GameObject SpawnEnemy(float x, float y)
    {
        Spawner.Spawn(1);
        // The newest instantiated object is taken as the spawned enemy and moved into the plane at
        // (x, y).
        GameObject enemy = Spawner.instantiated.Last();
        enemy.transform.position = new Vector3(x, y, 0);
        return enemy;
    }

    // The clued items, in clue order, read from what the ritual drew.
    static string[] CluedItems()
    {
        // Details whose first clue is absent get IndexOf -1 but are filtered out; the rest keep
        // their order in the clue text, so clues naming A before B give [A's sprite, B's sprite].
        string clues = GameObject.Find("clue_text").GetComponent<Text>().text;
        return GameObject.Find("data").GetComponentsInChildren<RitualDetail>()
            .OrderBy(d => clues.IndexOf(d.clues[0])).Where(d => clues.Contains(d.clues[0])).Select(d => d.idSprite.name).ToArray();
    }

    static void PlaceOnRitual(string[] items)
    {
        // Expects each pick-up to land in slot 0, which holds while the inventory starts empty,
        // because each placement empties slot 0 again.
        for (int i = 0; i < items.Length; i++)
        {
            PickUp(items[i]);
            Click("slot0");
            Click("ritual" + i);
        }
    }

    static void WalkThrough(int door)
    {
        // Moves one frame at a time toward the sign of the door's position, so a door at positive
        // x and zero y sends "move 1 0 1". It stops once the room changes or after 100 frames
        // without asserting that it changed.
        Vector3 at = Rooms.doors[door].transform.position;
        RoomState from = Rooms.rs;
        for (int frame = 0; frame < 100 && Rooms.rs == from; frame++)
            Play.Command($"move {System.Math.Sign(at.x)} {System.Math.Sign(at.y)} 1");
    }

    // Door numbers from one room to another through the map's tree.
    static List<int> Path(RoomState from, RoomState back, int index)
    {
        // Depth-first search that skips the room it came from, so it does not step straight back.
        // It returns an empty list at the target and null when no door leads there.
        if (from.index == index)
            return new List<int>();
        for (int door = 0; door < 4; door++)
        {
            RoomState next = from.neighbours[door];
            List<int> rest = next == null || next == back ? null : Path(next, from, index);
            if (rest != null)
            {
                // The door is prepended while the recursion unwinds, so the list runs from the
                // starting room outward; a target behind door 2 gives [2].
                rest.Insert(0, door);
                return rest;
            }
        }
        return null;
    }

    [Fact]
    public void WalkMovesAtSpeedAndAnimatesDirection()
    {
        Play.Command("move 1 0 10");
        // Starting at x 0, ten frames cover speed times frame time times ten, compared to four
        // decimals.
        Assert.Equal(Player.GetComponent<PlayerMovement>().speed * Engine.frameTime * 10, Player.transform.position.x, 4);

        // Each axis pair is checked for the animation it selects; no input gives Idle.
        foreach ((string axes, string state) in new[] { ("1 0", "player_right"), ("-1 0", "player_left"), ("0 1", "player_back"), ("0 -1", "player_front"), ("0 0", "Idle") })
        {
            Play.Command($"move {axes} 1");
            Assert.Equal(state, Player.GetComponent<Animator>().playing);
        }
    }

    [Fact]
    public void CameraDriftsAtHalfVelocityUntilLock()
    {
        Transform view = Camera.main.transform;
        Play.Command("move 1 0 20");
        // After 20 frames the camera has covered exactly half the player's distance.
        Assert.Equal(Player.transform.position.x / 2, view.position.x, 4);

        Play.Command("move 1 0 40");
        // Once the player passes lockX, the camera holds its x while the player walks on.
        Assert.True(Player.transform.position.x > Camera.main.GetComponent<CameraScript>().lockX);
        float stopped = view.position.x;
        Play.Command("move 1 0 10");
        Assert.Equal(stopped, view.position.x);
    }

    [Fact]
    public void WalkingOntoItemsStacksThemBySprite()
    {
        GameObject first = Drop("health_potion", new Vector3(2, 0, 0));
        Play.Command("move 1 0 20");
        // Unity overloads == so that destroyed objects compare equal to null, which Assert.Null
        // would not see.
        Assert.True(first == null);
        PickUp("health_potion");
        PickUp("skull");

        // A second item with the same sprite stacks to count "2", and a new sprite takes the next
        // slot.
        Assert.Equal("health_potion", SlotSprite(0).name);
        Assert.Equal("2", SlotCount(0));
        Assert.Equal("skull", SlotSprite(1).name);
        Assert.Equal("1", SlotCount(1));
    }

    [Fact]
    public void DoorEntersNeighbourRoomAndBack()
    {
        RoomState start = Rooms.rs;
        int door = System.Array.FindIndex(start.neighbours, n => n != null);
        GameObject oldDrop = Drop("skull", new Vector3(-3, -3, 0));

        WalkThrough(door);
        Assert.Same(start.neighbours[door], Rooms.rs);
        // The player enters at the door's position scaled by -0.8, so a door at (a, b) places them
        // at (-0.8a, -0.8b) on the far side, with the camera snapped onto them.
        Assert.Equal(Rooms.doors[door].transform.position * -0.8f, Player.transform.position);
        Assert.Equal(Player.transform.position, Camera.main.transform.position);
        for (int i = 0; i < 4; i++)
            Assert.Equal(Rooms.rs.neighbours[i] != null, Rooms.doors[i].activeSelf);
        Assert.True(oldDrop == null);
        // The enemy values spawned in a room add up to that room's distance.
        Assert.Equal(Rooms.rs.distance, GameObject.FindGameObjectsWithTag("Enemy").Sum(e => e.GetComponent<EnemyScript>().value));

        // Door (door + 2) % 4 is taken as the opposite door, pairing 0 with 2 and 1 with 3.
        WalkThrough((door + 2) % 4);
        Assert.Same(start, Rooms.rs);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
    }

    [Fact]
    public void SpecialItemShowsOnlyInItsRoomUntilPickedUp()
    {
        GameObject[] specials = GameObject.Find("Handler").GetComponent<ItemMap>().specialItems;
        Assert.DoesNotContain(specials, s => s.activeSelf);

        List<GameObject> shown = new List<GameObject>();
        // Visits rooms 2 up to roomCount / 10 - 1, each reached by a fresh path from the current
        // room; each must show exactly one special, all distinct, so with a roomCount of 50 three
        // specials are expected.
        for (int room = 2; room < Rooms.roomCount / 10; room++)
        {
            Path(Rooms.rs, null, room).ForEach(Rooms.ChangeRoom);
            shown.Add(Assert.Single(specials, s => s.activeSelf));
        }
        Assert.Equal(specials.Length, shown.Distinct().Count());

        GameObject last = shown.Last();
        Player.transform.position = last.transform.position;
        Play.Frames(1);
        Assert.True(last == null);
        Path(Rooms.rs, null, 0).ForEach(Rooms.ChangeRoom);
        // The picked-up special is destroyed, so s != null keeps it out of the check; none returns
        // on leaving or on coming back.
        Assert.DoesNotContain(specials, s => s != null && s.activeSelf);
        Path(Rooms.rs, null, Rooms.roomCount / 10 - 1).ForEach(Rooms.ChangeRoom);
        Assert.DoesNotContain(specials, s => s != null && s.activeSelf);
    }

    [Fact]
    public void EnemyChasesInRangeAndHurtsOncePerInvincibility()
    {
        GameObject enemy = SpawnEnemy(7, 0);
        Play.Frames(50);
        // Exact equality holds because an enemy out of range does not move at all.
        Assert.Equal(7, enemy.transform.position.x);

        int health = State.health, damage = enemy.GetComponent<EnemyScript>().damage;
        enemy.transform.position = new Vector3(1.5f, 0, 0);
        // From 1.5 units away the enemy closes in and deals one hit within 20 frames.
        Play.Frames(20);
        Assert.True(enemy.transform.position.x < 1.5f);
        Assert.Equal(health - damage, State.health);

        // The enemy keeps pressing on, but the next 50 frames take nothing.
        Play.Frames(30);
        Assert.Equal(health - damage, State.health);
        Play.Frames(30);
        Assert.Equal(health - 2 * damage, State.health);
    }

    [Fact]
    public void CastHitsEnemyAndShowsRisingFadingDamage()
    {
        // A camera at the usual depth behind the plane; the bolt still flies in the plane.
        Camera.main.transform.position = new Vector3(0, 0, -10);
        EnemyScript enemy = SpawnEnemy(0, 4).GetComponent<EnemyScript>();
        int hp = enemy.hp, magicka = State.magicka;
        // Projects the enemy into screen coordinates, truncated to whole pixels for the mouse
        // command.
        Vector3 aim = Camera.main.WorldToScreenPoint(enemy.transform.position);
        Play.Command($"mouse {(int)aim.x} {(int)aim.y}");
        Play.Command("cast");
        ProjectileScript bolt = Object.FindObjectsOfType<ProjectileScript>().Single();
        Assert.Equal(magicka - bolt.magickaCost, State.magicka);

        Play.Frames(20);
        Assert.True(bolt == null);
        // The bolt's damage is still read from the C# object the test holds after its destruction.
        Assert.Equal(hp - bolt.damage, enemy.hp);
        TextMesh shown = Object.FindObjectsOfType<TextMesh>().Single();
        // The only TextMesh is the damage number, so damage 3 reads "-3".
        Assert.Equal("-" + bolt.damage, shown.text);
        float y = shown.transform.position.y, alpha = shown.color.a;
        Play.Frames(10);
        Assert.True(shown.transform.position.y > y && shown.color.a < alpha);
        Play.Frames(50);
        Assert.True(shown == null);
    }

    [Fact]
    public void CastWithoutEnoughMagickaFiresNothing()
    {
        // A negative increment of the full amount drains magicka to zero before the cast.
        State.IncrementMP(-State.magicka);
        Play.Command("cast");
        Assert.Empty(Object.FindObjectsOfType<ProjectileScript>());
        Assert.Equal(0, State.magicka);
    }

    [Fact]
    public void KilledEnemyDropsItemClearedWithNextRoom()
    {
        EnemyScript enemy = SpawnEnemy(5, 5).GetComponent<EnemyScript>();
        enemy.carriedItem = Spawner.carryableItems[0];
        // A frame passes before the kill so the enemy is running with its carried item set.
        Play.Frames(1);
        enemy.IncrementHP(-enemy.hp);
        Play.Frames(1);
        Assert.True(enemy == null);
        GameObject drop = Spawner.instantiated.Last();
        Assert.Equal(Spawner.carryableItems[0].name, drop.name);
        // The drop takes the item prefab's name and the enemy's exact position.
        Assert.Equal(new Vector3(5, 5, 0), drop.transform.position);

        Rooms.ChangeRoom(System.Array.FindIndex(Rooms.rs.neighbours, n => n != null));
        Play.Frames(1);
        Assert.True(drop == null);
    }

    [Fact]
    public void StatusShowsGradesAndRegeneratesMagicka()
    {
        // Reads the status images as text: the first eight sprite names for health, the next eight
        // for magicka.
        string[] grades() => new[] { 0, 8 }.Select(i => string.Concat(State.GetComponentsInChildren<Image>().Skip(i).Take(8).Select(g => g.sprite.name))).ToArray();
        State.IncrementHP(-5);
        Assert.Equal("##+.....", grades()[0]);
        // The call returns true and refills all eight health cells.
        Assert.True(State.IncrementHP(20));
        Assert.Equal("########", grades()[0]);

        int magicka = State.magicka;
        // 25 frames regenerate exactly one point of magicka.
        Play.Frames(25);
        Assert.Equal(magicka + 1, State.magicka);
        Assert.Equal("#####+..", grades()[1]);
    }

    [Fact]
    public void ClickingFilledSlotLatchesItemToCursor()
    {
        // Clicking an empty slot latches nothing.
        Click("slot0");
        Assert.False(Latched.enabled);

        PickUp("skull");
        Click("slot0");
        Assert.True(Latched.enabled);
        Assert.Same(SlotSprite(0), Latched.sprite);
        Play.Command("mouse 300 250");
        Play.Frames(1);
        // After a frame the latched image sits at the mouse's screen position.
        Assert.Equal(new Vector3(300, 250, 0), Latched.transform.position);
    }

    [Fact]
    public void PotionsRaiseStatsAndAreUsedUp()
    {
        PickUp("health_potion");
        PickUp("health_potion");
        PickUp("magicka_potion");
        // Health drops by 6 so the four-point potion is measured in full.
        State.IncrementHP(-6);
        int health = State.health, magicka = State.magicka;

        Click("slot0");
        Click("apply");
        Assert.Equal(health + 4, State.health);
        // Applying uses one potion from the stack, so "2" becomes "1", and the latch is released.
        Assert.Equal("1", SlotCount(0));
        Click("slot1");
        Click("apply");
        Assert.Equal(magicka + 4, State.magicka);
        Assert.False(Latched.enabled);

        // The last one clears its slot.
        Click("slot0");
        Click("apply");
        Assert.True(SlotSprite(0) == null);
        Assert.Equal("", SlotCount(0));
    }

    [Fact]
    public void ApplyKeepsPotionAtFullStatsAndAnyOtherItem()
    {
        // Sets health to 16 by adding the difference; the test treats this as full stats.
        State.IncrementHP(16 - State.health);
        PickUp("health_potion");
        PickUp("skull");
        foreach (int slot in new[] { 0, 1 })
        {
            Click("slot" + slot);
            Click("apply");
            // Neither item is used up, and the latch is released either way.
            Assert.Equal("1", SlotCount(slot));
            Assert.False(Latched.enabled);
        }
        Assert.Equal(16, State.health);
    }

    [Fact]
    public void RitualSlotsTakeAndGiveBackItems()
    {
        Assert.Equal(3, CluedItems().Length);
        Button activate = GameObject.Find("activate").GetComponent<Button>();
        string[] items = { "skull", "candle", "crystal" };
        // Activation needs all three ritual slots filled, whatever the items are.
        PlaceOnRitual(items.Take(2).ToArray());
        Assert.False(activate.interactable);
        PickUp(items[2]);
        Click("slot0");
        Click("ritual2");
        Assert.Equal(items, Enumerable.Range(0, 3).Select(RitualSprite));
        Assert.True(SlotSprite(0) == null);
        Assert.True(activate.interactable);

        // With nothing latched, clicking a filled ritual slot returns its item to slot 0 and shows
        // "empty".
        Click("ritual1");
        Assert.Equal("empty", RitualSprite(1));
        Assert.Equal(items[1], SlotSprite(0).name);
        Assert.False(activate.interactable);

        // A filled slot that takes another item gives its own back.
        Click("slot0");
        Click("ritual0");
        Assert.Equal(items[1], RitualSprite(0));
        Assert.Equal(items[0], SlotSprite(1).name);
    }

    [Fact]
    public void PotionIsNotPlacedOnRitualSlot()
    {
        PickUp("magicka_potion");
        Click("slot0");
        Click("ritual0");
        // The potion is refused, its slot keeps the count, and the latch is dropped.
        Assert.Equal("empty", RitualSprite(0));
        Assert.Equal("1", SlotCount(0));
        Assert.False(Latched.enabled);
    }

    [Fact]
    public void RitualWithCluedItemsWins()
    {
        // The clued items placed in clue order win the game.
        PlaceOnRitual(CluedItems());
        Click("activate");
        Assert.True(Play.Over);
        Assert.Equal("THE RITUAL IS COMPLETE. YOU WIN", EndText);
    }

    [Fact]
    public void RitualWithWrongItemsFails()
    {
        // One clued item in all three slots matches one clue, not three.
        PlaceOnRitual(Enumerable.Repeat(CluedItems()[0], 3).ToArray());
        Click("activate");
        Assert.Equal("THE RITUAL FAILED", EndText);

        // Rebuilds the scene mid-test; the lookups above find the new objects.
        Play.Build();
        string[] items = CluedItems();
        // Swaps the first clued item for a ritual item that has no clue, so only two of three
        // match.
        items[0] = GameObject.Find("data").GetComponentsInChildren<RitualDetail>().Select(d => d.idSprite.name).Except(items).First();
        PlaceOnRitual(items);
        Click("activate");
        Assert.True(Play.Over);
        Assert.Equal("THE RITUAL FAILED", EndText);
    }

    [Fact]
    public void HealthAtZeroEndsInDeath()
    {
        Assert.False(Play.Over);
        State.IncrementHP(-State.health);
        Assert.True(Play.Over);
        Assert.Equal("YOU DIED", EndText);
    }

    [Fact]
    public void TypedSessionPrintsScreensUntilInputOrGameEnds()
    {
        StringWriter output = new StringWriter();
        Play.Run(new StringReader("move 1 0 10\nfly\n"), output);
        // Splitting on the room header gives three parts, so two screens were printed; the last
        // shows ten frames of rightward walking reaching x 0.80, facing right, and ends with the
        // command help.
        string[] screens = output.ToString().Split("--- room");
        Assert.Equal(3, screens.Length);
        Assert.Contains("player at (0.80, 0.00), aim", screens[2]);
        Assert.Contains("player_right", screens[2]);
        Assert.EndsWith("click NAME | wait N\n", screens[2]);

        State.IncrementHP(-State.health);
        StringReader rest = new StringReader("wait 1\n");
        // With health at zero, Run prints the death banner and stops before reading, leaving "wait
        // 1" unread.
        Play.Run(rest, output);
        Assert.EndsWith("*** YOU DIED ***\n", output.ToString());
        Assert.Equal("wait 1", rest.ReadLine());
    }
}
