/// <summary>
/// A shared static scene name, empty until set; Program prints it.
/// </summary>
public class ScenesController {
	public static string currentScene = string.Empty;
}
