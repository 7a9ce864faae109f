/*
 * Fires a bullet at a fixed speed toward where the Player stood at spawn time. The bullet is
 * removed once it has flown far enough or touched any trigger. A returning bullet reverses once at
 * the limit, then flies the same distance back before it is removed. ToDestroy sets destroying,
 * which stops Update's distance check, then plays a destroy animation and destroys the object
 * after 0.25 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RedSlimeBullet : MonoBehaviour
{
    public bool bulletComeback;
    private bool resetStartPos;
    public bool destroying;

    public float speed;
    public float destroyDistance;

    private Rigidbody2D rb;
    private Vector3 startPos;
    private Transform tf;

    private Attack platk;

    // Start is called before the first frame update
    void Start()
    {
        if(bulletComeback)
        {
            // destroyDistance is compared with a squared distance, so doubling it stretches the
            // range by about 1.41, not 2: 25 becomes 50, which is 5 units becoming about 7.07.
            destroyDistance = destroyDistance * 2;
        }
        rb = GetComponent<Rigidbody2D>();
        tf = GetComponent<Transform>();

        //设置子弹发射方向与玩家对应
        rb.velocity = new Vector2(GameObject.FindGameObjectWithTag("Player").transform.position.x - transform.position.x, GameObject.FindGameObjectWithTag("Player").transform.position.y - transform.position.y).normalized * speed;
        startPos = transform.position;
        resetStartPos = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(!destroying)
        {
            //摧毁距离判定
            if((transform.position - startPos).sqrMagnitude > destroyDistance)
            {
                //能飞回时
                if(bulletComeback)
                {
                    //重置摧毁距离重置，初始位置并返回，否则毁灭
                    if(resetStartPos)
                    {
                        // The first time a returning bullet passes the limit, it measures again
                        // from here and flies back along its path. resetStartPos prevents a second
                        // reversal.
                        resetStartPos = false;
                        startPos = transform.position;
                        rb.velocity = -rb.velocity;
                    }
                    else
                    {
                        StartCoroutine(ToDestroy());
                    }
                }
                else
                {
                    StartCoroutine(ToDestroy());
                }
            }
        }
    }

    //删除内容投掷
    private void OnTriggerStay2D(Collider2D other)
    {
        // Contact with any trigger ends the bullet.
        StartCoroutine(ToDestroy());
    }

    //子弹毁灭
    IEnumerator ToDestroy()
    {
        destroying = true;
        // Turning off isTrigger makes the collider solid while the destroy animation plays for
        // 0.25 s.
        GetComponent<BoxCollider2D>().isTrigger = false;
        GetComponent<Animator>().SetTrigger("bulletDestroyed");
        rb.velocity = new Vector2(0, 0);
        yield return new WaitForSeconds(0.25f);
        Destroy(gameObject);
    }
}
