// Shared start for the tests: each test starts the game the way the host does (GameHost.Start,
// scene 0 then the main scene) on a fresh temp save folder, and drives it with the host's commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string dataDir;
	protected Commands host;

	protected GameTest ()
	{
		dataDir = Path.Combine (Path.GetTempPath (), "game-test-" + Guid.NewGuid ().ToString ("N"));
		Engine.Quiet = true;
		Start ();
	}

	/// <summary>(Re)starts the game on this test's save folder, as a new launch of the program.</summary>
	protected void Start (bool withServer = true)
	{
		Assert.True (GameHost.Start (dataDir, withServer));
		host = new Commands ();
	}

	/// <summary>Runs one host command line and returns what the host printed.</summary>
	protected string Do (string line)
	{
		return host.Execute (line);
	}

	/// <summary>Runs several host command lines.</summary>
	protected void Do (params string[] lines)
	{
		foreach (string line in lines)
			host.Execute (line);
	}

	protected static string Page ()
	{
		return Commands.CurrentPage ();
	}

	protected static bool Open (string name)
	{
		return Commands.OpenPopups ().Contains (name);
	}

	protected static string TextOf (string name)
	{
		return Commands.Find (name).GetComponent<UnityEngine.UI.Text> ().text;
	}

	/// <summary>A test also fails when the frame loop logged an exception.</summary>
	public void Dispose ()
	{
		string errors = string.Join ("\n", Engine.Errors);
		Engine.Reset ();
		GameHost.Stop ();
		try { Directory.Delete (dataDir, true); } catch (IOException) { }
		Assert.True (errors.Length == 0, "the frame loop logged:\n" + errors);
	}
}
