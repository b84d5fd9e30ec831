/// <summary>
/// Two-value enum for a garage camera setting: Default or Car.
/// </summary>
public enum GarageCamView
{
    Default, Car
}
