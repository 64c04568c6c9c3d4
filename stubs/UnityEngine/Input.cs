// Stand-in of Unity's engine (UnityEngine): keyboard input from queued keys or the terminal, the cursor.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Joystick1Button0 = 350, Joystick1Button2 = 352,
		Joystick2Button0 = 370, Joystick2Button2 = 372,
	}

	public static class Input
	{
		static readonly Queue<KeyCode> queue = new Queue<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static bool reading;

		public static void PressKey(KeyCode key) { lock (queue) queue.Enqueue(key); }

		// A key is down for one frame and up the next; a repeat of it waits for a later frame.
		internal static void NextFrame()
		{
			up = down;
			down = new HashSet<KeyCode>();
			lock (queue)
				while (queue.Count > 0 && !down.Contains(queue.Peek()) && !up.Contains(queue.Peek())) down.Add(queue.Dequeue());
		}

		internal static void Clear()
		{
			lock (queue) queue.Clear();
			down = new HashSet<KeyCode>();
			up = new HashSet<KeyCode>();
		}

		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static Vector3 mousePosition { get { return new Vector3(); } }
		public static int touchCount { get { return 0; } }

		internal static void StartReader()
		{
			if (reading) return;
			reading = true;
			new Thread(Console.IsInputRedirected ? (ThreadStart)ReadPiped : ReadTerminal) { IsBackground = true }.Start();
		}

		static void ReadTerminal()
		{
			while (true)
			{
				ConsoleKeyInfo k = Console.ReadKey(true);
				KeyCode c = k.Key == ConsoleKey.UpArrow ? KeyCode.UpArrow : k.Key == ConsoleKey.DownArrow ? KeyCode.DownArrow :
					k.Key == ConsoleKey.LeftArrow ? KeyCode.LeftArrow : k.Key == ConsoleKey.RightArrow ? KeyCode.RightArrow :
					k.Key == ConsoleKey.Enter ? KeyCode.Return : k.Key == ConsoleKey.Escape ? KeyCode.Escape : Map(k.KeyChar);
				if (c != KeyCode.None) PressKey(c);
			}
		}

		static void ReadPiped()
		{
			System.IO.Stream input = Console.OpenStandardInput();
			byte[] buf = new byte[256];
			int n, last = 0;
			while ((n = input.Read(buf, 0, buf.Length)) > 0)
				for (int i = 0; i < n; last = buf[i++])
				{
					KeyCode c = Map((char)buf[i]);
					if (buf[i] == 27 && i + 2 < n && buf[i + 1] == '[')
					{
						int a = buf[i += 2];
						c = a == 'A' ? KeyCode.UpArrow : a == 'B' ? KeyCode.DownArrow : a == 'C' ? KeyCode.RightArrow : a == 'D' ? KeyCode.LeftArrow : KeyCode.None;
					}
					if (c != KeyCode.None && !(buf[i] == '\n' && last == '\r')) PressKey(c);
				}
		}

		static KeyCode Map(char ch)
		{
			ch = char.ToLowerInvariant(ch);
			if (ch >= 'a' && ch <= 'z') return KeyCode.A + (ch - 'a');
			if (ch >= '0' && ch <= '9') return KeyCode.Alpha0 + (ch - '0');
			return ch == '\r' || ch == '\n' ? KeyCode.Return : ch == 27 ? KeyCode.Escape : ch == ' ' ? KeyCode.Space : KeyCode.None;
		}
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}
}
