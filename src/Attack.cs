/*
 * Damages the Character on any collider staying in this trigger, but only when this object has no
 * PlayerController and either touches the player or has a bullet component.
 */
using UnityEngine;

public class Attack : MonoBehaviour
{
    [Header("攻击力")]
    public int attack;
    public int attackNumber;
    public float attackSpacing;

    //非玩家的攻击者碰到玩家时，或子弹碰到任何角色时造成伤害
    private void OnTriggerStay2D(Collider2D other)
    {
        if (!GetComponent<PlayerController>())
        {
            if (other.GetComponent<PlayerController>() || GetComponent<bullet>())
            {
                other.GetComponent<Character>()?.TakeDamage(this);
            }
        }
    }
}
