using System;

//=================================================================================================
/// <summary>
/// Thrown if there was a problem with a game configuration feature.
/// </summary>
public class GameConfigException : InvalidOperationException
{
    /// <summary>
    /// Derives from InvalidOperationException, so handlers for that type also catch configuration
    /// errors.
    /// </summary>
    public GameConfigException()
        : base()
    {
    }
    
    public GameConfigException(string message)
        : base(message)
    {
    }
    
    public GameConfigException(string message, Exception inner)
        : base(message, inner)
    {
    }
}
