/// <summary>
/// Delegate types for callbacks that take no, one or two arguments and return nothing.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T i_arg);
public delegate void Callback<T, U>(T i_arg1, U i_arg2);
