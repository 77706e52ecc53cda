/// <summary>
/// Orders the logging levels numerically, with Off at -1 and Critical 0 rising to Verbose 5.
/// </summary>
public enum UpsightLoggerLevel
{
	Off = -1,
	Critical,
	Error,
	Warning,
	Info,
	Debug,
	Verbose
}
