/*
 * Shared target flag and position: written by BulletFollowEnemey, read by bullets.
 */
using UnityEngine;

public class PlayerGotData : MonoBehaviour
{
    public bool getTarget;
    public Vector3 targetPosition;
}
