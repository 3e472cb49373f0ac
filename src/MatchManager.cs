/*
 * Holds the player and the opponent across scenes as a singleton set in Awake. Start loads the
 * saved player from PlayerPrefs or builds a new team, then raises OnPlayerReady. JoinRoom starts a
 * Play Games quick match with this object as the listener. The listener callbacks update
 * IsConnected and IsRoomSetupFinished and raise the disconnect events. Incoming room messages are
 * decoded as UTF-8 and passed to MessageManager.
 */
using System.Collections.Generic;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using SimpleJSON;
using UnityEngine;

public delegate void UserReadyHandler(User user);
public delegate void DisconnectedHandler();

// Keeps the player and the opponent and the two-player room they meet in; it outlives scene changes.
public class MatchManager : MonoBehaviour, RealTimeMultiplayerListener {

	private const string USER_KEY = "user";
	private const int TEAM_SIZE = 5;

	public static MatchManager Instance { get; private set; }

	public User Player { get; private set; }
	public User Enemy { get; private set; }
	public bool IsConnected { get; private set; }
	public bool IsRoomSetupFinished { get; private set; }

	public event UserReadyHandler OnPlayerReady;
	public event UserReadyHandler OnEnemyReady;
	public event DisconnectedHandler OnEnemyDisconnected;
	public event DisconnectedHandler OnDisconnected;

	void Awake() {
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// Reads the saved player; a first run gets five generated champions on free cells of the front row.
	void Start() {
		if (PlayerPrefs.HasKey(USER_KEY)) {
			Player = new User(JSONNode.Parse(PlayerPrefs.GetString(USER_KEY)), false);
		} else {
			List<Champion> champions = new List<Champion>();
			for (int i = 0; i < TEAM_SIZE; i++) {
				Champion champion = Champion.GenerateChampion();
				// Champion i prefers cell (i, 0), so the five fill row 0 at columns 0 to 4.
				champion.PreferredPosition = new Position(i, 0);
				champions.Add(champion);
			}
			Player = new User(new Team(champions));
		}
		// Only handlers added before Start receive this; later code reads Player instead.
		if (OnPlayerReady != null) {
			OnPlayerReady(Player);
		}
	}

	public void JoinRoom() {
		// Asks for exactly one opponent, with variant 0.
		PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, 0, this);
	}

	public void DisconnectFromRoom() {
		if (IsConnected) {
			IsConnected = false;
			PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		}
	}

	public void SaveUserTeam() {
		PlayerPrefs.SetString(USER_KEY, Player.ToSavedData().ToString());
		PlayerPrefs.Save();
		// After saving, cash and ranked wins are also passed to GooglePlayConstants.
		GooglePlayConstants.RankingCash(Player.Cash);
		GooglePlayConstants.RankingVictories(Player.RankWins);
	}

	public void SetEnemy(User enemy) {
		Enemy = enemy;
		if (OnEnemyReady != null) {
			OnEnemyReady(enemy);
		}
	}

	public void OnRoomConnected(bool success) {
		IsConnected = success;
		// Set even when the connection fails, so code waiting on it stops and reads IsConnected.
		IsRoomSetupFinished = true;
		Debug.Log("Room connected: " + success);
	}

	public void OnLeftRoom() {
		IsConnected = false;
		if (OnDisconnected != null) {
			OnDisconnected();
		}
	}

	public void OnPeersDisconnected(string[] participantIds) {
		if (OnEnemyDisconnected != null) {
			OnEnemyDisconnected();
		}
	}

	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data) {
		MessageManager.Instance.OnMessageReceived(Encoding.UTF8.GetString(data));
	}
}
