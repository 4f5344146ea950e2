/*
 * Converts a facility level into training success percentages: a level table gives a base chance,
 * which is combined with a boost and clamped to 0–100.
 */
using System;

public class TrainingParam
{
	public TrainingParam ()
	{
	}
	public static int GetTrainingResultChance(int facLevel) {
		int[] lvParamList = {
			0, 	//lv1
			6,	//lv2
			12,	//lv3
			16,	//lv4
			20,	//lv5
			24,	//lv6
			28,	//lv7
			32,	//lv8
			36,	//lv9
			40,	//lv10
			100	//MAX
		};
		// facLevel is an index from 0 to 10, and any other value throws IndexOutOfRangeException;
		// index 10 gives 100.
		return lvParamList[facLevel];
	}
	public static float GetTrainingPerfectChance(int facLevel, int trainBoost) {
		int baseSuccessChance = GetTrainingResultChance(facLevel);
		// The numerator is integer math before the float division: index 2 (12) with boost 20
		// gives 3200 / 220 = 14.55, plus 2 is 16.55.
		float ret = (baseSuccessChance + trainBoost) * 100 / (200f + trainBoost);
		return Math.Min (Math.Max (ret + 2, 0), 100);
	}
	public static float GetFacilityPerfectChance(int facLevel, int trainBoost) {
		int baseSuccessChance = GetTrainingResultChance(facLevel);
		// Here the boost only enlarges the divisor: index 2 with boost 20 gives 1200 / 220 = 5.45,
		// plus 2 is 7.45.
		float ret = baseSuccessChance * 100 / (200f + trainBoost);
		return Math.Min (Math.Max (ret + 2, 0), 100);
	}
}
