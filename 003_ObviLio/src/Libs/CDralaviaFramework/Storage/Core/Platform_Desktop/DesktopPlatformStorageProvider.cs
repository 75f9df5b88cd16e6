/*
 * Stores each save as one file in a fixed directory, named from the save name plus a two-digit
 * user index. Load, save and delete each read, write or delete the whole file in one call and
 * report the outcome to the optional callback before returning. Exceptions from that file call are
 * logged and reported as Failed or Corrupted. Every return path of the three operations returns
 * true.
 */
using System;
using System.IO;

public class DesktopPlatformStorageProvider : IStorageProvider
{
    private string DirectoryPath { get; set; }

    public DesktopPlatformStorageProvider(string InDirectoryPath)
    {
        DirectoryPath = InDirectoryPath;
    }

    /// <summary>
    /// Example: directory "saves", name "slot" and index 3 combine to saves/slot03.dat; indices of
    /// 100 or more keep all their digits.
    /// </summary>
    public string CreatePathString(string SaveName, int UserIndex)
    {
        return Path.Combine(DirectoryPath, SaveName + UserIndex.ToString("00")) + ".dat";
    }

    /// <summary>
    /// A missing file is reported as DoesNotExist rather than as a failure.
    /// </summary>
    public bool DeleteData(string SaveName, int UserIndex, Action<string, int, DeleteDataResult> OnCompletedDelegate)
    {
        string path = CreatePathString(SaveName, UserIndex);
        if (File.Exists(path))
        {
            try
            {
                File.Delete(path);

                if (OnCompletedDelegate != null)
                {
                    OnCompletedDelegate(SaveName, UserIndex, DeleteDataResult.Successful);
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);

                if (OnCompletedDelegate != null)
                {
                    OnCompletedDelegate(SaveName, UserIndex, DeleteDataResult.Failed);
                }
            }
        }
        else
        {
            if (OnCompletedDelegate != null)
            {
                OnCompletedDelegate(SaveName, UserIndex, DeleteDataResult.DoesNotExist);
            }

            return true;
        }

        return true;
    }

    /// <summary>
    /// An existing empty file reports Empty with the zero-length array; a read exception reports
    /// Corrupted with null.
    /// </summary>
    public bool LoadData(string SaveName, int UserIndex, Action<string, int, LoadDataResult, byte[]> OnCompletedDelegate)
    {
        string path = CreatePathString(SaveName, UserIndex);
        if (File.Exists(path))
        {
            try
            {
                byte[] data = File.ReadAllBytes(path);
                if (data == null || data.Length == 0)
                {
                    if (OnCompletedDelegate != null)
                    {
                        OnCompletedDelegate(SaveName, UserIndex, LoadDataResult.Empty, data);
                    }
                }
                else
                {
                    if (OnCompletedDelegate != null)
                    {
                        OnCompletedDelegate(SaveName, UserIndex, LoadDataResult.Successful, data);
                    }
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                if (OnCompletedDelegate != null)
                {
                    OnCompletedDelegate(SaveName, UserIndex, LoadDataResult.Corrupted, null);
                }
            }
        }
        else
        {
            if (OnCompletedDelegate != null)
            {
                OnCompletedDelegate(SaveName, UserIndex, LoadDataResult.DoesNotExist, null);
            }

            return true;
        }

        return true;
    }

    /// <summary>
    /// Directory creation sits outside the try, so its exceptions reach the caller instead of the
    /// callback; WriteAllBytes replaces any existing file.
    /// </summary>
    public bool SaveData(string SaveName, int UserIndex, byte[] Data, Action<string, int, SaveDataResult> OnCompletedDelegate)
    {
        string path = CreatePathString(SaveName, UserIndex);

        Directory.CreateDirectory(Path.GetDirectoryName(path));

        try
        {
            File.WriteAllBytes(path, Data);
            if (OnCompletedDelegate != null)
            {
                OnCompletedDelegate(SaveName, UserIndex, SaveDataResult.Successful);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            if (OnCompletedDelegate != null)
            {
                OnCompletedDelegate(SaveName, UserIndex, SaveDataResult.Failed);
            }
        }

        return true;
    }
}
