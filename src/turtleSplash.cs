/*
 * Plays an intro splash. The transition panel slides down and the logo pops in after half a
 * second. A coroutine then swaps the logo sprite, calls Shakr.Shake, shows the flame and sets a
 * styled text. After waiting for a touch or 3.5 s, it slides the panel back up and loads the title
 * screen.
 */
using System.Collections;
using UnityEngine;

public class turtleSplash : MonoBehaviour
{
    
    public SuperTextMesh torravik;
    public GameObject tblogo;
    public Sprite tblogo2;
    public GameObject tbflame;
    public GameObject transitionPanel;
    public AudioSource tbsound;
    public AudioSource woosh1;
    public AudioSource woosh2;

    public Shakr shakr;
    
    // Use this for initialization

    void Start()
    {
        //wooshes
        AudioSource[] sources = GetComponents<AudioSource>();
        // The first two AudioSource components on this object replace the woosh fields, so the
        // object needs at least two.
        woosh1 = sources[0];
        woosh2 = sources[1];
        woosh2.Play();

        //transition panel moving down
        LeanTween.moveLocal(transitionPanel, new Vector3 (0f, -400f, 0f), 0.7f).setEase(LeanTweenType.easeInOutQuint);


        torravik.Text = string.Empty;
        tblogo.transform.localScale = new Vector3(0f, 0f, 0f);
        LeanTween.scale(tblogo, new Vector3(0.8f, 0.8f, 0.8f), 0.7f).setEase(LeanTweenType.easeOutElastic).setDelay(0.5f);
        


        StartCoroutine(displayText());

    }

    IEnumerator displayText()
    {
        //play sound after logo is backin place
        tbsound.PlayDelayed(0.45f);

        yield return new WaitForSeconds(0.8f);


        tblogo.GetComponent<SpriteRenderer>().sprite = tblogo2;

        
        yield return new WaitForSeconds(0.1f);

        Shakr.Shake(0.05f, 0.1f, 1.8f, 0.3f);

        tbflame.SetActive(true);

        



        yield return new WaitForSeconds(0.3f);



        torravik.Text = "<a=center>NOVA<c=orange><j=sample>FORGE";

        // Waits for whichever comes first, a touch or 3.5 s.
        yield return Utils.WaitUntilTouchOrSeconds(3.5f);


        //move transitionpanel to close game
        LeanTween.moveLocal(transitionPanel, new Vector3(0f, 400f, 0f), 0.7f).setEase(LeanTweenType.easeOutQuint);
        woosh1.Play();
        // Waits for the 0.7 s slide to finish before the scene is replaced.
        yield return new WaitForSeconds(0.7f);
        

        UnityEngine.SceneManagement.SceneManager.LoadScene(R.Scene.TitleScreen);


        yield return null;
    }
}
