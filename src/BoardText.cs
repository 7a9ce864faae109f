/*
 * Shows a sign's text while the player stands in its trigger. The text and picture UI objects are
 * looked up once under the persistent "UI" root, filled and shown on stay, and hidden on exit.
 */
using UnityEngine;



public class BoardText : MonoBehaviour

{

    public string text;

    public GameObject textUI;

    public GameObject textPic;







    void Start()

    {

        textUI = GameObject.Find("UI").transform.Find("告示牌通用文本").gameObject;

        textPic= GameObject.Find("UI").transform.Find("告示牌图片").gameObject;







    }

    private void OnTriggerStay2D(Collider2D other)

    {

        if (!other.CompareTag("Player")) return;



        // This is rewritten every physics step the player stays, so several boards can share the
        // one text object.
        textUI.GetComponent<TMPro.TMP_Text>().text = text;

        textUI.SetActive(true);

        textPic.SetActive(true);



    }

    private void OnTriggerExit2D(Collider2D other)

    {

        // Runs for any collider leaving, not only the player.
        textUI.SetActive(false);

        textPic.SetActive(false);



    }





}
