/*
 * Drives the game through Program's commands and checks what the engine writes to Log; parallel
 * runs are off, so tests never swap Engine.Output under each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of the tests: a fresh engine per test, the run's saves in a temporary folder, the log kept.</summary>
public abstract class GameTest
{
	protected readonly List<string> Log = new List<string>();

	/// <summary>
	/// Runs once when the assembly loads, before any test, so every test's saves share one
	/// temporary folder.
	/// </summary>
	[ModuleInitializer]
	internal static void UseTemporarySaves() =>
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("game-tests").FullName);

	protected GameTest() => Engine.Output = Log.Add;

	protected void Start(string scene = "Main", int seed = 1)
	{
		Program.Start(scene);
		UnityEngine.Random.InitState(seed);
	}

	protected void Do(params string[] commands)
	{
		foreach (var c in commands) Program.Execute(c);
	}

	/// <summary>
	/// Counts lines, not occurrences: a line holding the text twice adds one.
	/// </summary>
	protected int Count(string text) => Log.Count(l => l.Contains(text));

	protected static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();
}
