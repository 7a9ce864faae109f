/*
 * Picks one entry of randomTeleport with equal odds in Awake and writes it to the sibling Teleport
 * as its scene index, so the choice is in place before any Start runs. Start then gives the values
 * 1 and 2 their own sprite and arrival position.
 */
using System.Collections.Generic;

using UnityEngine;



public class RandomTeleport : MonoBehaviour

{

    public int index;

    public List<int> randomTeleport;



    public Sprite store;

    public Sprite itemRoom;

    /// <summary>
    /// An empty list leaves index and teleportIndex at their inspector values.
    /// </summary>
    private void Awake()
    {
        float lootRandom = Random.value;
        float weightAll = 0;
        float weight = 0;
        foreach (var f in randomTeleport)
        {
            // Counts the entries and ignores their values. With 3 entries and a draw of 0.5, the
            // first share 1/3 fails and 2/3 passes, picking the second entry.
            weightAll ++;//不同传送门概率相同
        }
        foreach (var f in randomTeleport)
        {
            weight++;
            if (lootRandom <= (weight / weightAll))
            {
                index = f;

                GetComponent<Teleport>().teleportIndex = f;//传送的index改变
                return;
            }

        }
    }

    void Start()

    {

        

        if (index == 1)//商店传送门

        {

            GetComponent<SpriteRenderer>().sprite = store;

            GetComponent<Teleport>().teleportPosition = new Vector3(-10, 0, 0);

        }



        if (index == 2)//礼品房传送门

        {

            GetComponent<SpriteRenderer>().sprite = itemRoom;

            GetComponent<Teleport>().teleportPosition = new Vector3(-10, 0, 0);

        }

    }



}
