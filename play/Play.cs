/*
 * Builds the game's scene in code, then drives it from typed commands and prints each resulting
 * state as text. Build must run first. It resets the engine, creates the objects with their
 * components and values, wires the buttons to script methods, keeps the end text in a static
 * field, and steps one frame. Run then loops over input lines. Command turns a line into Input
 * values and a number of Engine.Step calls through Frames, and Screen reads the scene back by the
 * names and tags Build gave. Frames and Run stop once the end text is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Linq;
using static System.FormattableString;

// Does the engine's part: builds in code the scene that the engine would load, with the inspector's
// values and the button wiring, runs its frames, takes typed commands in place of keyboard and mouse,
// and prints the screen as text. Art is blank: a sprite is its name.
public static class Play
{
    /// <summary>
    /// Printed in place of a screen when a line names no known command, or when its numbers are
    /// missing or do not parse.
    /// </summary>
    const string Usage = "commands: move H V N | mouse X Y | cast | click NAME | wait N";

    static Text endText;

    /// <summary>
    /// Reads the end text's enabled flag, which StateHandler.GameOver turns on. endText is set only
    /// in Build, so this needs Build to have run.
    /// </summary>
    public static bool Over => endText.enabled;

    // Builds the scene and runs its first frame.
    public static void Build()
    {
        // Clears objects, contacts, ignored layer pairs and input left by an earlier Build, so a
        // second Build starts from an empty scene.
        Engine.Reset();

        // Ritual items lie in the map's special rooms and drop from enemies too.
        string[] ritualNames = { "skull", "candle", "crystal", "feather" };
        // Clue i goes with item i; the two arrays are paired by index.
        string[] clues = { "What stays when the flesh is gone.", "A small light that eats itself.", "Light caught in stone.", "It fell from a wing." };
        // Each item is a prefab taken out of the scene, so only copies that scripts make show up
        // on screen.
        GameObject[] ritualItems = ritualNames.Select(Item).ToArray();

        GameObject data = Make("data");
        for (int i = 0; i < ritualItems.Length; i++)
        {
            // One RitualDetail per item, matched to it by the item's sprite and holding that
            // item's single clue, grouped as children of data.
            RitualDetail detail = Make("detail" + i, parent: data).AddComponent<RitualDetail>();
            detail.idSprite = ritualItems[i].GetComponent<SpriteRenderer>().sprite;
            detail.clues = new[] { clues[i] };
        }
        // Screen prints this text on its own line.
        Make("clue_text").AddComponent<Text>();

        GameObject player = Make("player", tag: "Player");
        // Layer 8 marks the player for the collision rule below; Screen finds the player by its
        // Player tag.
        player.layer = 8;
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>();
        // The controller carries only a name. The stub Animator records the state name last
        // played, which Screen prints after the player's place.
        player.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = "player" };
        player.AddComponent<MovementAnimator>();
        player.AddComponent<PlayerMovement>().speed = 4;
        PlayerInventory inventory = player.AddComponent<PlayerInventory>();
        // Ten slots, each named slotN with an image, an InventoryItem holding its index, a button
        // and a child Text for the count. Screen reads the count from the first Text in the slot's
        // hierarchy.
        inventory.hudElements = new GameObject[10];
        for (int i = 0; i < inventory.hudElements.Length; i++)
        {
            GameObject slot = inventory.hudElements[i] = Make("slot" + i);
            slot.AddComponent<Image>();
            InventoryItem item = slot.AddComponent<InventoryItem>();
            item.inventoryID = i;
            // A click on slotN calls LatchItem on that slot's own InventoryItem.
            Clickable(slot, item.LatchItem);
            Make("count", parent: slot).AddComponent<Text>();
        }

        // indicator and bolt are prefabs too; the bolt prefab holds a reference to the indicator
        // prefab.
        GameObject indicator = Engine.Prefab(Make("indicator"));
        indicator.AddComponent<RectTransform>();
        indicator.AddComponent<TextMesh>();
        indicator.AddComponent<DamageIndicator>();
        GameObject bolt = Engine.Prefab(Make("bolt"));
        bolt.layer = 9;
        // A 0.4 by 0.4 box, smaller than the 1 by 1 default.
        bolt.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
        ProjectileScript projectile = bolt.AddComponent<ProjectileScript>();
        projectile.velocity = 0.25f;
        projectile.damageIndicator = indicator;
        player.AddComponent<PlayerWeapon>().projectilePrefabs = new[] { bolt };
        // The player's own projectiles pass through the player and each other.
        Physics2D.IgnoreLayerCollision(8, 9);
        Physics2D.IgnoreLayerCollision(9, 9);

        GameObject view = Make("Main Camera", tag: "MainCamera");
        // The stub view is 600 pixels high, so one world unit is 600 / 13, about 46 pixels. With
        // the camera at the origin, the door at y = 6 shows at pixel 577 and the one at x = 8 at
        // pixel 769, both inside the 800 by 600 view.
        view.AddComponent<Camera>().orthographicSize = 6.5f;
        view.AddComponent<Rigidbody2D>();
        CameraScript follow = view.AddComponent<CameraScript>();
        follow.focus = player;
        follow.lockX = 3;
        follow.lockY = 2;

        GameObject status = Make("status");
        PlayerState state = status.AddComponent<PlayerState>();
        state.health = 10;
        state.magicka = 10;
        // Grades of 0, 1 and 2 points.
        state.healthGrades = state.magickaGrades = new[] { Art("."), Art("+"), Art("#") };
        // Sixteen images under status, health0 to health7 first and then magicka0 to magicka7; for
        // example, i = 11 gives magicka3. Screen relies on this child order when it takes the
        // first eight as health.
        for (int i = 0; i < 16; i++)
            Make((i < 8 ? "health" : "magicka") + i % 8, parent: status).AddComponent<Image>();

        GameObject latched = Make("$latched");
        // $latched starts hidden; Screen prints its sprite name only while the image is enabled.
        latched.AddComponent<Image>().enabled = false;
        latched.AddComponent<DragableElementUI>();
        GameObject apply = Make("apply");
        ApplyUI applyUI = apply.AddComponent<ApplyUI>();
        applyUI.statusObj = status;
        Clickable(apply, applyUI.ApplyBuff);

        Sprite emptySlot = Art("empty");
        // The three ritual slots share one empty sprite, which is also kept as each slot's
        // default. A click on a slot calls its ClickHandler.
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = Make("ritual" + i);
            slot.AddComponent<Image>().sprite = emptySlot;
            RitualUI ritual = slot.AddComponent<RitualUI>();
            ritual.defaultSprite = emptySlot;
            Clickable(slot, ritual.ClickHandler);
        }

        GameObject handler = Make("Handler");
        RoomGenerator rooms = handler.AddComponent<RoomGenerator>();
        rooms.roomCount = 60;
        // Up, right, down and left; the player comes in at 0.8 times the mirrored door, clear of it.
        float[] doorX = { 0, 8, 0, -8 }, doorY = { 6, 0, -6, 0 };
        rooms.doors = new GameObject[4];
        for (int i = 0; i < rooms.doors.Length; i++)
        {
            rooms.doors[i] = Make("door" + i, doorX[i], doorY[i], "door");
            // Each door has a trigger collider, so touching it raises OnTriggerEnter2D rather than
            // OnCollisionEnter2D.
            rooms.doors[i].AddComponent<BoxCollider2D>().isTrigger = true;
        }
        handler.AddComponent<ItemMap>().specialItems = ritualItems;
        EnemySpawner spawner = handler.AddComponent<EnemySpawner>();
        // The Enemy arguments are value, hp, speed and damage, in that order. A bat is worth 1 and
        // has 4 hp, speed 1 and damage 2.
        spawner.enemyPresets = new[] { Enemy("bat", 1, 4, 1, 2), Enemy("slime", 2, 8, 0.5f, 3) };
        // Enemies may carry any ritual item or one of two potions, all of them prefabs.
        spawner.carryableItems = ritualItems.Concat(new[] { Item("health_potion"), Item("magicka_potion") }).ToArray();
        RitualManager ritualManager = handler.AddComponent<RitualManager>();
        ritualManager.activationButton = Make("activate");
        // The activate button starts non-interactable, so a click command on it does nothing until
        // a script enables it.
        Clickable(ritualManager.activationButton, ritualManager.InitiateRitual).interactable = false;
        endText = Make("end").AddComponent<Text>();
        handler.AddComponent<StateHandler>().endText = endText;

        // This first step runs every script's Awake, Start and first Update. StateHandler.Start
        // hides the end text, and a new Text starts enabled, so without this step Over would read
        // true at once. RoomGenerator.Start also sets the current room that Screen reads.
        Engine.Step();
    }

    static GameObject Make(string name, float x = 0, float y = 0, string tag = "Untagged", GameObject parent = null)
    {
        // The new object joins the scene at once. A null parent leaves it at the root.
        GameObject obj = new GameObject(name);
        obj.tag = tag;
        obj.transform.position = new Vector3(x, y, 0);
        obj.transform.parent = parent?.transform;
        return obj;
    }

    /// <summary>
    /// A sprite has no image, only its name, and that name is what Screen prints.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };

    static GameObject Item(string name)
    {
        // Items are prefabs at (3, 2) tagged pickup. Copies keep the tag, and Screen uses that tag
        // to list items.
        GameObject item = Engine.Prefab(Make(name, 3, 2, "pickup"));
        item.AddComponent<SpriteRenderer>().sprite = Art(name);
        item.AddComponent<BoxCollider2D>().isTrigger = true;
        return item;
    }

    static GameObject Enemy(string name, int value, int hp, float speed, int damage)
    {
        GameObject enemy = Engine.Prefab(Make(name, tag: "Enemy"));
        EnemyScript script = enemy.AddComponent<EnemyScript>();
        script.value = value;
        script.hp = hp;
        script.speed = speed;
        script.damage = damage;
        enemy.AddComponent<MovementAnimator>();
        enemy.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = name };
        enemy.AddComponent<SpriteRenderer>().sprite = Art(name);
        enemy.AddComponent<BoxCollider2D>();
        return enemy;
    }

    static Button Clickable(GameObject obj, System.Action onClick)
    {
        // Returns the button so that a caller can set more on it, as Build does with interactable.
        Button button = obj.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    public static void Frames(int count)
    {
        // Steps up to count frames and stops early once the game is over. A count of zero or less
        // steps nothing.
        for (int i = 0; i < count && !Over; i++)
            Engine.Step();
    }

    // Runs one typed command; false for one it does not know.
    public static bool Command(string line)
    {
        // Repeated spaces are dropped. An empty line gives no words, so FirstOrDefault is null, no
        // case matches, and the method returns false.
        string[] word = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        switch (word.FirstOrDefault())
        {
            case "move":
                // The axes stay set for all N frames and are cleared afterwards. For example, move
                // 1 0 10 holds right for ten frames of 0.02 s each.
                Input.axes["Horizontal"] = int.Parse(word[1]);
                Input.axes["Vertical"] = int.Parse(word[2]);
                Frames(int.Parse(word[3]));
                Input.axes.Clear();
                return true;

            case "mouse":
                // Takes screen pixels, the same numbers Place prints after aim. The position holds
                // until the next mouse command.
                Input.mousePosition = new Vector3(int.Parse(word[1]), int.Parse(word[2]), 0);
                return true;

            case "cast":
                // Button 1 reads as pressed down for exactly one frame and is then released.
                Input.mouseButtonsDown[1] = true;
                Frames(1);
                Input.mouseButtonsDown[1] = false;
                return true;

            case "click":
                // A click reaches a button only while it is interactable.
                Button button = GameObject.Find(word[1])?.GetComponent<Button>();
                // An unknown name, or an object without a button, does nothing but still returns
                // true, so a screen is printed.
                if (button != null && button.interactable)
                    button.onClick.Invoke();
                return true;

            case "wait":
                Frames(int.Parse(word[1]));
                return true;
        }
        return false;
    }

    // Prints the screen, then a screen after each command, until the input or the game ends.
    public static void Run(TextReader input, TextWriter output)
    {
        // The first screen prints before any input. A missing or non-numeric argument throws
        // IndexOutOfRange or FormatException and prints the usage line instead; other exceptions
        // propagate.
        output.Write(Screen());
        string line;
        // Over is checked before each read, so the screen printed after the command that ends the
        // game, with its end line, is the last output.
        while (!Over && (line = input.ReadLine()) != null)
        {
            try
            {
                output.Write(Command(line) ? Screen() : Usage + "\n");
            }
            catch (System.Exception e) when (e is System.FormatException || e is System.IndexOutOfRangeException)
            {
                output.WriteLine(Usage);
            }
        }
    }

    public static string Screen()
    {
        StringWriter screen = new StringWriter();
        // Finds objects by the names and tags Build gave. Find sees only active objects, so a
        // hidden or renamed object here fails with a null reference.
        RoomGenerator rooms = GameObject.Find("Handler").GetComponent<RoomGenerator>();
        // Lists only active doors, which are the ones that lead to a neighbouring room.
        screen.WriteLine($"--- room {rooms.rs.index}, doors: " + string.Join(" ", rooms.doors.Where(d => d.activeSelf).Select(d => d.name)));
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        screen.WriteLine($"player at {Place(player)}, {player.GetComponent<Animator>().playing}");
        PlayerState state = GameObject.Find("status").GetComponent<PlayerState>();
        // The first eight images are health and the rest magicka, following the child order Build
        // made.
        Image[] grades = state.GetComponentsInChildren<Image>();
        screen.WriteLine($"health [{Sprites(grades.Take(8))}] {state.health}  magicka [{Sprites(grades.Skip(8))}] {state.magicka}");
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            screen.WriteLine($"enemy {enemy.name} hp {enemy.GetComponent<EnemyScript>().hp} at {Place(enemy)}");
        foreach (GameObject item in GameObject.FindGameObjectsWithTag("pickup"))
            screen.WriteLine($"item {item.name} at {Place(item)}");
        // Bolts that missed fly on out of view.
        foreach (ProjectileScript projectile in Object.FindObjectsOfType<ProjectileScript>())
        {
            Vector3 aim = Camera.main.WorldToScreenPoint(projectile.transform.position);
            // The stub view spans 0 to 800 by 0 to 600 pixels. A bolt past its edge is left out of
            // the screen although it still exists.
            if (aim.x >= 0 && aim.x <= Camera.main.pixelWidth && aim.y >= 0 && aim.y <= Camera.main.pixelHeight)
                screen.WriteLine($"bolt at {Place(projectile.gameObject)}");
        }
        foreach (TextMesh indicator in Object.FindObjectsOfType<TextMesh>())
            screen.WriteLine(Invariant($"shows {indicator.text} at {Place(indicator.gameObject)}, alpha {indicator.color.a:0.00}"));
        GameObject[] slots = player.GetComponent<PlayerInventory>().hudElements;
        // Each slot prints its name, its sprite name or -, and its count. Trim drops the trailing
        // space that an empty count would leave.
        screen.WriteLine("inventory: " + string.Join(" | ", slots.Select(s => (s.name + " " + Sprites(new[] { s.GetComponent<Image>() }) + " " + s.GetComponentInChildren<Text>().text).Trim())));
        Image latched = GameObject.Find("$latched").GetComponent<Image>();
        screen.WriteLine("latched: " + (latched.enabled ? latched.sprite.name : "-"));
        screen.WriteLine(GameObject.Find("clue_text").GetComponent<Text>().text);
        // Uses Write, so the activate state from the next line ends up on this same line.
        screen.Write("ritual: " + string.Join(" | ", Enumerable.Range(0, 3).Select(i => "ritual" + i + " " + GameObject.Find("ritual" + i).GetComponent<Image>().sprite.name)));
        screen.WriteLine(GameObject.Find("activate").GetComponent<Button>().interactable ? ", activate ready" : ", activate off");
        if (Over)
            screen.WriteLine("*** " + endText.text + " ***");
        return screen.ToString();
    }

    /// <summary>
    /// A null sprite prints as -. Grade sprites have one-character names, so eight images read like
    /// ##+.....
    /// </summary>
    static string Sprites(System.Collections.Generic.IEnumerable<Image> images) => string.Concat(images.Select(i => i.sprite == null ? "-" : i.sprite.name));

    // World position and the screen point that aims at it.
    static string Place(GameObject obj)
    {
        // With the camera at the origin, a point at (2, -1) aims at 400 + 2 × 46.15, about 492,
        // and 300 − 46.15, about 254, since aim is rounded to whole pixels.
        Vector3 p = obj.transform.position, aim = Camera.main.WorldToScreenPoint(p);
        return Invariant($"({p.x:0.00}, {p.y:0.00}), aim {aim.x:0} {aim.y:0}");
    }
}
