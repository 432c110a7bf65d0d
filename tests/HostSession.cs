using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in engine is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the host's scene as the start command does, in a working directory of its own, with typed lines
/// given as standard input.
/// </summary>
public abstract class HostSession : IDisposable
{
	readonly string directory = Directory.CreateTempSubdirectory("host").FullName;
	readonly string previous = Directory.GetCurrentDirectory();
	protected readonly StringWriter output = new StringWriter();

	protected HostSession()
	{
		Directory.SetCurrentDirectory(directory);
		Console.SetOut(output);
	}

	protected void Start(bool leap = false) => Host.Start(leap);

	protected void Send(params string[] lines)
	{
		Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
		Host.Run();
	}

	protected static T Get<T>(string name) => StandIn.Find(name).GetComponent<T>();

	protected static Transform At(string name) => StandIn.Find(name).transform;

	protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");
	}

	public void Dispose()
	{
		Directory.SetCurrentDirectory(previous);
		Directory.Delete(directory, true);
	}
}
