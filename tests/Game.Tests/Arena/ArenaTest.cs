using System;

// Base of the test classes that use ArenaScene: xunit disposes the class after each test, which ends the arena run.
public abstract class ArenaTest : IDisposable
{
	/// <summary>
	/// xunit calls this after every test, failed ones too, so no run's statics reach the next test.
	/// </summary>
	public void Dispose() { ArenaScene.End(); }
}
