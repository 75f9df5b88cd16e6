using System;

/** \brief	Exception that is thrown during the Logic stack processing. */
public class CLogicCommandException : InvalidOperationException
{
    /// <summary> Truen if the exception to be thrown causes an error 
    ///           that forbids the logic stack controller from recovering 
    ///           the processing of command queue. Thus the controller will 
    ///           be blocked from processing. </summary>
    public bool Fatal = true;

    /// <summary>
    /// Leaves Fatal at true.
    /// </summary>
    public CLogicCommandException() : base() { }
    
    /// <param name="message">  Error message describing what went wrong with the logic command processing. </param>
    /// <param name="_fatal">   True if the thrown exception is fatal, false otherwise. </param>
    public CLogicCommandException(string message, bool _fatal) : base(message) { Fatal = _fatal; }

    /// <param name="message">  Error message describing what went wrong with the logic command processing. </param>
    /// <param name="_fatal">   True if the thrown exception is fatal, false otherwise. </param>
    public CLogicCommandException(string message, Exception inner, bool _fatal) : base(message, inner) { Fatal = _fatal; }

}
