/// <summary>
/// Easing curves, each running from 0 at 0 to 1 at 1.
/// </summary>
public static class Easing
{
    public static float EaseIn(float t)
    {
        return t * t;
    }

    public static float EaseOut(float t)
    {
        return t * (2f - t);
    }

    public static float EaseInOut(float t)
    {
        return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
    }

    public static float CubicInOut(float t)
    {
        return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
    }

    /// <summary>
    /// Half linear, half a curve that is fast at both ends and slow in the middle.
    /// </summary>
    public static float SubtleOutIn(float t)
    {
        float outIn = t < 0.5f ? EaseOut(2f * t) * 0.5f : 0.5f + EaseIn(2f * t - 1f) * 0.5f;
        return (t + outIn) * 0.5f;
    }
}
