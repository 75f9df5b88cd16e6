namespace Dralavia.VSL
{
    /// <summary>
    /// Key/value store that a VSL node writes its savegame state to (see CVSLNode.SerializeToSavegame).
    /// </summary>
    public interface IVSLSerializable
    {
        void Set(string key, bool value);
        void Set(string key, int value);
        void Set(string key, float value);
        void Set(string key, string value);

        bool GetBool(string key);
        int GetInt(string key);
        float GetFloat(string key);
        string GetString(string key);

        bool HasValue(string key);
    }
}
