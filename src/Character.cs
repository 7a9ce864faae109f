/*
 * Holds health and hit invulnerability for both the player and enemies, telling them apart by
 * whether a PlayerController is attached. TakeDamage subtracts the attacker's attack, raises
 * OnTakeDamage and starts an invincibility countdown that Update runs down. When health reaches
 * zero it either reports a loss through World or, for an enemy, spawns drops, marks it killed in
 * World's list, plays its death sound and destroys it. GotLoot applies a numbered upgrade to the
 * player's stats or to the bullet object its PlayerController refers to.
 */
using UnityEngine;

using UnityEngine.Events;



public class Character : MonoBehaviour

{

    Animator anim;

    public GameObject dropedItem;//物品预制体

    public Diamond dropDiamond;

    public int diamondNum;

    #region 无敌与生命

    [Header("受伤无敌时间")]

    public float invincibilityTime;//无敌时间

    /// <summary>
    /// Counts down in seconds from invincibilityTime and is only read while invincible is set.
    /// </summary>
    float invincibilityCounter;//受到攻击时无敌

    [Header("是否处于无敌状态")]

    public bool invincible = false;

    [Header("最大生命值")]

    public float maxHealth;

    [Header("当前生命值")]

    public float health;

    #endregion



    #region 受伤事件

    [Header("受伤事件")]

    public UnityEvent<Transform> OnTakeDamage;//受伤事件

    #endregion



    #region 死亡事件

    [Header("死亡事件")]

    public UnityEvent OnDie;//死亡事件

    #endregion

    public void Start()

    {

        anim = GetComponent<Animator>();

    }

    private void Update()

    {

        if (invincible)//如果现在处于无敌状态，将无敌倒计时减去现实世界前一帧和后一帧的间隔时间

        {

            invincibilityCounter -= Time.deltaTime;

            // With invincibilityTime 2, isHurt is cleared from 0.5 s after the hit while
            // invincibility lasts the full 2 s; isHurt is rewritten false every frame in that
            // window.
            if (invincibilityCounter <= 1.5f)

            {

              

                if(GetComponent<PlayerController>())

                    GetComponent<PlayerController>().isHurt = false;



            }

            if (invincibilityCounter <= 0)

            {

                invincible = false;

                anim.SetTrigger("hurt");//触发player受傷動畫

            }

        }



        // Player max health is capped at 10 every frame and health is clamped to it afterwards, so
        // upgrade code 4 is undone next frame at the cap: max 10 and health 8 become 11 and 9,
        // then 10 and 9.
        if (maxHealth > 10 && GetComponent<PlayerController>())

        {

            maxHealth = 10;

        }

        if(health>maxHealth)

        {

            health = maxHealth;

        }

    }



    public void TakeDamage(Attack attacker)//攻击者

    {

        if (invincible)//如果处于无敌状态，即无法受伤状态

            return;//返回什么都没发生

        // Health already at or below zero on entry skips the damage and the event and falls
        // straight through to the death handling below.
        if (health > 0)//如果还有血值

        {

            // Raised before health drops, so listeners see the value from before the hit.
            OnTakeDamage?.Invoke(attacker.transform);//创造受伤事件并通知攻击者

            health -= attacker.attack;//玩家生命值减去攻击者的攻击力

            // Each enemy type's getHurt is set to 1; the checks are separate, so an object
            // carrying several of these components gets all of them flagged.
            if (!GetComponent<PlayerController>())//如果是敌人

            {

                if (GetComponent<Slime>())

                    GetComponent<Slime>().getHurt = 1;

                if (GetComponent<RedSlime>())

                    GetComponent<RedSlime>().getHurt = 1;

                if (GetComponent<BossRedSlime>())

                    GetComponent<BossRedSlime>().getHurt = 1;

            }



            TriggerInvincible();//触发无敌倒数开始，倒数0时无敌状态解除

        }

        if (health <= 0)//如果受伤后生命值小于等于0

        {

            

            // Lose is started before the OnDie listeners run.
            if (GetComponent<PlayerController>())

            {

                GameObject.FindGameObjectWithTag("World").GetComponent<World>().Lose();





                OnDie?.Invoke();



            }

            else

            {

                

                // Drops one loot item plus as many diamonds as this enemy's own diamondNum.
                Instantiate(dropedItem, transform.position, transform.rotation);

                for(int i=0;i<diamondNum;i++)

                {

                    Instantiate(dropDiamond, transform.position, transform.rotation);

                }



                if(GetComponent<Slime>())

                {

                    // enemyIndex must lie within World's enemyKilled list of 2001 entries.
                    GameObject.FindGameObjectWithTag("World").GetComponent<World>().enemyKilled[GetComponent<Slime>().enemyIndex]=true;

                    

                    GameObject.FindGameObjectWithTag("World").GetComponent<AudioSource>().clip = GameObject.FindGameObjectWithTag("World").GetComponent<World>().enemyDeadAudio;

                    GameObject.FindGameObjectWithTag("World").GetComponent<AudioSource>().Play();

                }

                if (GetComponent<RedSlime>())

                {

                    GameObject.FindGameObjectWithTag("World").GetComponent<World>().enemyKilled[GetComponent<RedSlime>().enemyIndex] = true;

                    GameObject.FindGameObjectWithTag("World").GetComponent<AudioSource>().clip = GameObject.FindGameObjectWithTag("World").GetComponent<World>().enemyDeadAudio;

                    GameObject.FindGameObjectWithTag("World").GetComponent<AudioSource>().Play();

                }

                if (GetComponent<BossRedSlime>())

                {

                    GameObject.FindGameObjectWithTag("World").GetComponent<World>().enemyKilled[GetComponent<BossRedSlime>().enemyIndex] = true;

                    GameObject.FindGameObjectWithTag("World").GetComponent<AudioSource>().clip = GameObject.FindGameObjectWithTag("World").GetComponent<World>().enemyBossDeadAudio;

                    GameObject.FindGameObjectWithTag("World").GetComponent<AudioSource>().Play();

                    // A boss death also resets its health UI and starts the win sequence.
                    GetComponent<BossRedSlime>().HealthUIBeginAndReset();

                    

                    GameObject.FindGameObjectWithTag("World").GetComponent<World>().Win();

                }

                // Cleared on every enemy death, whichever slime type it is.
                GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerGotData>().getTarget = false;

                Destroy(gameObject);



            }

        }

    }



    /// <summary>
    /// TakeDamage returns early while invincible, so only a direct call can restart the countdown,
    /// and it resets it to the full time.
    /// </summary>
    public void TriggerInvincible()//触发无敌状态

    {

        invincible = true;

        //无敌状态倒数开始，倒数0时无敌状态解除

        invincibilityCounter = invincibilityTime;



    }



    /// <summary>
    /// Codes 1 to 10 map to upgrades; any other code, including 11, changes nothing here. Codes 5,
    /// 7, 8, 9 and 10 change the bullet object referenced by PlayerController rather than this
    /// character.
    /// </summary>
    public void GotLoot(int lootNum)

    {

        if(lootNum==1)



        {

            health++;



        }

        if (lootNum == 2)

        {

            GetComponent<Attack>().attack++;

        }

        if (lootNum == 3)

        {

            GetComponent<Attack>().attackNumber++;

        }

        if (lootNum == 4)

        {

            maxHealth++; health++;

        }

        if (lootNum == 5)

        {

            GetComponent<PlayerController>().bullet.GetComponent<bullet>().speed += 5f;



        }

        if (lootNum == 6)

        {

            // The interval is only reduced while above 0.3, so it stops near 0.3 s.
            if(GetComponent<PlayerController>().attackTime>0.3f)

            GetComponent<PlayerController>().attackTime-=0.1f;

        }

        if (lootNum == 7)

        {

            GetComponent<PlayerController>().bullet.GetComponent<bullet>().destroyDistance += 20f;



        }



        if (lootNum == 8)

        {

            GetComponent<PlayerController>().bullet.GetComponent<bullet>().bulletComeback = true;

        }



        if (lootNum == 9)

        {

            GetComponent<PlayerController>().bullet.GetComponent<bullet>().bulletFollowEnemey = true;

        }

        if (lootNum == 10)

        {

            // Halves the attack interval and the bullet range while adding 40 to move speed.
            GetComponent<PlayerController>().attackTime *= 0.5f;

            GetComponent<PlayerController>().speed +=40f;

            GetComponent<PlayerController>().bullet.GetComponent<bullet>().destroyDistance /= 2f;

        }

    }

}
