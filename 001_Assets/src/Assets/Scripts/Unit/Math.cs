// Percent helpers of the game.
public static class Math
{
	// percent of value
	public static float pc(float value, float percent)
	{
		return value * percent / 100f;
	}

	// how many percent value is of max
	public static float getPercent(float max, float value)
	{
		return value / max * 100f;
	}
}
