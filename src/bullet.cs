/*
 * Moves one fired bullet and removes it after a hit or once it has flown far enough. Start
 * launches it along the player's facing or toward the target held in the player's PlayerGotData.
 * Update pulls the bullet back if its last step crossed a ground or enemy collider, then checks
 * range, turning a returning bullet toward the player once before it expires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bullet : MonoBehaviour
{
    private Rigidbody2D rb;
    private Vector3 startPos;
    private Transform tf;
    private Attack platk;
    
    public bool playerBullet;

    public bool bulletComeback;
    private bool resetStartPos;

    public bool bulletFollowEnemey;

    public bool destroying;

    public float inSpeed;
    public float inDestroyDistance;

    public float speed;
    public float destroyDistance;

    private RaycastHit2D highSpeedRaycastCheck;
    public LayerMask groundAndEnemy;
    public Vector3 positionBefore;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        tf = GetComponent<Transform>();

        // PlayerController keeps the player's scale at ±5, so faceForward * speed * 0.2 is ±speed:
        // speed 10 facing left gives (-10, 0).
        float faceForward = GameObject.FindGameObjectWithTag("Player").transform.localScale.x;

        if (bulletFollowEnemey)
        {
            if (GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerGotData>().getTarget)
            {
                // Normalised, so the bullet flies at speed whatever the target's distance.
                rb.velocity = new Vector2(GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerGotData>().targetPosition.x - transform.position.x, GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerGotData>().targetPosition.y - transform.position.y).normalized * speed;
            }
            else
            {
                rb.velocity = new Vector2(faceForward * speed * 0.2f, 0);
            }
        }
        else
        {
            rb.velocity = new Vector2(faceForward * speed * 0.2f, 0);
        }
        startPos = transform.position;

        resetStartPos = true;
        positionBefore = transform.position;
        if (playerBullet)
        {
            platk = GameObject.FindGameObjectWithTag("Player").GetComponent<Attack>();
            GetComponent<Attack>().attack = platk.attack;
        }
    }

    private void Update()
    {
        if (!destroying)
        {
            

            float flyDistance = Vector3.Distance(positionBefore, transform.position);
            
            // A hit on this backward ray means the bullet passed a ground or enemy collider since
            // last frame.
            highSpeedRaycastCheck = Physics2D.Raycast(transform.position, -rb.velocity, flyDistance, groundAndEnemy);

            int lastPass = 10;
            int pass = 0;
            // At most 11 passes, each moving the bullet to the midpoint of its current and
            // previous positions while the ray still hits: moved from x 0 to 8 past a wall at x 3,
            // it goes to 4, then 2, where the ray misses.
            while (highSpeedRaycastCheck && pass <= lastPass)
            {
                pass++;
                
                    float x = 0.5f * (transform.position.x + positionBefore.x);
                    float y = 0.5f * (transform.position.y + positionBefore.y);
                    float z = 0.5f * (transform.position.z + positionBefore.z);
                    highSpeedRaycastCheck = Physics2D.Raycast(transform.position, -rb.velocity, flyDistance, groundAndEnemy);

                    if (!highSpeedRaycastCheck)
                    {
                        break;
                    }

                    transform.position = new Vector3(x, y, z);
                    flyDistance = Vector3.Distance(positionBefore, transform.position);
                
            }


            positionBefore = transform.position;

            // destroyDistance is a squared length: 100 means 10 units from startPos.
            if ((transform.position - startPos).sqrMagnitude > destroyDistance)
            {
                if (bulletComeback)
                {
                    // The first crossing resets the origin and aims at the player's current
                    // position; the next crossing destroys it.
                    if (resetStartPos)
                    {
                        resetStartPos = false;
                        startPos = transform.position;
                        rb.velocity = new Vector2(GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>().position.x - transform.position.x, GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>().position.y - transform.position.y).normalized * speed;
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

    private void OnTriggerStay2D(Collider2D other)
    {
        // Any overlapping collider ends the bullet, whatever its layer.
        StartCoroutine(ToDestroy());
    }

    IEnumerator ToDestroy()
    {
        // Stops physics and motion so the destroy animation plays where the bullet stopped, then
        // removes it after half a second.
        GetComponent<BoxCollider2D>().isTrigger = false;
        GetComponent<Rigidbody2D>().simulated = false;
        GetComponent<Animator>().SetTrigger("bulletDestroyed");
        rb.velocity = new Vector2(0f, 0f);
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }
}
