using System.Collections.Generic;

using UnityEngine;



public class ItemTextUI : MonoBehaviour

{

    public int itemIndex;



    public List<string> itemText;



    // Update is called once per frame

    void Update()

    {

        GetComponent<TMPro.TMP_Text>().text = itemText[itemIndex];





    }



}
