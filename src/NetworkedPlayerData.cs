/*
 * Holds one player's name, colour, kills, deaths and state, and keeps them in step across peers.
 * Name and colour go out as buffered RPCs from their setters, while kills, deaths and state travel
 * through view serialization. Static members hold the local player's name, stored in PlayerPrefs,
 * and a colour chosen at random once per run.
 */
using UnityEngine;

public class NetworkedPlayerData : MonoBehaviour {

    private static string _localPlayerName = null;
    public static string LocalPlayerName
    {
        get
        {
            // The name is loaded from PlayerPrefs on first read, defaults to empty, and is then
            // cached.
            if(_localPlayerName == null)
                _localPlayerName = PlayerPrefs.GetString("PlayerName", string.Empty);
            return _localPlayerName;
        }
        set 
        {
            _localPlayerName = value;
        }
    }

    private static  Color? _localPlayerColor;
    public static Color LocalPlayerColor
    {
        get
        {
            if(!_localPlayerColor.HasValue)
            {
                // Each colour channel comes from one component of a random unit vector.
                Vector3 randomColor = Random.onUnitSphere;
                _localPlayerColor = new Color(randomColor.x, randomColor.y, randomColor.z);
            }
            return _localPlayerColor.Value;
        }
    }

    public static bool TryFinalizeLocalPlayerName()
    {
        // A name shorter than three characters after trimming, such as " ab ", is refused and not
        // saved.
        if(LocalPlayerName.Trim().Length < 3)
        {
            return false;
        }
        // The untrimmed name is what gets saved.
        PlayerPrefs.SetString("PlayerName", LocalPlayerName);
        return true;
    }

    public int Kills;
    public int Deaths;

    public PlayerController.State State;

    private string _name;
    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
            gameObject.name = string.Format("Networked Player ({0})", _name);
            // OthersBuffered skips this peer, which has already set the field, and replays the
            // call to peers that join later.
            networkView.RPC("SetName", RPCMode.OthersBuffered, _name);
        }
    }

    private Color _color;
    public Color Color
    {
        get
        {
            return _color;
        }
        set
        {
            _color = value;
            // The colour is sent as a Vector3 without alpha, and SetColor rebuilds it from that.
            networkView.RPC("SetColor", RPCMode.OthersBuffered, new Vector3(_color.r, _color.g, _color.b));
        }
    }

    [RPC]
    void SetName(string newName)
    {
        _name = newName;
        gameObject.name = string.Format("Networked Player ({0})", _name);
    }

    [RPC]
    void SetColor(Vector3 newColor)
    {
        _color = new Color(newColor.x, newColor.y, newColor.z);
    }


    private void OnSerializeNetworkView(BitStream stream)
    {
        // The same Serialize calls either read or write depending on direction, so the field order
        // must match on both sides.
        int stateValue = (int)State;
        stream.Serialize(ref Kills);
        stream.Serialize(ref Deaths);
        stream.Serialize(ref stateValue);
   

        if(stream.isReading)
        {
            PlayerController.State newState = (PlayerController.State)stateValue;
            // Only a changed state is pushed into the child controller.
            if(newState != State)
            {
                State = newState;
                GetComponentInChildren<PlayerController>().CurrentState = State;

            }
            
        }
    }
}
