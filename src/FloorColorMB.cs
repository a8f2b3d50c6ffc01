/*
 * Tints the floor's shared material toward the colour of whichever player gets the turn. Enabling
 * subscribes SetFloorColor to TGame.OnPassToNextPlayer, and disabling unsubscribes it. Each call
 * records the material's present colour as the start, picks the target from the four inspector
 * colours, and starts LerpColor to blend between them over frames.
 */
using UnityEngine;
using System.Collections;

public class FloorColorMB : MonoBehaviour
{

    private Renderer rend;
    public Color Red = Color.red;
    public Color Green = Color.green;
    public Color Blue = Color.blue;
    public Color Yellow = Color.yellow;
    public float colorTransitionSpeed = 1.5f;
    Color currentColor = Color.red;
    Color targetColor = Color.red;
    void Awake()
    {
        rend = GetComponent<Renderer>();
    }

    void OnEnable()
    {
        TGame.OnPassToNextPlayer += SetFloorColor;
    }

    void OnDisable()
    {
        TGame.OnPassToNextPlayer -= SetFloorColor;
    }

    IEnumerator LerpColor()
    {
        float i = 0;
        while (i <= 1f)
        {
            yield return null;
            // This writes to sharedMaterial, so every renderer using that material changes with
            // the floor. At the default speed of 1.5, the blend lasts about two thirds of a
            // second.
            rend.sharedMaterial.color = Color.Lerp(currentColor, targetColor, i);
            i += Time.deltaTime * colorTransitionSpeed;
        }

       rend.sharedMaterial.color = targetColor;
    }

    public void SetFloorColor(TPlayer player)
    {
        currentColor = rend.sharedMaterial.color;
        switch (player.PColor)
        {
            case PlayerColor.Red:
                targetColor = Red;
                break;
            case PlayerColor.Green:
                targetColor = Green;
                break;
            case PlayerColor.Blue:
                targetColor = Blue;
                break;
            case PlayerColor.Yellow:
                targetColor = Yellow;
                break;
            // An unmatched PlayerColor keeps the previous target.
            default:
                break;
        }

        StartCoroutine(LerpColor());
    }

}
