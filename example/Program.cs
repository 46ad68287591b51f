/*
 * Runs the game headless. Main points saved data at a file in the working folder, and Start clears
 * the Host and loads the menu. Each input line then goes to Commands.Run, which finds scene
 * objects by name and either acts on them or feeds input through Host. Game time moves only in
 * Host.Frame, so scripts see key, axis and touch input only once a later frames line runs. The
 * fingers dictionary holds the touches between commands, and Host.touches mirrors it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine's part. It loads the menu, then runs one command a line from standard input
/// until quit, the end of the input or Application.Quit.
/// </summary>
public static class Program
{
	public static void Main()
	{
		// Setting file reads any saved key=value pairs at once, so this must come before Start
		// builds scenes that read them. Every later SetInt rewrites this file in the current
		// directory.
		PlayerPrefs.file = Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt");
		Start();
		string line;
		// Host.quit is tested before a line is read, so no input is consumed after
		// Application.Quit. A line of quit with spaces around it also ends the loop.
		while (!Host.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			try
			{
				Commands.Run(line);
			}
			catch (Exception e)
			{
				// A missing argument, a bad number or a name that matches no object throws inside
				// Run. The message is printed and the next line is still read.
				Console.WriteLine("error: " + e.Message);
			}
		}
	}

	/// <summary>Registers the levels, loads the menu and runs its first frame.</summary>
	public static void Start()
	{
		// Register adds to Host's level and resource lists, so without Reset it would append to an
		// earlier run's.
		Host.Reset();
		// Host.Reset leaves this dictionary alone, so without clearing it the next touch or
		// release would put an earlier run's fingers back into Host.touches.
		Commands.fingers.Clear();
		Scenes.Register();
		Application.LoadLevel(0);
		// LoadLevel only queues level 0. The menu is built at the end of the first frame, so the
		// second frame is the first in which its scripts can Start and Update.
		Host.Frame(2);
	}
}

public static class Commands
{
	/// <summary>
	/// Keyed by zone name, so each zone holds one finger and touching it again moves that finger.
	/// </summary>
	internal static Dictionary<string, Touch> fingers = new Dictionary<string, Touch>();

	public static void Run(string line)
	{
		// Runs of spaces give no empty entries, so a blank line returns before anything is echoed.
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0)
		{
			return;
		}
		Console.WriteLine("> " + line.Trim());
		switch (a[0])
		{
			case "frames":
				Host.Frame(int.Parse(a[1]));
				break;
			case "click":
				Button button = GameObject.Find(a[1])?.GetComponent<Button>();
				if (button == null || !button.enabled)
				{
					Console.WriteLine("no active button " + a[1]);
				}
				else if (!button.interactable)
				{
					Console.WriteLine(a[1] + " can't be clicked");
				}
				else
				{
					button.onClick.Invoke();
				}
				break;
			case "touch":
				RectTransform zone = GameObject.Find(a[1]).GetComponent<RectTransform>();
				float across = a.Length > 2 ? F(a[2]) : 0f;
				// across runs from -1 to 1 over the zone's width, and the touch sits on the zone's
				// vertical centre. For Gas (x 0.8..1, y 0..0.4) on 800x480 with across 0: x = (0.8
				// + 0.2 * 1 / 2) * 800 = 720 and y = 0.2 * 480 = 96. An across of -1 gives the
				// left edge, 640.
				float x = (zone.anchorMin.x + (zone.anchorMax.x - zone.anchorMin.x) * (across + 1f) / 2f) * Screen.width;
				float y = (zone.anchorMin.y + zone.anchorMax.y) / 2f * Screen.height;
				fingers[a[1]] = new Touch { position = new Vector2(x, y), tapCount = 1 };
				Fingers();
				break;
			case "release":
				fingers.Remove(a[1]);
				Fingers();
				break;
			case "key":
				// Only names that KeyCode declares will parse. The key counts as down for the next
				// frame only.
				Host.PressKey(Enum.Parse<KeyCode>(a[1]));
				break;
			case "mouse":
				Host.PressMouse(int.Parse(a[1]));
				break;
			case "axis":
				// Every word between the command and the last one forms the axis name, so axis
				// Mouse X 0.5 sets Mouse X to 0.5.
				Host.SetAxis(string.Join(" ", a[1..^1]), F(a[^1]));
				break;
			case "speed":
				GameObject.Find(a[1]).GetComponent<Rigidbody>().velocity = V(a, 2);
				break;
			case "move":
				GameObject.Find(a[1]).transform.position = V(a, 2);
				break;
			case "rpm":
				foreach (WheelCollider wheel in GameObject.Find(a[1]).transform.GetComponentsInChildren<WheelCollider>())
				{
					wheel.rpm = F(a[2]);
				}
				break;
			case "slip":
				foreach (WheelCollider wheel in GameObject.Find(a[1]).transform.GetComponentsInChildren<WheelCollider>())
				{
					wheel.groundHit.forwardSlip = F(a[2]);
					wheel.groundHit.sidewaysSlip = F(a[3]);
				}
				break;
			case "hit":
				Collider first = GameObject.Find(a[1]).GetComponent<Collider>(), second = GameObject.Find(a[2]).GetComponent<Collider>();
				// The normal points from second to first, the contact lies halfway between them,
				// and the speed scales the normal. With first at (0,0,10), second at the origin
				// and speed 5, the relative velocity is (0,0,5) and the point is (0,0,5).
				Vector3 normal = (first.transform.position - second.transform.position).normalized;
				Vector3 point = (first.transform.position + second.transform.position) * 0.5f;
				Host.Hit(first, second, normal * F(a[3]), new ContactPoint { point = point, normal = normal });
				break;
			case "focus":
				// Without perFrame, Broadcast reaches every live script that has run Awake,
				// whether it has started or not.
				Host.Broadcast("OnApplicationFocus", true);
				break;
			case "show":
				Show();
				break;
			case "inspect":
				Inspect(GameObject.Find(a[1]));
				break;
			default:
				Console.WriteLine("unknown command " + a[0]);
				break;
		}
	}

	/// <summary>
	/// Invariant culture makes 0.5 parse the same under any system locale.
	/// </summary>
	static float F(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

	static Vector3 V(string[] a, int i) => new Vector3(F(a[i]), F(a[i + 1]), F(a[i + 2]));

	static void Fingers()
	{
		// The list is rebuilt from the whole dictionary, so releasing one finger keeps the others
		// down.
		Host.touches.Clear();
		Host.touches.AddRange(fingers.Values);
	}

	static void Show()
	{
		Console.WriteLine("level " + Application.loadedLevel);
		foreach (Component c in Host.ActiveComponents())
		{
			if (c is Text text && text.text != "")
			{
				Console.WriteLine("  text " + c.name + ": " + text.text);
			}
			else if (c is Button b)
			{
				Console.WriteLine("  button " + c.name + (b.interactable ? "" : " (can't be clicked)"));
			}
		}
	}

	static void Inspect(GameObject g)
	{
		if (g == null)
		{
			Console.WriteLine("no active object of that name");
			return;
		}
		foreach (Component c in Host.ActiveComponents().Where(c => c.gameObject == g))
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				object value = f.GetValue(c);
				// Arrays print their items, and a mesh prints counts instead. For example, a Box
				// mesh gives 8 vertices and 36 / 3 = 12 triangles.
				Console.WriteLine("  " + c.GetType().Name + "." + f.Name + " = " + (value is Array array ? "[" + string.Join(", ", array.Cast<object>()) + "]" : value is Mesh mesh ? mesh.vertices.Length + " vertices, " + mesh.triangles.Length / 3 + " triangles, size " + mesh.bounds.size : value));
			}
			if (c is Transform t)
			{
				Console.WriteLine("  Transform.position = " + t.position + ", rotation = " + t.eulerAngles);
			}
		}
	}
}
