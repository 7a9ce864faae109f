using UnityEngine;

using UnityEngine.UI;



public class HealthUI : MonoBehaviour

{

    public int healthnumber;

    Renderer rd;

    Character plct;

    // Start is called before the first frame update

    void Start()

    {

        rd = GetComponent<Renderer>();

        plct = GameObject.FindGameObjectWithTag("Player").GetComponent<Character>();





    }



    // Update is called once per frame

    void Update()

    {

        #region
        if (healthnumber > plct.maxHealth)
        {
            GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);//超过最大血量的都不显示

        }
        else if (healthnumber > plct.health)
        {
            GetComponent<Image>().color = Color.blue;//比当前血量高的都是蓝色框
        }
        else if (healthnumber <= plct.health)
        {
            GetComponent<Image>().color = Color.white;//有血量的都是白色框
        }
        //血量ui
        #endregion


    }
}
