using UnityEngine;



public class FollowPlayer : MonoBehaviour

{

    public Transform player;



    public float smooth;

    // Start is called before the first frame update

    void Start()

    {

        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();



    }

    private void LateUpdate()

    {

        if (player!=null && transform.position!=player.position)//锁定player位置，当player开始移动相机跟随

        {

            Vector3 position = player.position + new Vector3(0, 1, 0);//解锁细节，player高度问题

            transform.position = Vector3.Lerp(transform.position, position, smooth);//相机追随player的过程

        }

    }

    // Update is called once per frame

    void Update()

    {



    }

}
