// Stand-in for the save-data protection plug-in's LocalEncryptedData: records that it was initialised.
using UnityEngine;

public static class LocalEncryptedData {
	public static bool initialized = false;

	static LocalEncryptedData() {
		Host.OnReset += Clear;
	}

	static void Clear() {
		initialized = false;
	}

	public static void Initialize() {
		initialized = true;
	}
}
