/*
 * Holds the level table as four parallel static lists, one entry per level at the same index,
 * filled by ReadLevels from text such as "1,500,2,False:2,0,0,True". The accessors return the live
 * lists themselves, and UpdateLevel overwrites one index with a ParametersLevel's fields, so that
 * index must already exist.
 */
using System.Collections.Generic;

/// <summary>
/// Every level's data; stateLevel true means the level is still locked.
/// </summary>
public class ConfigurationLevels {
	private static List<string> levels = new List<string>();
	private static List<string> scores = new List<string>();
	private static List<int> stars = new List<int>();
	private static List<bool> states = new List<bool>();

	public static List<string> level() { return levels; }
	public static List<string> currentScore() { return scores; }
	public static List<int> starsObtanied() { return stars; }
	public static List<bool> stateLevel() { return states; }

	public static void UpdateLevel(int index, ParametersLevel parameters) {
		levels[index] = parameters.level;
		scores[index] = parameters.currentScore;
		stars[index] = parameters.starsObtained;
		states[index] = parameters.stateLevel;
	}

	//Lee los niveles guardados: level,score,stars,state por nivel, separados por ':'
	public static void ReadLevels(string data) {
		levels.Clear();
		scores.Clear();
		stars.Clear();
		states.Clear();
		// Each entry needs four comma fields, the third an int and the fourth True or False; a
		// short or bad entry throws after the lists were cleared, leaving them partly filled.
		foreach(string entry in data.Split(':')) {
			string[] values = entry.Split(',');
			levels.Add(values[0]);
			scores.Add(values[1]);
			stars.Add(int.Parse(values[2]));
			states.Add(bool.Parse(values[3]));
		}
	}
}
