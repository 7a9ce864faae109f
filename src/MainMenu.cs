/*
 * Title menu. Buttons call Play or Exit, and Update keeps keyboard or controller focus by
 * restoring the last selected UI object whenever the EventSystem loses its selection. The opening
 * music starts two seconds after load.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.SceneManagement;

using UnityEngine.EventSystems;





public class MainMenu : MonoBehaviour

{

    GameObject lastSelect;

    public AudioClip openning;



    void Start()

    {

        // An empty object gives Update something to restore before any button has been selected.
        lastSelect = new GameObject();



        StartCoroutine(Music());

    }



    public void Play()

    {

        // Loads the scene with build index 5.
        SceneManager.LoadScene(5);

    }



    public void Update()



    {



        if(EventSystem.current.currentSelectedGameObject == null)

        {

            EventSystem.current.SetSelectedGameObject(lastSelect);



        }

        else

        {

            lastSelect = EventSystem.current.currentSelectedGameObject;

        }

    }



    public void Exit()

    {

        Application.Quit();

    }



    IEnumerator Music()

    {

        yield return new WaitForSeconds(2);

        GetComponent<AudioSource>().clip = openning;

        GetComponent<AudioSource>().Play();



    }

}
