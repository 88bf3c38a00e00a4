/*
 * Plain data record of one level's starting time, star thresholds and reward scaling.
 */
using UnityEngine;

public class Level {

	public float TimePercentage;
	public float DamagePercentage;
	public int Time;
	public int NeededStars;
	public float MoneyMultiplicator;
}
