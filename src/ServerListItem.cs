/*
 * One server entry: clicking it passes its ip to lobbyPage.OnServerSelected.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerListItem : MonoBehaviour
{
    public string ip = string.Empty;
    public Text serverName;
    public Button serverButton;

    public LobbyPage lobbyPage;

    public void OnButtonClick()
    {
        lobbyPage.OnServerSelected(ip);
    }
}
