// Stand-in for the engine's Social API and the Play Games plug-in. Achievements, increments and
// scores are kept for this run and shown on standard output, as the platform's pop-ups would be;
// LoadScores answers from the scores reported. The real-time room joins two copies of the game on
// this machine over loopback (RoomPort, from ROOM_PORT); messages reach the listener on the main
// thread during a frame, and a copy that leaves or dies is reported to the other as disconnected.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public interface IScore {
		string userID { get; }
	}

	public interface ILeaderboard {
		string id { get; set; }
		IScore[] scores { get; }
		void LoadScores(Action<bool> callback);
	}

	public interface ILocalUser {
		string id { get; }
	}
}

namespace UnityEngine.SocialPlatforms.Impl {
	public class Score : IScore {
		public string userID { get; set; }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter {
	public static class GameCenterPlatform { }
}

namespace UnityEngine {
	public static class Social {
		private class LocalUser : ILocalUser {
			public string id { get { return "local-player"; } }
		}

		/// <summary>
		/// This always gives the fixed id "local-player", unlike Unity's Social.localUser, which
		/// gives the signed-in player's id.
		/// </summary>
		public static ILocalUser localUser { get; } = new LocalUser();
		/// <summary>What this run reported: achievement id to progress (100 is unlocked), leaderboard id to scores.</summary>
		public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
		public static readonly Dictionary<string, List<long>> Scores = new Dictionary<string, List<long>>();

		public static void ReportProgress(string id, double progress, Action<bool> callback) {
			double old;
			Achievements.TryGetValue(id, out old);
			Achievements[id] = Math.Max(old, progress);
			if (old < 100 && progress >= 100) Console.WriteLine("[Play Games] Achievement unlocked: " + id);
			// Here the callback always gets true, whereas the platform can report failure.
			callback(true);
		}

		public static void ReportScore(long score, string board, Action<bool> callback) {
			if (!Scores.ContainsKey(board)) Scores[board] = new List<long>();
			Scores[board].Add(score);
			Console.WriteLine("[Play Games] Score " + score + " on " + board);
			callback(true);
		}
	}
}

namespace GooglePlayGames.BasicApi {
	public static class CommonStatusCodes { }
}

namespace GooglePlayGames.BasicApi.Multiplayer {
	public interface RealTimeMultiplayerListener {
		void OnRoomConnected(bool success);
		void OnLeftRoom();
		void OnPeersDisconnected(string[] participantIds);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}

	public interface IRealTimeMultiplayerClient {
		void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);
		void SendMessageToAll(bool reliable, byte[] data);
		void LeaveRoom();
	}
}

namespace GooglePlayGames {
	public class PlayGamesPlatform {
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public IRealTimeMultiplayerClient RealTime { get; } = new LoopbackRoom();

		public void IncrementAchievement(string id, int steps, Action<bool> callback) {
			double old;
			UnityEngine.Social.Achievements.TryGetValue(id, out old);
			UnityEngine.Social.Achievements[id] = old + steps;
			Console.WriteLine("[Play Games] Achievement " + id + " +" + steps);
			callback(true);
		}

		public ILeaderboard CreateLeaderboard() { return new Leaderboard(); }

		private class Leaderboard : ILeaderboard {
			public string id { get; set; }
			public IScore[] scores { get; private set; }

			public void LoadScores(Action<bool> callback) {
				List<IScore> found = new List<IScore>();
				List<long> reported;
				if (UnityEngine.Social.Scores.TryGetValue(id, out reported)) {
					// Only the local user's id is kept and the reported value is dropped, unlike
					// the platform's leaderboards, which return the values and also other players'
					// scores.
					foreach (long score in reported) found.Add(new UnityEngine.SocialPlatforms.Impl.Score { userID = UnityEngine.Social.localUser.id });
				}
				scores = found.ToArray();
				callback(true);
			}
		}
	}

	/// <summary>The first copy listens on RoomPort, the second connects; frames are a length and the bytes.</summary>
	public class LoopbackRoom : IRealTimeMultiplayerClient {
		public static int RoomPort = int.Parse(Environment.GetEnvironmentVariable("ROOM_PORT") ?? "47811");
		public static float WaitForPeerSeconds = float.Parse(Environment.GetEnvironmentVariable("ROOM_WAIT") ?? "10", System.Globalization.CultureInfo.InvariantCulture);

		private readonly ConcurrentQueue<Action<RealTimeMultiplayerListener>> events = new ConcurrentQueue<Action<RealTimeMultiplayerListener>>();
		private RealTimeMultiplayerListener listener;
		private TcpClient peer;
		private Stream stream;

		/// <summary>
		/// The opponent counts and the variant are ignored; the only opponent is the other copy on
		/// this machine, not a Play Games match.
		/// </summary>
		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) {
			this.listener = listener;
			UnityEngine.GameObject pump = new UnityEngine.GameObject("PlayGamesRoom");
			UnityEngine.Object.DontDestroyOnLoad(pump);
			pump.AddComponent<RoomPump>().room = this;
			new Thread(Join) { IsBackground = true }.Start();
		}

		private void Join() {
			DateTime giveUp = DateTime.Now.AddSeconds(WaitForPeerSeconds);
			while (DateTime.Now < giveUp && peer == null) {
				try {
					peer = new TcpClient();
					peer.Connect(IPAddress.Loopback, RoomPort);
					break;
				} catch (SocketException) {
					peer = null;
				}
				TcpListener host = new TcpListener(IPAddress.Loopback, RoomPort);
				try {
					host.Start();
				} catch (SocketException) {
					Thread.Sleep(100);
					continue;
				}
				Task accept = host.AcceptTcpClientAsync().ContinueWith(t => { if (t.Status == TaskStatus.RanToCompletion) peer = t.Result; });
				accept.Wait(giveUp - DateTime.Now > TimeSpan.Zero ? giveUp - DateTime.Now : TimeSpan.Zero);
				host.Stop();
			}
			if (peer == null) {
				events.Enqueue(l => l.OnRoomConnected(false));
				return;
			}
			peer.NoDelay = true;
			stream = peer.GetStream();
			events.Enqueue(l => l.OnRoomConnected(true));
			BinaryReader reader = new BinaryReader(stream);
			try {
				while (true) {
					byte[] data = reader.ReadBytes(reader.ReadInt32());
					// The sender id is always "opponent" instead of a participant id.
					events.Enqueue(l => l.OnRealTimeMessageReceived(true, "opponent", data));
				}
			} catch (Exception) {
				if (stream != null) events.Enqueue(l => l.OnPeersDisconnected(new[] { "opponent" }));
			}
		}

		/// <summary>
		/// The reliable flag is ignored, and every message goes over the one TCP stream.
		/// </summary>
		public void SendMessageToAll(bool reliable, byte[] data) {
			Stream s = stream;
			if (s == null) return;
			lock (this) {
				try {
					s.Write(BitConverter.GetBytes(data.Length), 0, 4);
					s.Write(data, 0, data.Length);
				} catch (IOException) {
				}
			}
		}

		public void LeaveRoom() {
			Stream s = stream;
			stream = null;
			if (s != null) peer.Close();
			events.Enqueue(l => l.OnLeftRoom());
		}

		internal void Pump() {
			Action<RealTimeMultiplayerListener> e;
			while (listener != null && events.TryDequeue(out e)) e(listener);
		}
	}

	internal class RoomPump : UnityEngine.MonoBehaviour {
		internal LoopbackRoom room;
		void Update() { room.Pump(); }
	}
}
