/// <summary>
/// Wraps an int in a class so holders can share one mutable value.
/// </summary>
public class RefInt {
	public int i;
	
	public RefInt(int value) {
		i = value;
	}
}
