/*
 * Drives one colour's slot in the lobby. Awake binds the slot to that colour's entry in
 * GameSettings, and the Set* methods redraw the icon, name, waiting marker and toggle for Human,
 * AI, None or waiting. SetUpForSinglePlayer enables the swap button and active toggle and then
 * draws the stored type, while SetupForLAN disables them. Player actions change the entry's Type
 * first and then redraw the slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUI : MonoBehaviour
{
    public PlayerColor playerColor;
    public Text PlayerNameText;
    public string playerName = string.Empty;
    public Image PlayerTypeImage;
    public Button RemoveButton;
    public Toggle playerActiveToggle;
    public bool showActivateButton = true;
    public Image WaitingImage;

    public Button SwapPlayerButton;

    private const string waitingText = "Waiting for Player...";
    private const string noPlayerText = "Not Playing";

    private bool active = true;
    public bool IsActive
    {
        get { return active; }
        private set { active = value; }
    }

    /// <summary>
    /// Replaced in Awake with the GameSettings entry for playerColor. The default instance stays
    /// only when playerColor matches none of the four cases.
    /// </summary>
    private PlayerSelections playerSelection = new PlayerSelections();
    private void Awake()
    {
        switch (playerColor)
        {
            case PlayerColor.Red:
                playerSelection = GameSettings.Red;
                break;
            case PlayerColor.Green:
                playerSelection = GameSettings.Green;
                break;
            case PlayerColor.Blue:
                playerSelection = GameSettings.Blue;
                break;
            case PlayerColor.Yellow:
                playerSelection = GameSettings.Yellow;
                break;
        }
    }

    public void SetUpForSinglePlayer()
    {
        showActivateButton = true;
        SwapPlayerButton.interactable = true;
        playerActiveToggle.gameObject.SetActive(true);
        RemoveButton.gameObject.SetActive(false);

        switch (playerSelection.Type)
        {
            case PlayerType.Human:
                SetAsHuman();
                break;
            case PlayerType.AI:
                SetAsAI();
                break;
            case PlayerType.None:
                SetAsNone();
                break;
        }

    }

    public void SetupForLAN()
    {
        SwapPlayerButton.interactable = false;
        playerActiveToggle.gameObject.SetActive(false);
        RemoveButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Swaps only between Human and AI, and a None slot is left unchanged.
    /// </summary>
    public void SwapPlayerType()
    {
        if (playerSelection.Type == PlayerType.Human)
        {
            playerSelection.Type = PlayerType.AI;
            SetAsAI();
        }
        else if (playerSelection.Type == PlayerType.AI)
        {
            playerSelection.Type = PlayerType.Human;
            SetAsHuman();
        }
    }

    /// <summary>
    /// Acts only in single-player mode. Turning the toggle on brings the slot back as AI, and
    /// turning it off marks it None.
    /// </summary>
    public void ActivatePlayer()
    {
        if (GameSettings.SelectedMode == GameMode.SinglePlayer)
        {
            if (playerActiveToggle.isOn)
            {
                playerSelection.Type = PlayerType.AI;
                SetAsAI();
            }
            else
            {
                playerSelection.Type = PlayerType.None;
                SetAsNone();
            }
        }
    }

    /// <summary>
    /// An empty name argument falls back to playerName.
    /// </summary>
    public void SetAsHuman(string name = "")
    {
        PlayerTypeImage.sprite = MenuManager.Instance.HumanIcon;
        WaitingImage.gameObject.SetActive(false);
        if (name == string.Empty)
        {
            PlayerNameText.text = playerName;
        }
        else
        {
            PlayerNameText.text = name;
        }
        playerActiveToggle.isOn = true;
        
        RemoveButton.interactable = true;
    }

    public void SetAsAI()
    {
        PlayerTypeImage.sprite = MenuManager.Instance.AiIcon;
        WaitingImage.gameObject.SetActive(false);
        PlayerNameText.text = playerName;
        playerActiveToggle.isOn = true;
    }

    public void SetAsNone()
    {
        PlayerTypeImage.sprite = null;
        WaitingImage.gameObject.SetActive(false);
        PlayerNameText.text = noPlayerText;
        playerActiveToggle.isOn = false;
    }

    /// <summary>
    /// Keeps the human icon but shows the waiting marker and text, and disables the remove button.
    /// </summary>
    public void SetAsWaiting()
    {
        PlayerTypeImage.sprite = MenuManager.Instance.HumanIcon;
        WaitingImage.gameObject.SetActive(true);
        PlayerNameText.text = waitingText;
        RemoveButton.interactable = false;
    }
}
