/// <summary>
/// Camera view choices, where none has the default value 0 and doors is 4.
/// </summary>
public enum ViewCamera
{
	none,
	forward,
	back,
	wheels,
	doors
}
