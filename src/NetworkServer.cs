/*
 * Runs a server-only round countdown that ticks once a second and reports each new value through a
 * static event. When the countdown reaches zero, an RPC tells every peer, the server included, to
 * gather each player's kills and deaths into a shared score list, sort it by kills and load level
 * 2. Clients receive the remaining time through view serialization and raise the same event
 * whenever it changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkServer : MonoBehaviour {
    private static NetworkServer _instance;
    public int RoundTimeRemain;
    public static readonly List<PlayerScore> Scores = new List<PlayerScore>();

    public class PlayerScore : System.IComparable<PlayerScore> {
        public string Name;
        public int Kills;
        public int Deaths;
        public Color Color;

        public PlayerScore(string name, int kills, int deaths, Color color) {
            Name = name;
            Kills = kills;
            Deaths = deaths;
            Color = color;
        }

        /// <summary>
        /// Compares other against this, so Sort puts the most kills first; for example, 7 kills
        /// sorts before 3.
        /// </summary>
        public int CompareTo(PlayerScore other) {
            return other.Kills.CompareTo(Kills);
        }
    }

    public static event System.Action<int> OnRoundTimerChanged;

    public static NetworkServer Instance {
        get {
            if (_instance == null)
                _instance = FindObjectOfType<NetworkServer>();
            return _instance;
        }
    }

    private void Awake() {
        // Keeps the first instance found; a later duplicate destroys only this component, not its
        // GameObject.
        if (Instance != null && Instance != this) {
            Destroy(this);
            return;
        }
    }

    public void StartCountdown(int time) {
        if (!Network.isServer)
            return;
        RoundTimeRemain = time;
        InvokeRepeating("LowerTime", 1, 1);
    }

    private void LowerTime() {
        RoundTimeRemain--;
        if (OnRoundTimerChanged != null)
            OnRoundTimerChanged(RoundTimeRemain);
        // Checks for exactly zero, so a countdown started with time 3 ends after three ticks.
        if (RoundTimeRemain == 0) {
            CancelInvoke();
            networkView.RPC("EndRound", RPCMode.All);
        }
    }

    [RPC]
    private void EndRound() {
        // Scores holds one round's scores.
        Scores.Clear();
        foreach (var data in FindObjectsOfType<NetworkedPlayerData>())
            Scores.Add(new PlayerScore(data.Name, data.Kills, data.Deaths, data.Color));
        Scores.Sort();
        NetworkManager.LoadLevel(2);
    }

    private void OnSerializeNetworkView(BitStream stream) {
        var oldTime = RoundTimeRemain;
        stream.Serialize(ref RoundTimeRemain);
        if (stream.isReading && oldTime != RoundTimeRemain && OnRoundTimerChanged != null)
            OnRoundTimerChanged(RoundTimeRemain);
    }
}
