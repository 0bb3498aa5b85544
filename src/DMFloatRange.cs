/// <summary>
/// A span of numbers from min to max: GetValue(weight) gives the number that far along it (0 gives
/// min, 1 gives max), GetWeight(value) how far along it a number lies.
/// </summary>
public struct DMFloatRange
{
	public float min;
	public float max;

	public DMFloatRange(float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	public float GetValue(float weight)
	{
		return min + (max - min) * weight;
	}

	public float GetWeight(float value)
	{
		return (value - min) / (max - min);
	}
}
