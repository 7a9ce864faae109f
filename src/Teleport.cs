/*
 * A portal that shows a prompt while the player stands in it. On upward input while grounded, it
 * records the current scene and position in the persistent World, moves the player to
 * teleportPosition and loads the scene with build index teleportIndex. World.teleportDestroy holds
 * whether the last jump went into a side room. Portals marked destroyAfterTeleport remove
 * themselves at Start while that flag is set, and next-map portals clear the flag.
 */
using UnityEngine;

using UnityEngine.SceneManagement;



public class Teleport : MonoBehaviour

{

    GameObject player;

    public GameObject teleportUI;

    public bool destroyAfterTeleport;

    public bool teleportToNextMap;

    public int teleportIndex;

    public Vector3 teleportPosition;



    void Start()

    {

        player = GameObject.FindGameObjectWithTag("Player");

        teleportUI = GameObject.Find("UI").transform.Find("TPmessage").gameObject;



        // Checked once at Start, which runs when this portal's scene loads.
        if (GameObject.FindGameObjectWithTag("World").GetComponent<World>().teleportDestroy == true)//为了保证只创建一两个传送门

        {

            if (destroyAfterTeleport)

            {



                Destroy(gameObject);

            }

        }





    }

    private void OnTriggerStay2D(Collider2D other)//在碰撞发生时持续触发，但仅当两个对象位于彼此之内时才会报告碰撞



    {

        if (!other.CompareTag("Player")) return;



        teleportUI.SetActive(true);



        if (player.GetComponent<PhysicsCheck>().isGround)

        {

            if (player.GetComponent<PlayerController>().inputDirection.y > 0)

            {

                

                teleportUI.SetActive(false);

                // Recorded before the move, so TeleportBack can return to the scene name and the
                // spot the player left from.
                GameObject.FindGameObjectWithTag("World").GetComponent<World>().roomBefore = SceneManager.GetActiveScene().name;//记录是从哪个房间传送出去的

                GameObject.FindGameObjectWithTag("World").GetComponent<World>().positionBefore = player.transform.position;//记录传送前的位置

                player.transform.position = teleportPosition;//当玩家传送至关卡时传送至规定位置

                // Only the flag differs between the two branches; both load teleportIndex.
                if (teleportToNextMap)

                {

                    GameObject.FindGameObjectWithTag("World").GetComponent<World>().teleportDestroy = false;

                    //传到下一层的传送门不会消失

                    SceneManager.LoadScene(teleportIndex);//进入下一层



                }

                else

                {

                    GameObject.FindGameObjectWithTag("World").GetComponent<World>().teleportDestroy = true;

                    SceneManager.LoadScene(teleportIndex);

                    //传商店和宝库的传送门会消失

                }



            }

        }



    }

    private void OnTriggerExit2D(Collider2D other)

    {

        // Hides the prompt when any collider leaves.
        teleportUI.SetActive(false);



    }



}
