/// <summary>
/// Game difficulty chosen in the main menu and kept in Global.difficulty.
/// </summary>
public enum Difficulty {
	Easy,
	Medium,
	Hard
}
