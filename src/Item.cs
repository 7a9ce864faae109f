using UnityEngine;



/// <summary>
/// Holds a loot code and two sprite/weight pairs, with no behaviour of its own.
/// </summary>
public class Item : MonoBehaviour

{

    public int lootNum;



    public Sprite Item1;

    public float Item1weight;

    public Sprite Item2;

    public float Item2weight;

}
