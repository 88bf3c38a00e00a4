/*
 * Per-level tuning table, held as a static dictionary keyed from 0. MainGame.Start looks up its
 * LevelNum minus one, so LevelNum 1 reads entry 0. Time is the starting countdown in seconds.
 * DamagePercentage and TimePercentage are the fractions of health and of the starting time that
 * must still remain at the goal to earn the health and time stars. MainGame also uses them to
 * scale the reward. MoneyMultiplicator scales the two bonuses, each worth up to that factor times
 * 250.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelData {

	public const float GlobalMoneyMultiplicator = 5;

	/// <summary>
	/// Worked example with key 1 (LevelNum 2): the run starts at 60.1 s. Finishing with 85 health
	/// and 36 s left gives a health bonus of (0.85 − 0.7) / 0.3 = 0.5 and a time bonus of (36 /
	/// 60.1 − 0.4) / 0.6 ≈ 0.33. The reward is then 0.5·7.5·250 + 0.33·7.5·250 + 250 ≈ 1809 plus
	/// collected pickups, with three stars because 0.85 ≥ 0.7 and 0.599 ≥ 0.4. Key 0 sets no
	/// NeededStars, so it keeps the default 0. A LevelNum with no entry makes the lookup throw
	/// KeyNotFoundException.
	/// </summary>
	public static Dictionary<int, Level> Levels = new Dictionary<int, Level>() {
		{ 0, new Level() {
				TimePercentage = 0.5f,
				DamagePercentage = 0.8f,
				Time = 60,
				MoneyMultiplicator = 5
			}
		},
		{ 1, new Level() {
				NeededStars = 1,
				TimePercentage = 0.4f,
				DamagePercentage = 0.7f,
				Time = 60,
				MoneyMultiplicator = 7.5f
			}
		},
		{ 2, new Level() {
				NeededStars = 2,
				TimePercentage = 0.5f,
				DamagePercentage = 0.8f,
				Time = 75,
				MoneyMultiplicator = 10
			}
		},
		{ 3, new Level() {
				NeededStars = 4,
				TimePercentage = 0.5f,
				DamagePercentage = 0.7f,
				Time = 80,
				MoneyMultiplicator = 12.5f
			}
		},
		{ 4, new Level() {
				NeededStars = 6,
				TimePercentage = 0.5f,
				DamagePercentage = 0.7f,
				Time = 80,
				MoneyMultiplicator = 15
			}
		},
		{ 5, new Level() {
				NeededStars = 8,
				TimePercentage = 0.4f,
				DamagePercentage = 0.7f,
				Time = 90,
				MoneyMultiplicator = 17.5f
			}
		},
		{ 6, new Level() {
				NeededStars = 10,
				TimePercentage = 0.4f,
				DamagePercentage = 0.7f,
				Time = 100,
				MoneyMultiplicator = 20
			}
		},
		{ 7, new Level() {
				NeededStars = 12,
				TimePercentage = 0.4f,
				DamagePercentage = 0.6f,
				Time = 120,
				MoneyMultiplicator = 22.5f
			}
		},
		{ 8, new Level() {
				NeededStars = 14,
				TimePercentage = 0.35f,
				DamagePercentage = 0.6f,
				Time = 160,
				MoneyMultiplicator = 25
			}
		},
		{ 9, new Level() {
				NeededStars = 16,
				TimePercentage = 0.4f,
				DamagePercentage = 0.7f,
				Time = 135,
				MoneyMultiplicator = 27.5f
			}
		},
		{ 10, new Level() {
				NeededStars = 18,
				TimePercentage = 0.4f,
				DamagePercentage = 0.5f,
				Time = 150,
				MoneyMultiplicator = 30
			}
		},
		{ 11, new Level() {
				NeededStars = 20,
				TimePercentage = 0.4f,
				DamagePercentage = 0.5f,
				Time = 150,
				MoneyMultiplicator = 32.5f
			}
		},
		{ 12, new Level() {
				NeededStars = 22,
				TimePercentage = 0.4f,
				DamagePercentage = 0.8f,
				Time = 180,
				MoneyMultiplicator = 35
			}
		},
		{ 13, new Level() {
				NeededStars = 24,
				TimePercentage = 0.4f,
				DamagePercentage = 0.8f,
				Time = 190,
				MoneyMultiplicator = 37.5f
			}
		},
		{ 14, new Level() {
				NeededStars = 26,
				TimePercentage = 0.4f,
				DamagePercentage = 0.8f,
				Time = 190,
				MoneyMultiplicator = 40
			}
		},
		{ 15, new Level() {
				NeededStars = 28,
				TimePercentage = 0.4f,
				DamagePercentage = 0.8f,
				Time = 180,
				MoneyMultiplicator = 42.5f
			}
		},
		{ 16, new Level() {
				NeededStars = 30,
				TimePercentage = 0.4f,
				DamagePercentage = 0.8f,
				Time = 200,
				MoneyMultiplicator = 45
			}
		},
		{ 17, new Level() {
				NeededStars = 33,
				TimePercentage = 0.4f,
				DamagePercentage = 0.6f,
				Time = 390,
				MoneyMultiplicator = 47.5f
			}
		},
		{ 18, new Level() {
				NeededStars = 36,
				TimePercentage = 0.5f,
				DamagePercentage = 0.75f,
				Time = 220,
				MoneyMultiplicator = 50
			}
		},
		{ 19, new Level() {
				NeededStars = 39,
				TimePercentage = 0.5f,
				DamagePercentage = 0.75f,
				Time = 280,
				MoneyMultiplicator = 52.5f
			}
		},
		{ 20, new Level() {
				NeededStars = 42,
				TimePercentage = 0.5f,
				DamagePercentage = 0.75f,
				Time = 240,
				MoneyMultiplicator = 55
			}
		},
		{ 21, new Level() {
				NeededStars = 45,
				TimePercentage = 0.5f,
				DamagePercentage = 0.85f,
				Time = 180,
				MoneyMultiplicator = 57.5f
			}
		},
		{ 22, new Level() {
				NeededStars = 48,
				TimePercentage = 0.5f,
				DamagePercentage = 0.75f,
				Time = 320,
				MoneyMultiplicator = 60
			}
		},
		{ 23, new Level() {
				NeededStars = 51,
				TimePercentage = 0.5f,
				DamagePercentage = 0.8f,
				Time = 240,
				MoneyMultiplicator = 62.5f
			}
		},
		{ 24, new Level() {
				NeededStars = 54,
				TimePercentage = 0.5f,
				DamagePercentage = 0.8f,
				Time = 100,
				MoneyMultiplicator = 65
			}
		},
		{ 25, new Level() {
				NeededStars = 57,
				TimePercentage = 0.5f,
				DamagePercentage = 0.8f,
				Time = 120,
				MoneyMultiplicator = 67.5f
			}
		},
		{ 26, new Level() {
				NeededStars = 60,
				TimePercentage = 0.5f,
				DamagePercentage = 0.8f,
				Time = 140,
				MoneyMultiplicator = 70
			}
		},
		{ 27, new Level() {
				NeededStars = 65,
				TimePercentage = 0.5f,
				DamagePercentage = 0.8f,
				Time = 140,
				MoneyMultiplicator = 72.5f
			}
		},
		{ 28, new Level() {
				NeededStars = 70,
				TimePercentage = 0.5f,
				DamagePercentage = 0.8f,
				Time = 200,
				MoneyMultiplicator = 75
			}
		},
		{ 29, new Level() {
				NeededStars = 75,
				TimePercentage = 0.5f,
				DamagePercentage = 0.8f,
				Time = 260,
				MoneyMultiplicator = 77.5f
			}
		},
	};

}
