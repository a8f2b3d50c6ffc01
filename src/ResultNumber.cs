/*
 * Shows the throw result as a number sprite. On TGame's throw-end event it picks the sprite, shows
 * the image and plays the Animation. For a 4 or 8 thrown by a local human it also shows an info
 * object for a short time. Passing the turn or selecting a pawn hides the image again, and the
 * handlers are attached only between OnEnable and OnDisable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ResultNumber : TBehaviour {

    public Image ResultNumberImg; 
    public List<Sprite> Numbers = new List<Sprite>();
    Animation anim;

    public GameObject ResultInfoTextFor8;
    public GameObject ResultInfoTextFor4;


    // Use this for initialization
    void Awake ()
    {
        anim = GetComponent<Animation>();
    }

    void OnEnable()
    {
        TGame.OnPassToNextPlayer += OnPassToNextPlayer;
        TGame.OnThrowEnd += OnThrowEnd;
        TGame.OnPawnSelected += OnPawnSelected;
    }

    void OnDisable()
    {
        TGame.OnPassToNextPlayer -= OnPassToNextPlayer;
        TGame.OnThrowEnd -= OnThrowEnd;
        TGame.OnPawnSelected -= OnPawnSelected;
    }

    void OnPassToNextPlayer(TPlayer tp)
    {
        ResultNumberImg.enabled = false;
    }

    void OnPawnSelected(Pawn p)
    {
        ResultNumberImg.enabled = false;
    }

    /// <summary>
    /// Numbers holds sprites for 1, 2, 3, 4 and 8 at indexes 0 to 4. Any other result keeps the
    /// previous sprite but still shows and animates it.
    /// </summary>
    void OnThrowEnd(int result, TPlayer player)
    {
        if (result == 1)
        {
            ResultNumberImg.sprite = Numbers[0];
        }
        else if(result == 2)
        {
            ResultNumberImg.sprite = Numbers[1];
        }
        else if(result == 3)
        {
            ResultNumberImg.sprite = Numbers[2];
        }
        else if (result == 4)
        {
            ResultNumberImg.sprite = Numbers[3];
            if (player.Type == PlayerType.Human && player.IsRemotePlayer == false)
            {
                StartCoroutine(PlayResultInfo(result));
            }
        }
        else if (result == 8)
        {
            ResultNumberImg.sprite = Numbers[4];
            if (player.Type == PlayerType.Human && player.IsRemotePlayer == false)
            {
                StartCoroutine(PlayResultInfo(result));
            }
        }
        ResultNumberImg.enabled = true;
        anim.Play();
    }

    IEnumerator PlayResultInfo(int result)
    {
        yield return new WaitForSeconds(0.25f);
        if (result == 8 && ResultInfoTextFor8 != null)
        {
            // Turning the object off and then on restarts it even if it is still active from an
            // earlier throw.
            ResultInfoTextFor8.SetActive(false);
            ResultInfoTextFor8.SetActive(true);
        }
        if (result == 4 && ResultInfoTextFor4 != null)
        {
            ResultInfoTextFor4.SetActive(false);
            ResultInfoTextFor4.SetActive(true);
        }
        // After two more seconds both objects are hidden, whichever one was shown.
        yield return new WaitForSeconds(2f);

        if (ResultInfoTextFor8 != null)
            ResultInfoTextFor8.SetActive(false);
        if (ResultInfoTextFor4 != null)
            ResultInfoTextFor4.SetActive(false);
    }
}
