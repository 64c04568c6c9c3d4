// Stand-in of the Steamworks API: start, shutdown, callbacks, call results and the folder shared by every instance.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace Steamworks
{
	public static class SteamAPI
	{
		static List<Action> queue = new List<Action>();
		static ulong lastCall;
		static bool running, hooked;

		public static bool Init()
		{
			StandIn.Configure();
			StandIn.Write(Path.Combine(StandIn.UserDir(StandIn.Me), "online"), Environment.ProcessId + "\n" + StandIn.Name);
			SteamNetworking.ClearInbox();
			SteamMatchmaking.LeaveAll();
			if (!hooked)
				AppDomain.CurrentDomain.ProcessExit += (s, e) => Shutdown();
			hooked = running = true;
			return true;
		}

		public static void RunCallbacks()
		{
			SteamMatchmaking.Poll();
			SteamNetworking.Poll();
			List<Action> now = queue;
			queue = new List<Action>();
			foreach (Action a in now)
				a();
		}

		public static void Shutdown()
		{
			if (!running)
				return;
			running = false;
			SteamMatchmaking.LeaveAll();
			StandIn.Delete(Path.Combine(StandIn.UserDir(StandIn.Me), "online"));
		}

		internal static void Post(Action a) { queue.Add(a); }
		internal static SteamAPICall_t NewCall() { return new SteamAPICall_t(++lastCall); }
	}

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		static readonly List<Callback<T>> registered = new List<Callback<T>>();
		DispatchDelegate func;

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> c = new Callback<T>();
			c.func = func;
			registered.Add(c);
			return c;
		}

		internal static void Post(T param)
		{
			SteamAPI.Post(() => { foreach (Callback<T> c in registered.ToArray()) c.func(param); });
		}
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure, SteamAPICall_t hSteamAPICall);
		static readonly Dictionary<ulong, CallResult<T>> waiting = new Dictionary<ulong, CallResult<T>>();
		APIDispatchDelegate func;
		ulong call;

		public static CallResult<T> Create(APIDispatchDelegate func)
		{
			CallResult<T> r = new CallResult<T>();
			r.func = func;
			return r;
		}

		public void Set(SteamAPICall_t hAPICall)
		{
			waiting.Remove(call);
			call = hAPICall.m_SteamAPICall;
			waiting[call] = this;
		}

		internal static SteamAPICall_t Post(T param)
		{
			SteamAPICall_t handle = SteamAPI.NewCall();
			SteamAPI.Post(() =>
			{
				CallResult<T> r;
				if (waiting.Remove(handle.m_SteamAPICall, out r))
				{
					r.call = 0;
					r.func(param, false, handle);
				}
			});
			return handle;
		}
	}

	// The shared folder: STEAM_STANDIN_DIR (default <temp>/steam-standin), the player STEAM_STANDIN_USER (default the login name).
	internal static class StandIn
	{
		internal static string Dir, Name;
		internal static ulong Me;
		static readonly Dictionary<ulong, KeyValuePair<bool, long>> alive = new Dictionary<ulong, KeyValuePair<bool, long>>();

		static StandIn() { Configure(); }

		internal static void Configure()
		{
			Dir = Environment.GetEnvironmentVariable("STEAM_STANDIN_DIR");
			if (string.IsNullOrEmpty(Dir))
				Dir = Path.Combine(Path.GetTempPath(), "steam-standin");
			Name = Environment.GetEnvironmentVariable("STEAM_STANDIN_USER");
			if (string.IsNullOrEmpty(Name))
				Name = Environment.UserName;
			uint hash = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(Name))
				hash = (hash ^ b) * 16777619;
			Me = 0x0110000100000000UL | hash;
		}

		internal static string UserDir(ulong id) { return Path.Combine(Dir, "users", id.ToString()); }

		internal static byte[] ReadBytes(string path)
		{
			try { return File.ReadAllBytes(path); }
			catch (IOException) { return null; }
		}

		internal static string Read(string path)
		{
			byte[] data = ReadBytes(path);
			return data == null ? null : Encoding.UTF8.GetString(data);
		}

		// Written aside, then renamed into place, so a reader sees the old or the new file, never half of one.
		internal static void Write(string path, byte[] data)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string tmp = path + "." + Environment.ProcessId + ".tmp";
			File.WriteAllBytes(tmp, data);
			File.Move(tmp, path, true);
		}

		internal static void Write(string path, string text) { Write(path, Encoding.UTF8.GetBytes(text)); }

		internal static void Delete(string path)
		{
			try { File.Delete(path); }
			catch (IOException) { }
		}

		// Runs work while holding <dir>/<name>.lock, so read-change-write sequences of two processes don't mix.
		internal static T Locked<T>(string name, Func<T> work)
		{
			Directory.CreateDirectory(Dir);
			string path = Path.Combine(Dir, name + ".lock");
			while (true)
			{
				FileStream lockFile;
				try { lockFile = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
				catch (IOException) { Thread.Sleep(1); continue; }
				using (lockFile)
					return work();
			}
		}

		// A player is online while the process that wrote its "online" file runs (looked up at most once a second).
		internal static bool Alive(ulong id)
		{
			if (id == Me)
				return true;
			long now = Environment.TickCount64;
			KeyValuePair<bool, long> known;
			if (alive.TryGetValue(id, out known) && now - known.Value < 1000)
				return known.Key;
			bool result = false;
			string text = Read(Path.Combine(UserDir(id), "online"));
			int pid;
			if (text != null && int.TryParse(text.Split('\n')[0], out pid))
			{
				try { using (Process p = Process.GetProcessById(pid)) result = !p.HasExited; }
				catch (ArgumentException) { }
			}
			alive[id] = new KeyValuePair<bool, long>(result, now);
			return result;
		}
	}
}
