/// <summary>
/// Signals that a language's data could not be loaded; CDralaviaLocaBinaryIO throws it with the
/// file error as inner exception.
/// </summary>
public class EDralaviaLanguageNotFound : System.Exception
{
    public EDralaviaLanguageNotFound()
    {
    }

    public EDralaviaLanguageNotFound(string message)
        : base(message)
    {
    }

    public EDralaviaLanguageNotFound(string message, System.Exception inner)
        : base(message, inner)
    {
    }
}
