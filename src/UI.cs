/*
 * Keeps the UI root alive across scene loads, so scripts can still find "UI" by name.
 */
using UnityEngine;



public class UI : MonoBehaviour

{

    void Start()

    {

        DontDestroyOnLoad(this);

    }



    void Update()

    {

    }

}
