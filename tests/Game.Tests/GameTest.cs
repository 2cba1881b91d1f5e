using UnityEngine;
using Xunit;

// The engine stand-in's scene, time and PlayerPrefs are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test starts from a reset host: an empty scene, time zero and empty PlayerPrefs.</summary>
public abstract class GameTest {
	protected GameTest() {
		Host.Reset();
	}
}
