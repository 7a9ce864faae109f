/*
 * Plays the player's animations that PlayerController asks for.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour
{
    //射击时触发攻击动画
    public void PlayerAttack()
    {
        GetComponent<Animator>().SetTrigger("attack");
    }
}
