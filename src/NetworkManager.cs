using UnityEngine;

/// <summary>
/// In the menu it hosts or joins a game; in the game level it instantiates this peer's
/// NetworkedPlayer over the network at its own position.
/// </summary>
public class NetworkManager : MonoBehaviour 
{
    public NetworkedPlayer playerPrefab;
    public string serverAddress = "127.0.0.1";
    public int serverPort = 25000;
    public int connections = 8;

    void Start()
    {
        if(Network.isServer || Network.isClient)
            Network.Instantiate(playerPrefab, transform.position, transform.rotation, 0);
    }

    /// <summary>
    /// Nothing starts until the player's name is accepted.
    /// </summary>
    public void StartServer()
    {
        if(!NetworkedPlayerData.TryFinalizeLocalPlayerName())
            return;
        Network.InitializeServer(connections, serverPort, false);
    }

    public void JoinServer()
    {
        if(!NetworkedPlayerData.TryFinalizeLocalPlayerName())
            return;
        Network.Connect(serverAddress, serverPort);
    }

    void OnServerInitialized()
    {
        LoadLevel(1);
    }

    void OnConnectedToServer()
    {
        LoadLevel(1);
    }

    /// <summary>
    /// Going back to the lobby, level 0, leaves the game first.
    /// </summary>
    public static void LoadLevel(int level)
    {
        if(level == 0)
            Network.Disconnect();
        Application.LoadLevel(level);
    }
}
