/// <summary>
/// Five members numbered 0 to 4 in order; Loading is the default value.
/// </summary>
public enum UIPages
{
	Loading,
	SplashScreen,
	Hub,
	InGame,
	Portal
}
