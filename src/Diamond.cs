/*
 * A pickup that bursts out with a random velocity when spawned. On touching the player it adds one
 * to the player's diamond count, pushes that count to the counter UI and plays World's item sound,
 * then destroys itself.
 */
using UnityEngine;



public class Diamond : MonoBehaviour
{
    Rigidbody2D rb;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player")) return;
        other.GetComponent<Character>().diamondNum++;
        GameObject.Find("钻石计数").GetComponent<DiamondUI>().diamondNum= GameObject.FindGameObjectWithTag("Player").GetComponent<Character>().diamondNum;
        GameObject.FindGameObjectWithTag("World").GetComponent<AudioSource>().clip = GameObject.FindGameObjectWithTag("World").GetComponent<World>().itemAudio;
        GameObject.FindGameObjectWithTag("World").GetComponent<AudioSource>().Play();
        Destroy(gameObject);

    }

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // Uses three separate random draws: x = (r1 - 0.5) * 6 * r2 lies in -3..3 and leans toward
        // 0, and y = r3 * 6 always points up. With r1 0.9, r2 0.5 and r3 0.5 the velocity is (1.2,
        // 3).
        float randomRangeX= (Random.value - 0.5f)* 6f* Random.value;
        float randomRangeY =Random.value * 6f;
        rb.velocity = new Vector2(randomRangeX, randomRangeY);

    }





    
   



    private void Update()
    {
      

        
    }
}
