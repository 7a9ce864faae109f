/*
 * Shows the item description object for two seconds after a pickup or purchase. The loot code is
 * passed to ItemTextUI, which uses it directly as its list index.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;



public class ItemText : MonoBehaviour

{



    public GameObject itemTextUI;







    // Start is called before the first frame update

    void Start()

    {

        itemTextUI = GameObject.Find("UI").transform.Find("物品文本").gameObject;



    }

    public void IEnumeratorBegin(int index)

    {

        // A new pickup within the two seconds stops the old coroutine, so its hide step can't cut
        // the new text short.
        StopAllCoroutines();//新物品的文本重新计时

        StartCoroutine(TextBegin(index));

    }

    IEnumerator TextBegin(int index)

    {

        itemTextUI.GetComponent<ItemTextUI>().itemIndex=index;

        itemTextUI.SetActive(true);

        yield return new WaitForSeconds(2);

        itemTextUI.SetActive(false);





    }



}
