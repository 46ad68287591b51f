using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test keeps its own PlayerPrefs file, seeds Random and captures what the game logs.</summary>
public abstract class Game : IDisposable
{
	protected readonly StringWriter log = new StringWriter();
	readonly string prefs = Path.GetTempFileName();

	protected Game()
	{
		Console.SetOut(log);
		PlayerPrefs.file = prefs;
		Host.Reset();
		Host.Seed(7);
	}

	/// <summary>Starts the game as example/ does, with these values saved beforehand.</summary>
	protected static void Start(params (string key, int value)[] saved)
	{
		foreach (var (key, value) in saved)
		{
			PlayerPrefs.SetInt(key, value);
		}
		Program.Start();
	}

	protected static void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			Commands.Run(line);
		}
	}

	protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

	protected static string Text(string name) => Find<Text>(name).text;

	protected static bool Active(string name) => GameObject.Find(name) != null;

	/// <summary>The player's car dies, which ends the round as lost.</summary>
	protected static void KillPlayer() => Find<Health>("PlayerCar").ChangeHealth(-100);

	/// <summary>An object wired the way a level designer attaches it: inactive until wired.</summary>
	protected static GameObject Part(string name, Transform parent = null)
	{
		var g = new GameObject(name);
		g.SetActive(false);
		g.transform.SetParent(parent, false);
		return g;
	}

	protected static ContactPoint Contact(Vector3 point, Vector3 normal) => new ContactPoint { point = point, normal = normal };

	public void Dispose() => File.Delete(prefs);
}
