/*
 * Holds game state kept across scene loads: the room and position to return to, the side-room
 * portal flag, per-enemy kill flags and shared audio clips. Awake resets the player bullet's
 * upgradable values, builds the kill list and marks the object to survive loads. Win and Lose run
 * coroutines that show the end text and play end music on the UI root's AudioSource. On a win the
 * coroutine also freezes the player and hooks the restart input.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.SceneManagement;



public class World : MonoBehaviour

{



    public string roomBefore;//进入房间前的房间信息

    public Vector3 positionBefore;//房间位置信息





    public GameObject playerBullet;

    public bool teleportDestroy = false;

    /// <summary>
    /// Indexed by each enemy's enemyIndex.
    /// </summary>
    public List<bool> enemyKilled;

    public AudioClip enemyDeadAudio;
    public AudioClip enemyBossDeadAudio;
    public AudioClip loseMusic;
    public AudioClip winMusic;
    public AudioClip itemAudio;
   

    void Awake()
    {
        
        // Copies the bullet's in-prefixed starting values back and clears both flags, so upgrades
        // GotLoot made to this bullet object start over.
        playerBullet.GetComponent<bullet>().speed = playerBullet.GetComponent<bullet>().inSpeed;
        playerBullet.GetComponent<bullet>().destroyDistance= playerBullet.GetComponent<bullet>().inDestroyDistance;
        playerBullet.GetComponent<bullet>().bulletComeback = false;

        playerBullet.GetComponent<bullet>().bulletFollowEnemey = false;
        // The 2000 is only the starting capacity; the loop's <= adds 2001 false entries, indices 0
        // to 2000.
        enemyKilled = new List<bool>(2000);     //泛型：List类型

        for (int i = 0; i <= 2000; i++)

        {



            enemyKilled.Add(false);

        }

        DontDestroyOnLoad(this);



    }

    public void Win()

    {

        StartCoroutine(WinIE());



    }



    IEnumerator WinIE()
    {

        GameObject.Find("UI").transform.Find("胜利失败文本").gameObject.GetComponent<TMPro.TMP_Text>().text= "恭喜击败boss完成游戏，感谢体验！\n按R回到标题画面";
        GameObject.Find("UI").transform.Find("胜利失败文本").gameObject.SetActive(true);
        

        // Subscribes PlayerController.Restart to the UI Restart action, disables the GamePlayer
        // action map and stops the player's physics, leaving the Restart action as the way back.
        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().inputControl.UI.Restart.started += GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().Restart;
        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().inputControl.GamePlayer.Disable();
        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().isWin = true;
        GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody2D>().simulated = false;

        GameObject.Find("UI").GetComponent<AudioSource>().clip = winMusic;
        GameObject.Find("UI").GetComponent<AudioSource>().volume = 0.1f;
        GameObject.Find("UI").GetComponent<AudioSource>().Play();

        // The boss health bar hides after 5 s and the end text after 10 s more, 15 s from the win.
        yield return new WaitForSeconds(5);
        
        GameObject.Find("UI").transform.Find("BossHealth").gameObject.SetActive(false);
        yield return new WaitForSeconds(10);
        GameObject.Find("UI").transform.Find("胜利失败文本").gameObject.SetActive(false);


    }

    public void Lose()

    {

        StartCoroutine(LoseIE());

    }

    IEnumerator LoseIE()

    {



        GameObject.Find("UI").transform.Find("胜利失败文本").gameObject.GetComponent<TMPro.TMP_Text>().text = "胜败乃兵家常事，大侠请重新来过吧\n按R回到标题画面";
            GameObject.Find("UI").transform.Find("胜利失败文本").gameObject.SetActive(true);

        GameObject.Find("UI").GetComponent<AudioSource>().clip = loseMusic;
        GameObject.Find("UI").GetComponent<AudioSource>().volume=0.05f;
        GameObject.Find("UI").GetComponent<AudioSource>().Play();


        // Everything runs before this yield, so the coroutine finishes within one frame.
        yield return null;


    }







}
