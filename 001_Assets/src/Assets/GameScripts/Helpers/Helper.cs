using System.IO;

public static class Helper
{
    /// the file's text, null when there is no such file
    public static string ReadFile(string _path)
    {
        return File.Exists(_path) ? File.ReadAllText(_path) : null;
    }

    public static void SaveToFile(string _text, string _path)
    {
        File.WriteAllText(_path, _text);
    }
}
