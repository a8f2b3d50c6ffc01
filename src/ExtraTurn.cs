/*
 * Shows a sliding banner whenever a throw ends with 4 or 8. The banner is tinted for the player
 * whose turn it is, and the extra-turn sound plays with it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ExtraTurn : HudSlider
{
    public List<Sprite> Colors = new List<Sprite>();

    void OnEnable()
    {
        // The handler is subscribed only while the banner is enabled, so a disabled banner ignores
        // throws.
        TGame.OnThrowEnd += OnThrowEnd;
    }

    void OnDisable()
    {
        TGame.OnThrowEnd -= OnThrowEnd;
    }

    private void OnThrowEnd(int result, TPlayer player)
    {
        if (result == 4 || result == 8)
        {
            Show();
        }
    }

    public override void Show()
    {
        // Colors is indexed by the current player's colour: Green 1, Blue 2, Yellow 3, and any
        // other colour 0. The list therefore needs four sprites.
        int index = 0;
        if (Game.WhosTurn.PColor == PlayerColor.Green)
        {
            index = 1;
        }
        else if (Game.WhosTurn.PColor == PlayerColor.Blue)
        {
            index = 2;
        }
        else if (Game.WhosTurn.PColor == PlayerColor.Yellow)
        {
            index = 3;
        }

        GetComponent<Image>().sprite = Colors[index];
        StartCoroutine("ShowHud");
        GameManager.sfxPlayer.Play(GameConstants.ExtraTurnSoundName, 0, 1);
    }
}
