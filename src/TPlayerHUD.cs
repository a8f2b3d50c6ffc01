/*
 * Displays one player's portrait, score, name and emoji on the in-game HUD. It drives its Animator
 * through the Intro, Outro and Reset triggers and a TurnActive bool. The portrait is chosen again
 * every frame from the player's type, so a seat that passes between human and computer changes its
 * icon without a separate refresh.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TPlayerHUD : MonoBehaviour
{
    public Animator anim;
    public Image playerPicture;
    public TPlayer player;
    public Text ScoreText;
    public Text NameText;
    public Image Emoji;
    public Animator EmojiAnim;

    public HudManager HUD
    {
        get { return HudManager.Instance; }
    }

    void OnEnable()
    {
        // All players share one score event, so each HUD keeps only the updates for its own
        // player.
        TPlayer.ScoreUpdated += OnPlayerScoreUpdated;
    }

    void OnDisable()
    {
        TPlayer.ScoreUpdated -= OnPlayerScoreUpdated;
    }

    void Update()
    {
        if (player != null)
        {
            if (player.Type == PlayerType.Human) playerPicture.sprite = HUD.HumanIcon;
            else if (player.Type == PlayerType.AI) playerPicture.sprite = HUD.AIIcon;
        }
    }

    public void Show()
    {
        if (anim != null)
        {
            anim.SetTrigger("Intro");
        }
    }

    public void Hide()
    {
        if (anim != null)
        {
            anim.SetTrigger("Outro");
        }
    }

    public void TurnActive(bool active)
    {
        if (anim != null)
        {
            anim.SetBool("TurnActive", active);
        }
    }

    public void Reset()
    {
        if (anim != null)
        {
            anim.SetTrigger("Reset");
        }
    }

    public void OnPlayerScoreUpdated(TPlayer updatedPlayer, float score)
    {
        if (player != null && player == updatedPlayer)
        {
            // The text shows player.score, not the score value passed with the event.
            ScoreText.text = player.score.ToString();
        }
    }

    public void OnShowPath()
    {
        if (player != null && player.Path.Path != null)
        {
            // Each call flips the path object's state, reading its current active state in the
            // hierarchy.
            player.Path.Path.SetActive(!player.Path.Path.activeInHierarchy);
        }
    }

    public void ShowEmoji(Sprite sprite)
    {
        Emoji.sprite = sprite;
        // The sprite is set before the Play trigger fires, so the animation starts with the new
        // emoji.
        EmojiAnim.SetTrigger("Play");
    }

    IEnumerator EmojiCoroutine()
    {
        Emoji.gameObject.SetActive(true);
        yield return new WaitForSeconds(3);
        Emoji.gameObject.SetActive(false);
    }
}
