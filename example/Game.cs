/*
 * The host's part: builds the game's scenes and prefabs in code (objects, components, inspector
 * values, event wiring, layers), feeds key presses, steps frames and prints what the game shows.
 * Art and sounds are blank placeholders that carry only their names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class Game
{
    public const int Ground = 6, Player = 7, Enemy = 8, PlayerBullet = 9, EnemyBullet = 10, Item = 11, Sensor = 12, Loot = 13, Zone = 14;

    public static GameObject bulletPrefab, redBulletPrefab, itemPrefab, diamondPrefab, price10Prefab, price30Prefab;
    // The title's clickable items: play, exit and the dropdown sample's button.
    public static readonly Dictionary<string, UnityEvent> clicks = new Dictionary<string, UnityEvent>();
    public static GameObject playItem;
    public static TMP_Dropdown dropdownA, dropdownB;

    static readonly Dictionary<string, string> keyNames = new Dictionary<string, string>
    {
        ["w"] = "w", ["a"] = "a", ["s"] = "s", ["d"] = "d", ["space"] = "space", ["j"] = "j", ["r"] = "r",
        ["up"] = "upArrow", ["down"] = "downArrow", ["left"] = "leftArrow", ["right"] = "rightArrow",
    };

    public static void Main(string[] args)
    {
        New();
        IEnumerable<string> tokens = args.Length > 0 ? args : Console.In.ReadToEnd().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        foreach (string token in tokens)
        {
            Console.WriteLine(Play(token));
            if (Engine.quit)
                break;
        }
    }

    // A new game: the engine emptied, layers, prefabs and scenes registered, the title loaded.
    public static void New(int seed = 1)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        Only(Item, Player);
        Only(Sensor, Enemy);
        Only(Loot, Ground);
        Only(Zone, Enemy);
        foreach ((int a, int b) in new[] { (PlayerBullet, Player), (PlayerBullet, PlayerBullet), (PlayerBullet, EnemyBullet), (EnemyBullet, Enemy), (EnemyBullet, EnemyBullet) })
            Physics2D.IgnoreLayerCollision(a, b);
        BuildPrefabs();
        Engine.AddScene(0, "Title", Title);
        Engine.AddScene(5, "Start", StartRoom);
        Engine.AddScene(3, "Level", Level);
        Engine.AddScene(1, "Store", Store);
        Engine.AddScene(2, "ItemRoom", ItemRoom);
        Engine.LoadScene(0);
    }

    static void Only(int layer, int meets)
    {
        for (int other = 0; other < 32; other++)
            Physics2D.IgnoreLayerCollision(layer, other, other != meets);
    }

    // Plays one token and returns the status line after it.
    public static string Play(string token)
    {
        int logged = Engine.log.Count;
        string error = null;
        string[] parts = token.Split('*');
        int frames = parts.Length == 2 && int.TryParse(parts[1], out int n) && n > 0 ? n : 1;
        string[] keys = parts[0].Split('+');
        if (parts.Length > 2 || parts.Length == 2 && frames.ToString() != parts[1])
            error = "unknown token " + token;
        else if (parts[0] == "wait")
            Frames(frames);
        else if ((parts[0] == "play" || parts[0] == "exit" || parts[0] == "deselect" || parts[0].StartsWith("dropdown:")) && playItem == null)
            error = "no title menu here: " + token;
        else if (parts[0] == "play" || parts[0] == "exit")
            Click(parts[0], playItem.transform.parent.Find(parts[0] == "play" ? "Play" : "Exit").gameObject);
        else if (parts[0] == "deselect")
        {
            EventSystem.current.SetSelectedGameObject(null);
            Frames(1);
        }
        else if (parts[0].StartsWith("dropdown:") && parts[0].Substring(9).Split(',') is string[] v && v.Length == 2
            && int.TryParse(v[0], out int a) && int.TryParse(v[1], out int b))
        {
            dropdownA.value = a;
            dropdownB.value = b;
            Click("dropdown", null);
        }
        else if (keys.All(keyNames.ContainsKey))
        {
            foreach (string key in keys)
                Keyboard.current.Press(keyNames[key]);
            Frames(frames);
            foreach (string key in keys)
                Keyboard.current.Release(keyNames[key]);
        }
        else
            error = "unknown token " + token;
        return Status(error ?? Engine.log.Skip(logged).LastOrDefault());
    }

    static void Click(string item, GameObject selected)
    {
        if (selected != null)
            EventSystem.current.SetSelectedGameObject(selected);
        if (clicks.TryGetValue(item, out UnityEvent click))
            click.Invoke();
        Frames(1);
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.quit; i++)
            Engine.Step();
    }

    public static string Status(string error = null)
    {
        var f = new List<string> { "frame=" + Engine.frame, "scene=" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name };
        GameObject player = GameObject.FindGameObjectWithTag("Player"), ui = GameObject.Find("UI");
        if (player != null)
        {
            var pc = player.GetComponent<PlayerController>();
            var ch = player.GetComponent<Character>();
            var atk = player.GetComponent<Attack>();
            Vector3 p = player.transform.position;
            f.Add($"pos=({p.x:0.00},{p.y:0.00}) facing={(player.transform.localScale.x > 0 ? "right" : "left")} grounded={player.GetComponent<PhysicsCheck>().isGround}");
            f.Add($"health={ch.health}/{ch.maxHealth} attack={atk.attack} volley={atk.attackNumber} attackTime={pc.attackTime:0.##} speed={pc.speed} diamonds={ch.diamondNum}");
        }
        if (GameObject.Find("钻石计数") is GameObject counter)
            f.Add("counter=" + counter.GetComponent<TMP_Text>().text);
        if (ui != null)
            f.Add("hearts=" + string.Concat(Enumerable.Range(1, 10).Select(i => ui.transform.Find("Heart" + i).GetComponent<Image>().color is Color c && c.a == 0 ? '.' : c.r == 1 ? 'W' : 'B')));
        Count(f, "bullets", Engine.Live().Count(g => g.GetComponent<bullet>()));
        Count(f, "enemyBullets", Engine.Live().Count(g => g.GetComponent<RedSlimeBullet>()));
        foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemey"))
            f.Add($"{e.name}={e.GetComponent<Character>().health}");
        Count(f, "items", Engine.Live().Count(g => g.GetComponent<DropedItem>()));
        Count(f, "diamondsLying", Engine.Live().Count(g => g.GetComponent<Diamond>()));
        foreach (SellingItem s in Engine.Live().Select(g => g.GetComponent<SellingItem>()).Where(s => s != null))
            f.Add($"sale={s.lootNum}:{s.price}");
        if (GameObject.Find("RandomPortal") is GameObject portal)
            f.Add("randomPortal=" + portal.GetComponent<SpriteRenderer>().sprite);
        foreach ((string field, string child) in new[] { ("sign", "告示牌通用文本"), ("tp", "TPmessage"), ("item", "物品文本"), ("result", "胜利失败文本") })
            if (ui != null && ui.transform.Find(child).gameObject.activeSelf)
                f.Add($"{field}=\"{ui.transform.Find(child).GetComponent<TMP_Text>().text?.Replace("\n", " ")}\"");
        if (ui != null && ui.transform.Find("BossHealth").gameObject.activeSelf)
            f.Add("bossBar=" + ui.transform.Find("BossHealth").Find("HealthMask").GetComponent<RectTransform>().sizeDelta.x);
        AudioSource music = (ui ?? GameObject.Find("Menu"))?.GetComponent<AudioSource>();
        if (music?.clip != null && music.isPlaying)
            f.Add("music=" + music.clip);
        if (EventSystem.current != null)
            f.Add("selected=" + EventSystem.current.currentSelectedGameObject?.name);
        if (GameObject.Find("DropdownSample") is GameObject sample)
            f.Add($"dropdownText=\"{sample.transform.Find("Text").GetComponent<TMP_Text>().text?.Replace("\n", " ")}\"");
        if (Engine.lastSound != null)
            f.Add("sound=" + Engine.lastSound);
        if (Engine.quit)
            f.Add("quit=True");
        if (error != null)
            f.Add("error=" + error);
        return string.Join(" ", f);
    }

    static void Count(List<string> f, string name, int n)
    {
        if (n > 0)
            f.Add(name + "=" + n);
    }

    // ---- building blocks ----

    static GameObject Obj(string name, float x, float y, Transform parent = null, int layer = 0, string tag = "Untagged", float scale = 1)
    {
        var go = new GameObject(name) { layer = layer, tag = tag };
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        go.transform.localScale = new Vector3(scale, scale, scale);
        return go;
    }

    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    static T Box<T>(GameObject go, float w, float h, bool trigger = false) where T : Collider2D =>
        Add<T>(go, c => { c.size = new Vector2(w, h); c.isTrigger = trigger; });

    static Sprite Art(string name) => new Sprite { name = name };
    static AudioClip Sound(string name) => new AudioClip { name = name };

    // An inspector value on a private [SerializeField] field.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static GameObject Block(float x, float y, float w, float h)
    {
        GameObject go = Obj("Ground", x, y, layer: Ground);
        Box<BoxCollider2D>(go, w, h);
        return go;
    }

    static TMP_Text Text(string name, Transform parent, bool active, string text = null)
    {
        GameObject go = Obj(name, 0, 0, parent);
        go.SetActive(active);
        return Add<TextMeshProUGUI>(go, t => t.text = text);
    }

    // A room: its camera, a floor from left to right and a wall at each end.
    static void Floor(float left, float right)
    {
        Add<FollowPlayer>(Obj("Main Camera", 0, 1), c => c.smooth = 0.1f);
        Block((left + right) / 2, -1, right - left, 1);
        Block(left - 0.5f, 5, 1, 12);
        Block(right + 0.5f, 5, 1, 12);
    }

    // A place the player steps into: a sign or a portal.
    static GameObject Spot(string name, float x)
    {
        GameObject go = Obj(name, x, 0.5f, layer: Item);
        Box<BoxCollider2D>(go, 1, 2, true);
        return go;
    }

    // Sprites loot1..count and their weights on a DropedItem or SellingItem.
    public static void Weigh(object item, int count, Func<int, float> weight)
    {
        for (int i = 1; i <= count; i++)
        {
            item.GetType().GetField("loot" + i).SetValue(item, Art("loot" + i));
            item.GetType().GetField($"loot{i}weight").SetValue(item, weight(i));
        }
    }

    // ---- prefabs ----

    static void BuildPrefabs()
    {
        bulletPrefab = Engine.Prefab(() =>
        {
            GameObject go = Obj("PlayerBullet", 0, 0, layer: PlayerBullet);
            Add<Rigidbody2D>(go, r => r.gravityScale = 0);
            Box<BoxCollider2D>(go, 0.3f, 0.3f, true);
            Add<bullet>(go, b => { b.playerBullet = true; b.inSpeed = 10; b.inDestroyDistance = 64; b.groundAndEnemy = 1 << Ground | 1 << Enemy; });
            Add<Attack>(go);
            Add<Animator>(go);
            return go;
        });
        redBulletPrefab = Engine.Prefab(() =>
        {
            GameObject go = Obj("RedSlimeBullet", 0, 0, layer: EnemyBullet);
            Add<Rigidbody2D>(go, r => r.gravityScale = 0);
            Box<BoxCollider2D>(go, 0.3f, 0.3f, true);
            Add<RedSlimeBullet>(go, b => { b.speed = 6; b.destroyDistance = 100; });
            Add<Attack>(go, a => a.attack = 1);
            Add<Animator>(go);
            return go;
        });
        itemPrefab = Engine.Prefab(() => DroppedItem(0, 0));
        diamondPrefab = Engine.Prefab(() =>
        {
            GameObject go = Obj("Diamond", 0, 0, layer: Loot);
            Add<Rigidbody2D>(go);
            Box<BoxCollider2D>(go, 0.3f, 0.3f);
            Add<SpriteRenderer>(go, s => s.sprite = Art("diamond"));
            Add<Diamond>(go);
            Box<BoxCollider2D>(Obj("Pickup", 0, 0, go.transform, Item), 0.3f, 0.3f, true);
            return go;
        });
        price10Prefab = Engine.Prefab(() => { GameObject go = Obj("Price10", 0, 0); Add<SpriteRenderer>(go, s => s.sprite = Art("price10")); return go; });
        price30Prefab = Engine.Prefab(() => { GameObject go = Obj("Price30", 0, 0); Add<SpriteRenderer>(go, s => s.sprite = Art("price30")); return go; });
    }

    static GameObject DroppedItem(float x, float y)
    {
        GameObject go = Obj("DropedItem", x, y, layer: Item, scale: 2);
        Box<BoxCollider2D>(go, 0.4f, 0.4f, true);
        Add<SpriteRenderer>(go);
        Weigh(Add<DropedItem>(go), 11, i => i >= 8 && i <= 10 ? 1 : 2);
        return go;
    }

    // ---- scenes ----

    static void Title()
    {
        clicks.Clear();
        GameObject menu = Obj("Menu", 0, 0);
        MainMenu mainMenu = Add<MainMenu>(menu, m => m.openning = Sound("opening"));
        Add<AudioSource>(menu);
        playItem = Obj("Play", 0, 1, menu.transform);
        Obj("Exit", 0, -1, menu.transform);
        Add<EventSystem>(Obj("EventSystem", 0, 0), e => e.firstSelectedGameObject = playItem);
        clicks["play"] = new UnityEvent();
        clicks["play"].AddListener(mainMenu.Play);
        clicks["exit"] = new UnityEvent();
        clicks["exit"].AddListener(mainMenu.Exit);

        GameObject sample = Obj("DropdownSample", 0, -3);
        DropdownSample ds = Add<DropdownSample>(sample);
        dropdownA = Add<TMP_Dropdown>(Obj("Dropdown", 0, 0, sample.transform));
        dropdownB = Add<TMP_Dropdown>(Obj("DropdownWithPlaceholder", 0, -1, sample.transform), d => d.value = -1);
        Set(ds, "text", Text("Text", sample.transform, true));
        Set(ds, "dropdownWithoutPlaceholder", dropdownA);
        Set(ds, "dropdownWithPlaceholder", dropdownB);
        clicks["dropdown"] = new UnityEvent();
        clicks["dropdown"].AddListener(ds.OnButtonClick);
    }

    static void StartRoom()
    {
        GameObject world = Obj("World", 0, 0, tag: "World");
        Add<World>(world, w =>
        {
            w.playerBullet = bulletPrefab;
            w.enemyDeadAudio = Sound("enemyDead");
            w.enemyBossDeadAudio = Sound("bossDead");
            w.loseMusic = Sound("loseMusic");
            w.winMusic = Sound("winMusic");
            w.itemAudio = Sound("item");
        });
        Add<ItemText>(world);
        Add<AudioSource>(world);

        GameObject ui = Obj("UI", 0, 0, tag: "UI");
        Add<UI>(ui);
        Add<AudioSource>(ui, a => { a.clip = Sound("levelMusic"); a.volume = 0.3f; a.Play(); });
        Text("告示牌通用文本", ui.transform, false);
        Obj("告示牌图片", 0, 0, ui.transform).SetActive(false);
        Text("TPmessage", ui.transform, false, "按W或↑传送");
        GameObject bar = Obj("BossHealth", 0, 0, ui.transform);
        bar.SetActive(false);
        Add<RectTransform>(Obj("HealthMask", 0, 0, bar.transform), r => r.sizeDelta = new Vector2(1000, 50));
        Text("胜利失败文本", ui.transform, false);
        Add<ItemTextUI>(Text("物品文本", ui.transform, false).gameObject, t => t.itemText = new List<string>
        {
            "", "生命+1", "攻击力+1", "每次射击子弹+1", "生命上限+1，生命+1", "子弹速度+5", "攻击间隔-0.1（不低于0.3）",
            "射程+20", "子弹飞回一次", "子弹追踪敌人", "攻击间隔减半，移速+40，射程减半", "什么也没有",
        });
        Add<DiamondUI>(Text("钻石计数", ui.transform, true).gameObject);
        for (int i = 1; i <= 10; i++)
        {
            int number = i;
            GameObject heart = Obj("Heart" + i, i, 0, ui.transform);
            Add<Image>(heart);
            Add<HealthUI>(heart, h => h.healthnumber = number);
        }

        BuildPlayer();
        Floor(-10, 30);
        Block(8, 0.25f, 1, 1.5f);
        Add<BoardText>(Spot("Sign", 3), b => b.text = "A/D走，空格跳（空中可再跳一次），J射击，在传送门前按W");
        GameObject portal = Spot("Portal", 14);
        Add<SpriteRenderer>(portal, s => s.sprite = Art("portal"));
        Add<Teleport>(portal, t => { t.teleportToNextMap = true; t.teleportIndex = 3; t.teleportPosition = new Vector3(0, 0.25f, 0); });
    }

    static void BuildPlayer()
    {
        GameObject player = Obj("Player", 0, 0.25f, layer: Player, tag: "Player", scale: 5);
        Add<Rigidbody2D>(player);
        Box<CapsuleCollider2D>(player, 0.16f, 0.3f);
        Add<PhysicsCheck>(player, p => { p.checkRadius = 0.1f; p.groundLayer = 1 << Ground; p.bottomOffset = new Vector2(0, -0.8f); p.faceTouchOffset = new Vector2(0.5f, 0); });
        PlayerController pc = Add<PlayerController>(player, p =>
        {
            p.speed = 300; p.jumpForce = 8; p.attackTime = 0.5f; p.hurtForce = 6; p.bullet = bulletPrefab;
            p.jump = Sound("jump"); p.attack = Sound("attack"); p.hurt = Sound("hurt"); p.die = Sound("die");
        });
        Add<PlayerAnimation>(player);
        Add<Character>(player, c =>
        {
            c.maxHealth = 5; c.health = 5; c.invincibilityTime = 2;
            c.OnTakeDamage = new UnityEvent<Transform>();
            c.OnTakeDamage.AddListener(pc.GetHurt);
            c.OnDie = new UnityEvent();
            c.OnDie.AddListener(pc.PlayerDead);
        });
        Add<Attack>(player, a => { a.attack = 1; a.attackNumber = 1; a.attackSpacing = 0.5f; });
        Add<PlayerGotData>(player);
        Add<AudioSource>(player);
        Add<Animator>(player);
        GameObject finder = Obj("EnemyFinder", 0, 0, player.transform, Sensor);
        Box<BoxCollider2D>(finder, 4, 4, true);
        Add<BulletFollowEnemey>(finder);
    }

    // A slime-like enemy: body, attack trigger, probes and loot; the script is added by the caller.
    static GameObject EnemyBody(string name, float x, float scale, float w, float h, float health, int diamonds)
    {
        GameObject go = Obj(name, x, -0.5f + h * scale / 2, layer: Enemy, tag: "Enemey", scale: scale);
        Add<Rigidbody2D>(go);
        Box<CapsuleCollider2D>(go, w, h);
        Box<BoxCollider2D>(go, w, h, true);
        float probe = scale * 0.2f;
        Add<PhysicsCheck>(go, p => { p.checkRadius = 0.1f; p.groundLayer = 1 << Ground; p.bottomOffset = new Vector2(0, -h * scale / 2 - 0.05f); p.faceTouchOffset = new Vector2(-(w * scale / 2 + 0.1f) / probe, 0); });
        Add<Character>(go, c => { c.maxHealth = health; c.health = health; c.invincibilityTime = 0.2f; c.diamondNum = diamonds; c.dropedItem = itemPrefab; c.dropDiamond = diamondPrefab.GetComponent<Diamond>(); });
        Add<Attack>(go, a => a.attack = 1);
        Add<Animator>(go);
        return go;
    }

    static void Level()
    {
        Floor(-15, 65);
        Block(22, 0.25f, 4, 1.5f);
        GameObject jumpPoint = Obj("JumpPoint", 19, 0, layer: Zone);
        Box<BoxCollider2D>(jumpPoint, 1, 2, true);
        Add<JumpPoint>(jumpPoint);

        GameObject portal = Spot("RandomPortal", -6);
        Add<SpriteRenderer>(portal);
        Add<Teleport>(portal, t => t.destroyAfterTeleport = true);
        Add<RandomTeleport>(portal, r => { r.randomTeleport = new List<int> { 1, 2 }; r.store = Art("store"); r.itemRoom = Art("itemRoom"); });

        Add<Slime>(EnemyBody("Slime", 10, 5, 0.16f, 0.2f, 3, 3), s =>
        {
            s.enemyIndex = 1; s.speed = 100; s.chaseAddSpeed = 100; s.hurtTime = 0.5f; s.chaseRadius = 36;
            s.waitTime = 1; s.patrolTime = 1.5f; s.chaseTime = 3; s.chaseTryTime = 2; s.chaseColdDownTime = 1;
        });
        Add<RedSlime>(EnemyBody("RedSlime", 32, 5, 0.16f, 0.2f, 3, 3), s =>
        {
            s.enemyIndex = 2; s.speed = 100; s.chaseAddSpeed = 50; s.hurtTime = 0.5f; s.chaseRadius = 49; s.shootTime = 1.5f;
            s.shootAudio = Sound("shoot"); s.redSlimeBullet = redBulletPrefab;
            s.waitTime = 1; s.patrolTime = 1.5f; s.chaseTime = 3; s.chaseTryTime = 2; s.chaseColdDownTime = 1;
        });
        Add<BossRedSlime>(EnemyBody("Boss", 52, 20, 0.15f, 0.25f, 10, 5), s =>
        {
            s.enemyIndex = 3; s.speed = 50; s.chaseAddSpeed = 100; s.hurtTime = 0.3f; s.chaseRadius = 100;
            s.shootAndChaseTime = 2; s.shootTime = 0.4f; s.attackChasing = true;
            s.BOSSMusic = Sound("bossMusic"); s.shootAudio = Sound("shoot"); s.redSlimeBullet = redBulletPrefab;
            s.waitTime = 1; s.patrolTime = 1; s.chaseTime = 4; s.chaseTryTime = 2; s.chaseColdDownTime = 1;
        });
    }

    static void Room(Action fill)
    {
        Floor(-15, 15);
        Add<TeleportBack>(Spot("TeleportBack", -12));
        fill();
    }

    static void Store() => Room(() =>
    {
        foreach (float x in new[] { -6f, -3f, 0f })
        {
            GameObject go = Obj("SellingItem", x, 0.5f, layer: Item, scale: 2);
            Box<BoxCollider2D>(go, 0.4f, 0.4f, true);
            Add<SpriteRenderer>(go);
            Weigh(Add<SellingItem>(go, s => { s.price10 = price10Prefab; s.price30 = price30Prefab; }), 10, i => 1);
        }
    });

    static void ItemRoom() => Room(() => DroppedItem(-6, 0));
}
