/*
 * Scans for the nearest object tagged "Enemey" while anything stays in this trigger, and publishes
 * the result to the player's PlayerGotData, which bullets read when they spawn. Start pushes the
 * inspector values. Leaving the trigger clears only the flag, so targetPosition keeps its last
 * value.
 */
using UnityEngine;

public class BulletFollowEnemey : MonoBehaviour
{

    public bool getTarget;
    public Vector3 targetPosition;
    // Start is called before the first frame update
    void Start()
    {
        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerGotData>().getTarget = getTarget;
        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerGotData>().targetPosition = targetPosition;
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        getTarget = true;
        float nearest = float.PositiveInfinity;
        GameObject EnemeySelected = null;

        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Enemey");
        foreach (GameObject go in gos)
        {
            if (Vector3.Distance(go.transform.position, gameObject.transform.position) < nearest)
            {
                nearest = Vector3.Distance(go.transform.position, gameObject.transform.position);
                EnemeySelected = go;
            }
        }

        if (EnemeySelected != null)
        {
            targetPosition = EnemeySelected.transform.position;
        }
        // Also covers no enemies at all, since nearest stays infinite; an enemy 12 units away is
        // still stored in targetPosition but flagged as no target.
        if (nearest > 10f)
        {
            getTarget = false;
        }
        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerGotData>().getTarget = getTarget;
        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerGotData>().targetPosition = targetPosition;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        getTarget = false;
        GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerGotData>().getTarget = getTarget;
    }
}
