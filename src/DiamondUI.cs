/*
 * Displays the diamond count zero-padded to three digits. It is seeded from the player at start
 * and afterwards changes only when pickups and purchases write diamondNum.
 */
using UnityEngine;



public class DiamondUI : MonoBehaviour

{
    public int diamondNum;

    private void Start()
    {
        diamondNum = GameObject.FindGameObjectWithTag("Player").GetComponent<Character>().diamondNum;
    }


    private void FixedUpdate()
    {
        // 7 shows "007", 42 shows "042", and 100 or more is shown as is.
        if(diamondNum<10)
        {
            GetComponent<TMPro.TMP_Text>().text = "00" + diamondNum.ToString();

        }
        else if (diamondNum < 100)
        {
            GetComponent<TMPro.TMP_Text>().text = "0" + diamondNum.ToString();

        }
        else
        {
            GetComponent<TMPro.TMP_Text>().text = diamondNum.ToString();
        }

    }

}
