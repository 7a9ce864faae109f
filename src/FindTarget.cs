/*
 * Holds a single public boolean flag, gotTarget, and has no behavior of its own.
 */
using UnityEngine;

public class FindTarget : MonoBehaviour
{
    public bool gotTarget;
}
