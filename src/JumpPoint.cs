/*
 * Marks a jump zone: a Slime staying in this trigger is allowed to jump, and loses that permission
 * when it exits.
 */
using UnityEngine;

public class JumpPoint : MonoBehaviour
{

    //有小怪该碰撞作用的点就切换可跳状态
    private void OnTriggerStay2D(Collider2D other)
    {
        other.GetComponent<Slime>()?.EnterJumpPoint();
        
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        other.GetComponent<Slime>()?.ExitJumpPoint();
    }
}
