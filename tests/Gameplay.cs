// One test for each part of the game, played through the example's scenes and token player.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through Game.Play tokens and checks the state the scripts leave behind. Each test
/// starts from Game.New, either directly or through ToStart and ToLevel. The helpers read state
/// through GameObject.Find, FindGameObjectWithTag and Engine.Live, which see only live, active
/// scene objects, so a destroyed or hidden object reads as null or drops out of the list. Tests run
/// one at a time because the keyboard, the input actions, the physics pairs and the engine's object
/// list are static and shared.
/// </summary>
public class Gameplay
{
    internal static void Play(params string[] tokens)
    {
        foreach (string t in tokens)
            Game.Play(t);
    }

    /// <summary>
    /// The first live object tagged Player, or null once no such object remains; the death test
    /// relies on that null.
    /// </summary>
    internal static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    /// <summary>
    /// Throws a NullReferenceException when no live object has that name, because Find then gives
    /// null.
    /// </summary>
    internal static T Of<T>(string name) => GameObject.Find(name).GetComponent<T>();
    internal static T OfPlayer<T>() => Player.GetComponent<T>();
    /// <summary>
    /// Takes each live object's first T, in Engine.Live order; the attack test's Skip(3) expects
    /// the three earlier bullets to come first in that order.
    /// </summary>
    internal static T[] All<T>() => Engine.Live().Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();
    /// <summary>
    /// Null unless UI has a direct child of that name whose own active flag is set. The tests use
    /// null to mean the message is hidden; otherwise they compare its TMP_Text text.
    /// </summary>
    internal static string Shown(string child) => GameObject.Find("UI").transform.Find(child) is Transform t && t.gameObject.activeSelf ? t.GetComponent<TMP_Text>().text : null;
    internal static string Music => Of<AudioSource>("UI").clip.name;

    internal static void Place(GameObject go, float x, float y) => go.transform.position = new Vector3(x, y, 0);

    // A body with diamonds that is not the player, on a layer that meets the triggers the player steps into.
    internal static void Stranger(float x, float y)
    {
        // Step pairs only colliders whose layers are not ignored, so without this line the
        // stranger's box would never meet the Item-layer triggers.
        Physics2D.IgnoreLayerCollision(Game.Item, Game.Enemy, false);
        var go = new GameObject("Stranger") { layer = Game.Enemy };
        // With no gravity the body stays where Place puts it, since Move scales gravity by
        // gravityScale.
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        go.AddComponent<BoxCollider2D>();
        // Forty diamonds could pay for a shop item, so a sale that still does not happen shows the
        // shop goes by who touches it, not by who can pay.
        go.AddComponent<Character>().diamondNum = 40;
        Place(go, x, y);
    }

    // The Start room, its scripts started.
    internal static void ToStart()
    {
        Game.New();
        Play("play", "wait");
    }

    // The Level, through the Start room's portal.
    internal static void ToLevel()
    {
        ToStart();
        // x 14 is the Start room's portal, where the portal test sees its message; w there and two
        // waits load the Level.
        Place(Player, 14, 0.25f);
        Play("w", "wait*2");
    }

    [Fact]
    public void TitleMenuPlaysOpeningKeepsSelectionPlaysAndExits()
    {
        Game.New();
        // A hundred waits leave the title music off; the next wait must start it with the clip
        // named opening.
        Play("wait*100");
        Assert.False(Of<AudioSource>("Menu").isPlaying);
        Play("wait");
        Assert.Equal("opening", Of<AudioSource>("Menu").clip.name);
        // Deselect leaves Play selected, so the menu keeps a selection.
        Play("deselect");
        Assert.Equal("Play", EventSystem.current.currentSelectedGameObject.name);
        Play("play");
        // play opens the Start room, build index 5.
        Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
        // A fresh game, so exit is pressed on the title menu.
        Game.New();
        Play("exit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void WalkSetsVelocityAndFacing()
    {
        ToStart();
        var rb = OfPlayer<Rigidbody2D>();
        Play("d*3");
        // Expects 300 times 0.02, the same step length the jump test's g uses, checked to three
        // decimals.
        Assert.Equal(300 * 0.02f, rb.velocity.x, 3);
        // Facing is the sign of localScale.x at size 5, and a flips it to -5.
        Assert.Equal(5, Player.transform.localScale.x);
        Play("a", "wait*3");
        Assert.Equal(-5, Player.transform.localScale.x);
        Assert.Equal(0, rb.velocity.x);
        // While the player is hurt, walk input leaves the velocity at zero.
        OfPlayer<PlayerController>().isHurt = true;
        Play("d*3");
        Assert.Equal(0, rb.velocity.x);
    }

    [Fact]
    public void JumpDoubleJumpOnceRefilledOnLanding()
    {
        ToStart();
        var rb = OfPlayer<Rigidbody2D>();
        // One physics step of gravity, 9.81 times 0.02, which Move takes off the velocity each
        // step.
        const float g = 9.81f * 0.02f;
        Play("space");
        // The jump sets 8 and the same step's gravity lowers it, so 8 - g means the speed was set
        // before the body moved.
        Assert.Equal(8 - g, rb.velocity.y, 3);
        Assert.Equal("jump", Engine.lastSound);
        Play("wait*10", "space");
        // The double jump sets 15 outright rather than adding to the falling speed.
        Assert.Equal(15 - g, rb.velocity.y, 3);
        Play("wait*5");
        float vy = rb.velocity.y;
        Play("space");
        // A third press in the air changes nothing but gravity, so there is only one air jump.
        Assert.Equal(vy - g, rb.velocity.y, 3);
        // After 200 waits on the ground the air jump works again, so landing refilled it.
        Play("wait*200", "space", "wait*10", "space");
        Assert.Equal(15 - g, rb.velocity.y, 3);

        Play("wait*200");
        var check = OfPlayer<PhysicsCheck>();
        // At x -9.5, against the left wall, pushing left makes the ground, wall-facing and
        // ground-ahead checks all true; turning right clears the wall check.
        Place(Player, -9.5f, 0.25f);
        Play("a*2");
        Assert.True(check.isGround && check.faceTouchWall && check.faceGround);
        Play("d*2");
        Assert.False(check.faceTouchWall);
    }

    [Fact]
    public void AttackFiresAStackedVolleyThenWaitsForAttackTime()
    {
        ToStart();
        OfPlayer<Attack>().attackNumber = 3;
        Play("j");
        float y = Player.transform.position.y;
        // Three bullets spaced 0.5 apart around the player's height give offsets -0.5, 0 and 0.5;
        // sorting and rounding to three decimals remove order and float noise from the comparison.
        Assert.Equal(new[] { -0.5f, 0, 0.5f }, All<bullet>().Select(b => b.transform.position.y - y).OrderBy(d => d).Select(d => (float)System.Math.Round(d, 3)));
        Assert.Equal("attack", Engine.lastSound);
        Assert.Contains("attack", OfPlayer<Animator>().triggers);
        // Eleven more presses fire nothing while the attack waits out its attack time, so the
        // count stays at three.
        Play("j*10", "j");
        Assert.Equal(3, All<bullet>().Length);
        OfPlayer<Attack>().attackNumber = 2;
        Play("wait*15", "j");
        // Two bullets at the same 0.5 spacing sit at -0.25 and 0.25, so the volley stays centred
        // on the player.
        Assert.Equal(new[] { -0.25f, 0.25f }, All<bullet>().Skip(3).Select(b => b.transform.position.y - y).OrderBy(d => d).Select(d => (float)System.Math.Round(d, 3)));
    }

    [Fact]
    public void BulletFliesAlongFacingExpiresAndStopsAtWhatItTouches()
    {
        ToStart();
        Play("a*2", "j");
        bullet b = All<bullet>().Single();
        // Facing left, the bullet flies toward negative x at speed 10.
        Assert.Equal(-10, b.GetComponent<Rigidbody2D>().velocity.x, 3);
        // The expiry trigger is not yet set after 38 waits and is set by 42.
        Play("wait*38");
        Assert.Empty(b.GetComponent<Animator>().triggers);
        Play("wait*4");
        Assert.Contains("bulletDestroyed", b.GetComponent<Animator>().triggers);
        // Precision 0 rounds both numbers to whole units, so this accepts any position that rounds
        // to -8, roughly -8.5 to -7.5.
        Assert.Equal(-8.2f, b.transform.position.x, 0);
        // The bullet is destroyed by then: the stub makes a destroyed object equal null even while
        // the test still holds the reference.
        Play("wait*25");
        Assert.True(b == null);

        // Fired at the block at x 7.5..8.5: stops there, short of its range.
        Place(Player, 0, 0.25f);
        Play("d*2", "j", "wait*40");
        b = All<bullet>().Single();
        Assert.Contains("bulletDestroyed", b.GetComponent<Animator>().triggers);
        // Between 7 and 7.5, the bullet stopped at the block's left face at 7.5 rather than inside
        // it.
        Assert.InRange(b.transform.position.x, 7, 7.5f);

        // So fast that one step carries it past the block: pulled back and stopped before it.
        Play("wait*30");
        Game.bulletPrefab.GetComponent<bullet>().speed = 200;
        // At speed 200 one 0.02 step covers 4 units, so from near 5.8 a single step would end
        // beyond the block at 7.5..8.5.
        Place(Player, 5.8f, 0.25f);
        Play("j", "wait*5");
        b = All<bullet>().Single();
        Assert.Contains("bulletDestroyed", b.GetComponent<Animator>().triggers);
        Assert.InRange(b.transform.position.x, 7, 7.5f);
    }

    [Fact]
    public void HomingBulletsFlyAtTheNearestEnemyWithinTen()
    {
        ToLevel();
        var data = OfPlayer<PlayerGotData>();
        Vector3 slime = GameObject.Find("Slime").transform.position;
        Place(Player, -0.3f, 0.25f);
        // At x -0.3 the slime is out of reach, yet its position is still stored as the target
        // position.
        Play("wait");
        Assert.False(data.getTarget);
        Assert.Equal(slime, data.targetPosition);
        Place(Player, 2, 0.25f);
        Play("wait");
        Assert.True(data.getTarget);
        Game.bulletPrefab.GetComponent<bullet>().bulletFollowEnemey = true;
        Play("j");
        Vector2 v = All<bullet>().Single().GetComponent<Rigidbody2D>().velocity;
        // Homing aims the velocity at the slime: its y part is the speed 10 times the y part of
        // the unit vector from bullet to slime, checked to one decimal.
        Assert.Equal(((Vector2)(slime - All<bullet>().Single().transform.position)).normalized.y * 10, v.y, 1);
        // At x -5 the target is lost again.
        Place(Player, -5, 0.25f);
        Play("wait");
        Assert.False(data.getTarget);
    }

    [Fact]
    public void TouchDamagesKnocksBackAndGrantsInvincibility()
    {
        ToLevel();
        var ch = OfPlayer<Character>();
        // At x 9.3 the player touches an enemy, and one touch takes one health point.
        Place(Player, 9.3f, 0.25f);
        Play("wait");
        Assert.Equal(4, ch.health);
        Assert.True(OfPlayer<PlayerController>().isHurt && ch.invincible);
        Assert.Equal("hurt", Engine.lastSound);
        // The knock-back throws the player left faster than 5.
        Assert.True(OfPlayer<Rigidbody2D>().velocity.x < -5);
        // Put back on the enemy, the player loses no more health while invincible.
        Place(Player, 9.3f, 0.25f);
        Play("wait*20");
        Assert.Equal(4, ch.health);
        // After 26 waits the hurt state has ended but invincibility still holds.
        Play("wait*6");
        Assert.False(OfPlayer<PlayerController>().isHurt);
        Assert.True(ch.invincible);
        // 75 waits away from the enemy end the invincibility.
        Place(Player, -10, 0.25f);
        Play("wait*75");
        Assert.False(ch.invincible);
        Assert.Contains("hurt", OfPlayer<Animator>().triggers);

        // A player bullet hurts the slime, which staggers and then chases.
        var slime = Of<Slime>("Slime");
        Place(Player, slime.transform.position.x - 3, 0.25f);
        Play("d*2", "j");
        // Waits at most 30 steps for the hit, so the check does not depend on the exact flight
        // time; a miss leaves health at 3 and the next assert fails.
        for (int i = 0; i < 30 && slime.GetComponent<Character>().health == 3; i++)
            Play("wait");
        Assert.Equal(2, slime.GetComponent<Character>().health);
        Play("wait");
        // The hit slime stands still while it staggers.
        Assert.Equal(0, slime.GetComponent<Rigidbody2D>().velocity.x);
        Play("wait*26");
        Assert.True(slime.getHurt == 0 && slime.chasing);
    }

    [Fact]
    public void DeathShowsLoseAndRStartsOver()
    {
        ToLevel();
        // With one health point, the single touch at x 9.3 kills.
        OfPlayer<Character>().health = 1;
        Place(Player, 9.3f, 0.25f);
        Play("wait");
        Assert.StartsWith("胜败乃兵家常事", Shown("胜利失败文本"));
        Assert.Equal("loseMusic", Music);
        Assert.Equal("die", OfPlayer<AudioSource>().clip.name);
        // After death, walk keys no longer change the input direction.
        Play("d*3");
        Assert.Equal(0, OfPlayer<PlayerController>().inputDirection.x);
        Play("r", "wait");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        // r returns to the title and World, UI and the player are all gone: each lookup gives
        // null, so ?? falls through to the last, which is null too.
        Assert.Null(GameObject.Find("World") ?? GameObject.Find("UI") ?? Player);
    }

    [Fact]
    public void SlimeWaitsPatrolsTurnsChasesAndJumps()
    {
        ToLevel();
        var slime = Of<Slime>("Slime");
        var rb = slime.GetComponent<Rigidbody2D>();
        // The slime first waits, then after 50 steps patrols toward negative x at speed 2.
        Assert.True(slime.waiting);
        Play("wait*50");
        Assert.True(slime.patrolling);
        Assert.Equal(-2, rb.velocity.x, 3);
        Play("wait*75");
        // After 75 steps of patrol it waits again.
        Assert.True(slime.waiting);

        // Near the left end, at x -14.45, it turns and localScale.x becomes -5.
        Place(slime.gameObject, -14.45f, 0);
        Play("wait*2");
        Assert.Equal(-5, slime.transform.localScale.x);

        Place(slime.gameObject, 10, 0);
        slime.transform.localScale = new Vector3(5, 5, 1);
        Place(Player, 6, 0.25f);
        Play("wait");
        // With localScale.x at 5, the side it first patrolled toward, and the player 4 units that
        // way, it chases at speed 4.
        Assert.True(slime.chasing);
        Assert.Equal(-4, rb.velocity.x, 3);

        Place(slime.gameObject, 19, 0);
        slime.transform.localScale = new Vector3(-5, 5, 1);
        Place(Player, 23, 1.75f);
        Play("wait*3");
        // With the player 4 units ahead and 1.75 up, the slime jumps, its upward speed above 10.
        Assert.True(rb.velocity.y > 10);

        Place(slime.gameObject, 15, 0);
        Place(Player, 18, 1.75f);
        // Unsimulated, the player neither falls nor counts as a collider, since Collider2D.Taking
        // needs a simulated body, so it stays out of reach above the slime.
        OfPlayer<Rigidbody2D>().simulated = false;
        Play("wait*110");
        // 110 steps pause the chase; 50 more end the pause.
        Assert.True(slime.pauseChase);
        Play("wait*50");
        Assert.False(slime.pauseChase);
    }

    [Fact]
    public void RedSlimeShootsAtThePlayerWhileChasing()
    {
        ToLevel();
        Place(Player, 28, 0.25f);
        Play("wait");
        RedSlimeBullet shot = All<RedSlimeBullet>().Single();
        Assert.Equal("shoot", Engine.lastSound);
        // The shot flies left, toward the player, faster than 5.9.
        Assert.True(shot.GetComponent<Rigidbody2D>().velocity.x < -5.9f);
        Play("wait*30");
        // 30 steps later it has hit: health reads 4 and the shot plays its destroyed trigger.
        Assert.Equal(4, OfPlayer<Character>().health);
        Assert.Contains("bulletDestroyed", shot.GetComponent<Animator>().triggers);
        Play("wait*13");
        // 13 steps after that the shot is destroyed.
        Assert.True(shot == null);
        Place(Player, 0, 0.25f);
        Play("wait*35");
        // The first shot is gone, so the one live shot here was fired after it.
        Assert.Single(All<RedSlimeBullet>());
    }

    [Fact]
    public void BossChaseBringsMusicAndBarAndSwitchesAttacks()
    {
        ToLevel();
        var boss = Of<BossRedSlime>("Boss");
        Place(Player, 45, 0.25f);
        Play("wait");
        Assert.Equal("bossMusic", Music);
        // HealthMask at its full width of 1000 shows the bar appeared with the boss at full
        // health.
        Assert.Equal(1000, GameObject.Find("HealthMask").GetComponent<RectTransform>().sizeDelta.x);
        Assert.True(boss.attackShooting);
        Assert.Single(All<RedSlimeBullet>());
        Place(Player, 0, 0.25f);
        // Away and unsimulated, the player cannot be hit, and boss health 5 shows the bar's
        // proportion.
        OfPlayer<Rigidbody2D>().simulated = false;
        boss.GetComponent<Character>().health = 5;
        Play("wait*105");
        // Health 5 draws the mask at 500, half the full width.
        Assert.Equal(500, GameObject.Find("HealthMask").GetComponent<RectTransform>().sizeDelta.x);
        Assert.True(boss.attackChasing);
        // Chasing raises the speed to chaseAddSpeed plus 50.
        Assert.Equal(boss.chaseAddSpeed + 50, boss.speed);
        Play("wait*100");
        Assert.Null(GameObject.Find("BossHealth"));
        // 100 steps later the bar is gone and the level music is back.
        Assert.Equal("levelMusic", Music);
    }

    [Fact]
    public void DeadEnemiesDropLootStayDeadAndTheBossWins()
    {
        ToLevel();
        GameObject.Find("Slime").GetComponent<Character>().health = 1;
        Place(Player, 5, 0.25f);
        // Facing right from x 5, one shot kills the slime that was left with one health point.
        Play("d", "j", "wait*25");
        Assert.Null(GameObject.Find("Slime"));
        Assert.Single(All<DropedItem>());
        Assert.Equal(3, All<Diamond>().Length);
        Assert.Equal("enemyDead", Engine.lastSound);
        // Its death is stored in World.enemyKilled at index 1.
        Assert.True(Of<World>("World").enemyKilled[1]);
        SceneManager.LoadScene(3);
        Play("wait*2");
        // Reloading build index 3 leaves the slime out, since its stored death keeps it dead.
        Assert.Null(GameObject.Find("Slime"));

        GameObject.Find("Boss").GetComponent<Character>().health = 1;
        Place(Player, 47, 0.25f);
        Play("j", "wait*30");
        Assert.Null(GameObject.Find("Boss"));
        Assert.Equal("bossDead", Of<AudioSource>("World").clip.name);
        Assert.StartsWith("恭喜击败boss", Shown("胜利失败文本"));
        // Killing the boss shows the win text and plays the win music.
        Assert.Equal("winMusic", Music);
        Play("d*3");
        Assert.Equal(0, OfPlayer<PlayerController>().inputDirection.x);
        // 240 steps later the bar is gone but the text still shows; 500 more hide it.
        Play("wait*240");
        Assert.Null(GameObject.Find("BossHealth"));
        Assert.NotNull(Shown("胜利失败文本"));
        Play("wait*500");
        Assert.Null(Shown("胜利失败文本"));
        Play("r", "wait");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LootAppliesItsEffectAndShowsItsText()
    {
        ToStart();
        SceneManager.LoadScene(2);
        Play("wait");
        Of<DropedItem>("DropedItem").lootNum = 3;
        Place(Player, -9, 0.25f);
        // The sprite follows the lootNum set before this step: loot3 for 3.
        Play("wait");
        Assert.Equal("loot3", Of<SpriteRenderer>("DropedItem").sprite.name);
        Stranger(GameObject.Find("DropedItem").transform.position.x, 0.5f);
        Play("wait");
        // The stranger standing on the item sets off nothing, and no text shows.
        Assert.Null(Shown("物品文本"));
        Play("d*22");
        // Walking into it, loot 3 raises attackNumber to 2 and shows its line, and the item is
        // gone.
        Assert.Equal(2, OfPlayer<Attack>().attackNumber);
        Assert.Equal("每次射击子弹+1", Shown("物品文本"));
        Assert.Equal("item", Engine.lastSound);
        Assert.Null(GameObject.Find("DropedItem"));
        // The text hides within 100 steps.
        Play("wait*100");
        Assert.Null(Shown("物品文本"));
    }

    [Fact]
    public void DiamondPopsOutAndCountsWhenTouched()
    {
        ToStart();
        Diamond d = Object.Instantiate(Game.diamondPrefab, new Vector3(2, 0.5f, 0), Quaternion.identity).GetComponent<Diamond>();
        Play("wait");
        Vector2 v = d.GetComponent<Rigidbody2D>().velocity;
        // The pop-out speed is random, within -3..3 sideways and 0..6 upward.
        Assert.InRange(v.x, -3, 3);
        Assert.InRange(v.y, 0, 6);
        Play("wait*60");
        Stranger(d.transform.position.x, d.transform.position.y);
        // After 60 steps the diamond has settled; the stranger stands on it first, then the player
        // walks right into it.
        Play("wait", "d*30");
        Assert.Equal(1, OfPlayer<Character>().diamondNum);
        // The count shows three digits, so 1 reads as 001.
        Assert.Equal("001", Of<TMP_Text>("钻石计数").text);
        Assert.Equal("item", Engine.lastSound);
        Assert.True(d == null);
    }

    [Fact]
    public void ShopSellsForDiamondsAndRefusesTooFew()
    {
        ToStart();
        SceneManager.LoadScene(1);
        Play("wait*2");
        SellingItem item = All<SellingItem>().OrderBy(s => s.transform.position.x).First();
        var ch = OfPlayer<Character>();
        // One diamond short of the price.
        ch.diamondNum = item.price - 1;
        item.lootNum = 1;
        Stranger(-6.5f, 0.5f);
        Place(Player, -6.5f, 0.25f);
        Play("wait*5");
        // With too few diamonds the item stays.
        Assert.True(item != null);
        Place(Player, -9, 0.25f);
        // Stepping off ends the contact, so coming back counts as a new entry: Step sends
        // OnTriggerEnter2D only for pairs not already touching.
        Play("wait*5");
        ch.diamondNum = 40;
        Place(Player, -6.5f, 0.25f);
        Play("wait*2");
        Assert.True(item == null);
        // The destroyed item still reads its price and lootNum, because Destroy only marks the
        // object and its fields stay readable.
        Assert.Equal(40 - item.price, ch.diamondNum);
        Assert.Equal((40 - item.price).ToString("000"), Of<TMP_Text>("钻石计数").text);
        Assert.Equal(Of<ItemTextUI>("物品文本").itemText[item.lootNum], Shown("物品文本"));
        Assert.Equal("item", Engine.lastSound);
    }

    [Fact]
    public void PortalsTakeThePlayerAwayAndBack()
    {
        ToStart();
        Stranger(14, 0.5f);
        // Only the player uses the portal: with the stranger on it, up neither loads a scene nor
        // shows the message.
        Play("up", "wait");
        Assert.Equal(("Start", null), (SceneManager.GetActiveScene().name, Shown("TPmessage")));
        Place(Player, 14, 0.25f);
        Play("wait");
        Assert.Equal("按W或↑传送", Shown("TPmessage"));
        Play("up", "wait");
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        // The World keeps the room and the x the player left from.
        Assert.Equal(("Start", 14f), (Of<World>("World").roomBefore, Of<World>("World").positionBefore.x));
        Play("wait");
        // The player arrives at (0, 0.25).
        Assert.Equal(new Vector3(0, 0.25f, 0), Player.transform.position);

        int room = Of<Teleport>("RandomPortal").teleportIndex;
        // The random portal's sprite names its room: store for index 1, itemRoom otherwise.
        Assert.Equal(room == 1 ? "store" : "itemRoom", Of<SpriteRenderer>("RandomPortal").sprite.name);
        Place(Player, -6, 0.25f);
        Play("w", "wait*2");
        Assert.Equal(room, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(-10, Player.transform.position.x);
        Stranger(-12, 0.5f);
        Play("w", "wait*2");
        // The stranger at the way back does not use that portal either.
        Assert.Equal(room, SceneManager.GetActiveScene().buildIndex);
        Place(Player, -12, 0.25f);
        Play("w", "wait*2");
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Assert.Equal(-6, Player.transform.position.x);
        // Back in the Level at x -6, the used random portal is gone and no portal message shows.
        Assert.Null(GameObject.Find("RandomPortal"));
        Assert.Null(Shown("TPmessage"));
    }

    [Fact]
    public void SignShowsWhileThePlayerStays()
    {
        ToStart();
        Stranger(3, 0.5f);
        Play("wait");
        // The sign ignores the stranger.
        Assert.Null(Shown("告示牌通用文本"));
        Play("d*20");
        // Walking onto it shows the sign's text and picture.
        Assert.StartsWith("A/D走", Shown("告示牌通用文本"));
        Assert.True(GameObject.Find("告示牌图片") != null);
        Play("d*20");
        // Walking on past it hides both.
        Assert.Null(Shown("告示牌通用文本"));
        Assert.Null(GameObject.Find("告示牌图片"));
    }

    [Fact]
    public void HeartsShowHealthAndMaxHealth()
    {
        ToStart();
        OfPlayer<Character>().health = 3;
        Play("wait");
        Color[] hearts = Enumerable.Range(1, 10).Select(i => Of<UnityEngine.UI.Image>("Heart" + i).color).ToArray();
        // Health 3 of 5 gives three white hearts and two blue lost ones; the five beyond the
        // maximum are invisible.
        Assert.Equal(new[] { Color.white, Color.white, Color.white, Color.blue, Color.blue }, hearts.Take(5));
        Assert.All(hearts.Skip(5), c => Assert.Equal(0, c.a));
    }

    [Fact]
    public void CameraMovesTowardThePlayer()
    {
        ToStart();
        Transform cam = GameObject.Find("Main Camera").transform;
        Vector3 before = cam.position;
        Play("wait");
        Vector3 target = Player.transform.position + new Vector3(0, 1, 0);
        // One step moves the camera a tenth of the way to a point 1 above the player. With the
        // camera at (0, 0) and that point at (0, 1.25), the result is (0, 0.125); Vector3 equality
        // allows 1e-5.
        Assert.Equal(before + (target - before) * 0.1f, cam.position);
    }

    [Fact]
    public void WorldUIAndPlayerPersistAndANewWorldResetsUpgrades()
    {
        ToLevel();
        // Each object converts to true while it is live.
        Assert.True(GameObject.Find("World") && GameObject.Find("UI") && Player);
        bullet prefab = Game.bulletPrefab.GetComponent<bullet>();
        OfPlayer<Character>().GotLoot(8);
        OfPlayer<Character>().GotLoot(5);
        Of<World>("World").enemyKilled[1] = true;
        OfPlayer<PlayerController>().PlayerDead();
        // r goes to the title and play starts a new world after the death.
        Play("r", "wait", "play", "wait");
        // The bullet prefab is back to speed 10 without comeback, whatever the two loot effects
        // changed.
        Assert.Equal((10f, false), (prefab.speed, prefab.bulletComeback));
        Assert.False(Of<World>("World").enemyKilled[1]);
    }

    [Fact]
    public void DropdownSampleShowsValuesOrAnError()
    {
        Game.New();
        Play("dropdown:1,2");
        // Two selections show as the line "Selected values:" followed by "1 - 2"; a -1 among them
        // shows the error instead.
        Assert.Equal("Selected values:\n1 - 2", Of<DropdownSample>("DropdownSample").transform.Find("Text").GetComponent<TMP_Text>().text);
        Play("dropdown:1,-1");
        Assert.Equal("Error: Please make a selection", Of<DropdownSample>("DropdownSample").transform.Find("Text").GetComponent<TMP_Text>().text);
    }
}
