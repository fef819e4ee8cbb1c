/// <summary>
/// One level's fields, copied into ConfigurationLevels at an index by UpdateLevel.
/// </summary>
public class ParametersLevel {
	public string level = string.Empty;
	public string currentScore = "0";
	public int starsObtained = 0;
	public bool stateLevel = true;
}
