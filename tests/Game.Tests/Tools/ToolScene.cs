using UnityEngine;
using Xunit;

namespace Game.Tests.Tools
{
	// small helpers for the tool tests: scene objects built inactive (their fields set before Awake, as a loaded scene has them)
	internal static class ToolScene
	{
		public static T Inactive<T>(string _name) where T : Component
		{
			GameObject go = new GameObject(_name);
			go.SetActive(false);
			// On an inactive object Awake waits until SetActive(true), so fields set in between
			// are seen by it.
			return go.AddComponent<T>();
		}

		public static void Near(Vector3 _expected, Vector3 _actual, float _tolerance = 1e-3f)
		{
			// Compares by distance, with a default tolerance of 1e-3.
			Assert.True((_expected - _actual).magnitude <= _tolerance, "expected " + _expected + " but was " + _actual);
		}
	}
}
