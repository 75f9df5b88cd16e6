/*
 * Package metadata read from and written to JSON with JsonUtility, which maps the public fields by
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

public class SinglePackageInfo
{
    #region members
    public uint m_version;
    public uint m_crc;
    public string m_musicCreditEntry;
    public float m_musicVolume;

    public List<string> m_containedLocaLanguages;
    #endregion members


    #region methods
    public static SinglePackageInfo ReadContents(string _json)
    {
        return JsonUtility.FromJson<SinglePackageInfo>(_json);
    }

    public static SinglePackageInfo ReadContentsByFile(string _target)
    {
        var json = Helper.ReadFile(_target);
        // A null or empty result from Helper.ReadFile gives a new default instance, with version
        // and crc zero, instead of null.
        if (string.IsNullOrEmpty(json) == true)
        {
            return new SinglePackageInfo();
        }

        return ReadContents(json);
    }

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }
    #endregion methods
}
