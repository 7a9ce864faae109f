// The rules and branches the gameplay rests on.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Gameplay;

public class Rules
{
    [Fact]
    public void WeightedChoiceScaleAndPriceTags()
    {
        ToStart();
        // The dropped item in scene 2 is checked first, then the three shop items in scene 1.
        SceneManager.LoadScene(2);
        Play("wait");
        // The weight function is nonzero only at 9 of the 11 options, so the item can only land on
        // loot 9.
        Game.Weigh(Of<DropedItem>("DropedItem"), 11, i => i == 9 ? 1 : 0);
        Play("wait");
        Assert.Equal(9, Of<DropedItem>("DropedItem").lootNum);
        Assert.Equal(1, GameObject.Find("DropedItem").transform.localScale.x);

        SceneManager.LoadScene(1);
        Play("wait");
        SellingItem[] items = All<SellingItem>();
        // Each shop item gets a weight that is nonzero for one loot only: 7, 8 and 10.
        Game.Weigh(items[0], 10, i => i == 7 ? 1 : 0);
        Game.Weigh(items[1], 10, i => i == 8 ? 1 : 0);
        Game.Weigh(items[2], 10, i => i == 10 ? 1 : 0);
        Play("wait");
        // Expected: loot 7 costs 10, carries the Price10 tag and is drawn at scale 2, while loots
        // 8 and 10 cost 30, carry Price30 and stay at scale 1.
        Assert.Equal(new[] { (7, 10, "Price10(Clone)", 2f), (8, 30, "Price30(Clone)", 1f), (10, 30, "Price30(Clone)", 1f) },
            items.Select(s => (s.lootNum, s.price, s.transform.Find(s.price == 10 ? "Price10(Clone)" : "Price30(Clone)")?.gameObject.name, s.transform.localScale.x)));
        Assert.Equal("loot8", items[1].GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void GotLootOneToTen()
    {
        ToStart();
        var ch = OfPlayer<Character>();
        var pc = OfPlayer<PlayerController>();
        var atk = OfPlayer<Attack>();
        bullet b = Game.bulletPrefab.GetComponent<bullet>();
        // Health starts at 3, so the ten loots must leave it at 5 against a max of 6.
        ch.health = 3;
        for (int i = 1; i <= 10; i++)
            ch.GotLoot(i);
        Assert.Equal((5f, 6f, 2, 2), (ch.health, ch.maxHealth, atk.attack, atk.attackNumber));
        Assert.Equal((15f, 42f, true, true), (b.speed, b.destroyDistance, b.bulletComeback, b.bulletFollowEnemey));
        Assert.Equal((0.2f, 340f), (pc.attackTime, pc.speed));
        // attackTime is raised after the loop to check that another loot 6 leaves it at 0.3.
        pc.attackTime = 0.3f;
        ch.GotLoot(6);
        Assert.Equal(0.3f, pc.attackTime);
    }

    [Fact]
    public void DiamondCounterShowsThreeDigits()
    {
        ToStart();
        var ui = Of<DiamondUI>("钻石计数");
        // Each count must show zero-padded to three digits, as 7 shows "007".
        foreach ((int n, string shown) in new[] { (7, "007"), (42, "042"), (123, "123") })
        {
            ui.diamondNum = n;
            // A frame runs before the text is read.
            Play("wait");
            Assert.Equal(shown, ui.GetComponent<TMP_Text>().text);
        }
    }

    [Fact]
    public void MaxHealthCapIsThePlayersAndHealthCapEveryones()
    {
        ToLevel();
        var slime = Of<Character>("Slime");
        foreach (Character ch in new[] { OfPlayer<Character>(), slime })
            (ch.maxHealth, ch.health) = (12, 15);
        Play("wait");
        // The player is held at 10 for both values, while the slime keeps its max of 12 and its
        // health drops to 12.
        Assert.Equal((10f, 10f), (OfPlayer<Character>().maxHealth, OfPlayer<Character>().health));
        Assert.Equal((12f, 12f), (slime.maxHealth, slime.health));
    }

    [Fact]
    public void ComebackTurnsBulletsOnceAndDoublesTheRedSlimesRange()
    {
        ToStart();
        Game.bulletPrefab.GetComponent<bullet>().bulletComeback = true;
        Play("a*2", "j", "wait*45");
        bullet b = All<bullet>().Single();
        // Precision 1 compares the velocity rounded to one decimal place.
        Assert.Equal(10, b.GetComponent<Rigidbody2D>().velocity.x, 1);
        // No destroy trigger is expected at 45 frames, only after 40 more.
        Assert.Empty(b.GetComponent<Animator>().triggers);
        Play("wait*40");
        Assert.Contains("bulletDestroyed", b.GetComponent<Animator>().triggers);

        ToLevel();
        Game.redBulletPrefab.GetComponent<RedSlimeBullet>().bulletComeback = true;
        var shot = Object.Instantiate(Game.redBulletPrefab, new Vector3(40, 0, 0), Quaternion.identity).GetComponent<RedSlimeBullet>();
        Play("wait*100");
        // After 100 frames the shot moves left faster than 5.9, after 25 more it moves right, and
        // it is destroyed only after 120 more.
        Assert.True(shot.GetComponent<Rigidbody2D>().velocity.x < -5.9f);
        Play("wait*25");
        Assert.True(shot.GetComponent<Rigidbody2D>().velocity.x > 5.9f);
        Assert.Empty(shot.GetComponent<Animator>().triggers);
        Play("wait*120");
        Assert.Contains("bulletDestroyed", shot.GetComponent<Animator>().triggers);
    }
}
