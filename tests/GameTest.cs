using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test class: a fresh engine world and an empty persistent data folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string persistentPath;

	protected GameTest()
	{
		Host.Reset();
		persistentPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(persistentPath);
		Application.persistentDataPath = persistentPath;
	}

	public virtual void Dispose()
	{
		Host.Reset();
		Directory.Delete(persistentPath, true);
	}
}
