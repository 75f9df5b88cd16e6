/*
*   Basic singleton template
*/

public class CSingleton<T> where T : class, new()
{
    /// <summary>
    /// Protected so derived classes can reach or clear it; GetInstance creates a fresh one whenever
    /// it is null.
    /// </summary>
    protected static T instance=null;


    /// <summary>
    /// returns the instance of the singleton
    /// </summary>
    public static T GetInstance()
    {
        if (instance == null)
        {
            CreateInstance();
        }
        return instance;
    }

    /// <summary>
    /// creates the instance of the singleton
    /// </summary>
    private static void CreateInstance()
    {
        if (instance==null)
        {
            instance = new T();
        }
    }

    /// <summary>
    /// instantiate the method to be sure that the singleton is allocated
    /// </summary>
    public static void CreateSingleton()
    {
        // Forces creation ahead of the first GetInstance call.
        CreateInstance();
    }
}
