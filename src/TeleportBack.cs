/*
 * Return portal. On upward input while the grounded player stands in it, it reloads the scene
 * named in World.roomBefore and puts the player back at World.positionBefore, both written by
 * Teleport on the way in.
 */
using UnityEngine;

using UnityEngine.SceneManagement;



public class TeleportBack : MonoBehaviour

{

    GameObject player;

    void Start()

    {

        player = GameObject.FindGameObjectWithTag("Player");



    }



    private void OnTriggerStay2D(Collider2D other)

    {

        if (!other.CompareTag("Player")) return;



        if (player.GetComponent<PhysicsCheck>().isGround)

        {

            if (player.GetComponent<PlayerController>().inputDirection.y > 0)

            {

                

                // Reloading the earlier scene runs Teleport.Start there again with teleportDestroy
                // still set, which removes the used side-room portal.
                SceneManager.LoadScene(GameObject.FindGameObjectWithTag("World").GetComponent<World>().roomBefore);//讀取之前加載的場景

                player.transform.position = GameObject.FindGameObjectWithTag("World").GetComponent<World>().positionBefore;//返回之前所在的位置

            }

        }

    }



    private void OnTriggerExit2D(Collider2D other)

    {

        

    }

}
