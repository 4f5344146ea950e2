/// <summary>
/// Three ball colours, blue, red and rainbow, numbered 0 to 2.
/// </summary>
public enum BallColor {
	Blue = 0,
	Red = 1,
	RainBow = 2,
}
