/// <summary>
/// Wheel selection values, numbered from 1: Front is 1 and BackBack is 5.
/// </summary>
public enum JWheelType
{
	Front = 1,
	Back,
	All,
	FrontBack,
	BackBack
}
