/*
 * Each frame tests three circles of checkRadius against groundLayer: under the feet, at the front
 * for a wall, and at the front at foot height for ground ahead. The gizmo draws the same three
 * circles when the object is selected.
 */
using UnityEngine;

public class PhysicsCheck : MonoBehaviour
{
    [Header("调取其他组件")]
    private CapsuleCollider2D coll;

    public bool manual;

    public float checkRadius;
    public LayerMask groundLayer;

    public bool isGround;
    public bool faceTouchWall;
    public bool faceGround;

    // 注意判定参数的调整
    public Vector2 bottomOffset;//根据实际情况调整
    public Vector2 faceTouchOffset;
    public Vector2 faceGroundOffset;

    private void Awake()
    {
        coll = GetComponent<CapsuleCollider2D>();
    }

    private void Update()
    {
        // Rebuilt every frame so the ahead-ground probe follows edits to the other two offsets.
        faceGroundOffset = new Vector2(faceTouchOffset.x, bottomOffset.y);
        Check();
    }

    public void Check()
    {
        isGround = Physics2D.OverlapCircle((Vector2)transform.position + bottomOffset, checkRadius, groundLayer);
        // The x offset is scaled by localScale.x * 0.2, which is ±1 at the player's ±5 scale, so
        // the probe flips with facing.
        faceTouchWall = Physics2D.OverlapCircle((Vector2)transform.position + faceTouchOffset * new Vector2(transform.localScale.x * 0.2f, 1f), checkRadius, groundLayer);
        faceGround = Physics2D.OverlapCircle((Vector2)transform.position + faceGroundOffset * new Vector2(transform.localScale.x * 0.2f, 1f), checkRadius, groundLayer);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere((Vector2)transform.position + bottomOffset, checkRadius);
        Gizmos.DrawWireSphere((Vector2)transform.position + faceTouchOffset * new Vector2(transform.localScale.x * 0.2f, 1f), checkRadius);
        Gizmos.DrawWireSphere((Vector2)transform.position + faceGroundOffset * new Vector2(transform.localScale.x * 0.2f, 1f), checkRadius);
    }
}
