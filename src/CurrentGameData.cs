/// <summary>
/// The game data that one scene hands the next.
/// </summary>
public class CurrentGameData {
	public static int currentlySelectedLevel = 0;
	public static string currentScoreObtained = "0";
	public static string maximumScore = "0";
	public static int currentlySelectedCharacter = 1;
	public static string currentlySelectedCharacterName = string.Empty;
	public static string currentAutor = string.Empty;
}
