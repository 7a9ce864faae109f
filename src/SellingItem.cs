/*
 * A shop item. Like a dropped pickup, it takes a preset or weighted-random loot code, here from
 * ten sprite/weight pairs, and shows that code's sprite. It then prices itself at 10 or 30
 * diamonds and spawns a matching price tag above itself. When the player touches it with enough
 * diamonds, it applies the upgrade, takes the price, refreshes the diamond counter, shows the item
 * text, plays the item sound and removes itself.
 */
using System.Collections.Generic;

using UnityEngine;



public class SellingItem : MonoBehaviour

{

    SpriteRenderer sr;

    public int lootNum;

    public int price;



    public Sprite loot1;

    public float loot1weight;



    public Sprite loot2;

    public float loot2weight;



    public Sprite loot3;

    public float loot3weight;



    public Sprite loot4;

    public float loot4weight;



    public Sprite loot5;

    public float loot5weight;



    public Sprite loot6;

    public float loot6weight;



    public Sprite loot7;

    public float loot7weight;



    public Sprite loot8;

    public float loot8weight;



    public Sprite loot9;

    public float loot9weight;



    public Sprite loot10;

    public float loot10weight;



    public GameObject price10;

    public GameObject price30;



    /// <summary>
    /// Index i holds loot code i + 1, in the order loot1..loot10.
    /// </summary>
    List<Sprite> lootTable = new List<Sprite>();

    List<float> lootWeightTable = new List<float>();



    private void Start()

    {

        sr = GetComponent<SpriteRenderer>();



        AddLoot(loot1, loot1weight);

        AddLoot(loot2, loot2weight);

        AddLoot(loot3, loot3weight);

        AddLoot(loot4, loot4weight);

        AddLoot(loot5, loot5weight);

        AddLoot(loot6, loot6weight);

        AddLoot(loot7, loot7weight);

        AddLoot(loot8, loot8weight);

        AddLoot(loot9, loot9weight);

        AddLoot(loot10, loot10weight);



        // Zero asks for a random code; a preset code must be 1..10 to index the ten-entry table.
        if (lootNum == 0)



        {

            float lootRandom = Random.value;

            lootNum = CreateLoot(lootRandom) + 1;



        }





        sr.sprite = lootTable[lootNum - 1];

        if (lootNum == 8 || lootNum == 9 || lootNum == 10)

        {

            transform.localScale = new Vector3(1, 1, 1);

        }

        // Codes 1 to 7 cost 10 and codes 8 to 10 cost 30. The tag is parented to this object, so
        // it goes when the item is destroyed.
        if (lootNum < 8)

        {

            Instantiate(price10, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), transform.rotation, gameObject.transform);

            price = 10;

        }



        else if (lootNum >= 8)

        {

            Instantiate(price30, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), transform.rotation, gameObject.transform);

            price = 30;



        }



    }

    private void OnTriggerEnter2D(Collider2D other)

    {

        // A colliding player object without a Character gives null, which compares false, so
        // nothing is bought. With a price of 30 and 29 diamonds, nothing happens either.
        if (other.CompareTag("Player") && other.GetComponent<Character>()?.diamondNum >= price)

        {



            // The upgrade is applied first, then the price is deducted, then the counter UI is
            // synced from the player's value.
            other.GetComponent<Character>().GotLoot(lootNum);

            other.GetComponent<Character>().diamondNum -= price;

            GameObject.Find("钻石计数").GetComponent<DiamondUI>().diamondNum = GameObject.FindGameObjectWithTag("Player").GetComponent<Character>().diamondNum;

            //购买时触发效果

            GameObject.FindGameObjectWithTag("World").GetComponent<ItemText>().IEnumeratorBegin(lootNum);



            GameObject.FindGameObjectWithTag("World").GetComponent<AudioSource>().clip = GameObject.FindGameObjectWithTag("World").GetComponent<World>().itemAudio;

            GameObject.FindGameObjectWithTag("World").GetComponent<AudioSource>().Play();

            Destroy(gameObject);

        }



    }



    void AddLoot(Sprite loot, float weight)

    {

        lootTable.Add(loot);

        lootWeightTable.Add(weight);



    }

    /// <summary>
    /// Uses the same cumulative-share pick as the dropped item. With weights 1, 1 and 2, the shares
    /// are 0.25, 0.5 and 1.0, so a draw of 0.6 returns 2, which is loot code 3. If no share reaches
    /// the draw, the entry count is returned.
    /// </summary>
    int CreateLoot(float lootRandom)

    {

        int index = 0;

        float weightAll = 0;

        float weight = 0;

        foreach (var f in lootWeightTable)

        {

            weightAll += f;

        }

        foreach (var f in lootWeightTable)

        {

            weight += f;

            if (lootRandom <= (weight / weightAll))

            {

                return index;

            }

            index++;

        }

        return (index);

    }

}
