/// <summary>
/// Publisher the build is made for, set on CodexDisplay in the inspector and copied to Global.
/// </summary>
public enum PublisherType {
	Default
}
