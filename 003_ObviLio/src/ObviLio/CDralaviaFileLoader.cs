/*
 * Loads Unity resources and Xml documents and builds absolute paths to the Resources folder.
 * Before Resources.Load, TrimResourcesPath cuts a path down to the part after its last "resources"
 * segment and drops the extension, which is the form Resources expects. The LoadXmlFile overloads
 * create an XmlDocument and call its Load with the binary and compressed flags. TrimXMLText
 * removes everything before the first '<'.
 */
using Dralavia.Xml;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;


public class CDralaviaFileLoader : CSingleton<CDralaviaFileLoader>
{
	public enum LoadMode
	{
	   Resources,
	   WWW,
	   AssetDatabase
	}

	public T LoadFile<T>(LoadMode _loadMode, string _filename, Type _type) where T : UnityEngine.Object
	{
        T _res = null;

		// AssetDatabase mode also goes through Resources; WWW mode loads nothing and returns null.
		if(_loadMode == LoadMode.Resources || _loadMode == LoadMode.AssetDatabase) //Loaden über Resources
		{
            TrimResourcesPath(ref _filename);

			// The (T) cast throws InvalidCastException if the loaded object is not a T; a missing
			// file throws FileNotFoundException instead of returning null.
			_res = (T)Resources.Load(_filename, _type);

            if (_res == null)
                throw new FileNotFoundException("CDralaviaFileLoader: Loading file failed: " + _filename + " as type " + _type);
		}
        return _res;
	}

	public ResourceRequest LoadFileAsync(LoadMode _loadMode, string _filename, Type _type)
	{
		ResourceRequest _res = null;

		// Only Resources mode starts a request; other modes and any caught exception return null.
		if (_loadMode == LoadMode.Resources) //Loaden über Resources
		{
			TrimResourcesPath(ref _filename);

            try
            {
                       _res = Resources.LoadAsync(_filename, _type);
            }
			catch (Exception e)
			{
                CDralaviaDebug.LogError(e.ToString(), CDralaviaLogType.IO);
			}
		}

		return _res;
	}

    public XmlDocument LoadXmlFile(string _filePath)
    {
        // The flags default to the static values on XmlDocument.
        return LoadXmlFile(_filePath, XmlDocument.LoadAsBinary, XmlDocument.LoadAsCompressed);
    }

    public XmlDocument LoadXmlFile(string _filePath, bool _binary, bool _compressed)
    {
        return LoadXmlFile(_filePath, _binary, _compressed, null);
    }

    public XmlDocument LoadXmlFile(string _filePath, bool _binary, bool _compressed, Action<XmlDocument> _OnParsed)
    {
        XmlDocument _doc = new XmlDocument(_OnParsed);
        _doc.Load(_filePath, _binary, _compressed);
        return _doc;
    }

	public string GetAbsoluteResourcesPath()
	{
		return GetAbsoluteResourcesPath("");
	}

	public string GetAbsoluteResourcesPath(string _filename)
	{
        if (Application.platform == RuntimePlatform.Android)
		{
			return "jar:file://" + Application.dataPath + "!/Assets/Resources/" + _filename;
		}
		else
		{
            return Application.dataPath + "/Resources/" + _filename;
		}
	}

    /// <summary>
    /// Where there is a /Resources/ path, remove all beginning with Ressources.
    /// </summary>
    /// <param name="_path"></param>
    private void TrimResourcesPath(ref string _path)
    {
        if (_path != null)
        {
            string[] _splittedPath = _path.Split('/');
            int _index = -1;

            for (int i = 0; i < _splittedPath.Length; i++)
            {
                _splittedPath[i].Trim('/');
                
                // Case-insensitive, and a later match overwrites an earlier one, so
                // "A/Resources/x/Resources/y.png" keeps only "y".
                if (_splittedPath[i].ToLower() == "resources")
                    _index = i;
            }

            string _newPath = "";
            for (int j = 0; j < _splittedPath.Length; j++)
            {
                // With no "resources" segment, _index stays -1 and every segment is kept.
                if (j > _index)
                {
                    if (j < _splittedPath.Length - 1)
                    {
                        _newPath += _splittedPath[j] + "/";
                    }
                    else //Check for '.' in last part
                    {
                        // Only the text after the last dot is dropped:
                        // "Assets/Resources/Ui/icon.big.png" becomes "Ui/icon.big", and "icon"
                        // with no dot stays "icon".
                        string[] _splittedPoint = _splittedPath[j].Split('.');

                        if (_splittedPoint != null)
                        {
                            _newPath += _splittedPoint[0];

                            for (int k = 1; k < _splittedPoint.Length - 1; k++)
                            {
                                _newPath += "." + _splittedPoint[k];
                            }
                        }
                    }
                }
            }

            _path = _newPath;
        }
    }

	public static string TrimXMLText(string _xmlString)
	{
		string trimmedString = "";

		if (_xmlString != null)
		{
			int firstTagIndex = 0;
				
			Encoding encoding = new UTF8Encoding();
			byte[] encodedText = encoding.GetBytes(_xmlString);
			
			for(int i = 0; i < encodedText.Length; i++)
			{
				// ASCII Code for '<'
				// This will be the first tag in every valid xml-File
				if(encodedText[i] == 60)
				{
					firstTagIndex = i;
					break;
				}
			}
				
			// Index 0 means either the text starts with '<' or contains none; both return the
			// input unchanged.
			if(firstTagIndex > 0)
			{
				byte[] textTrimmed = new byte[encodedText.Length - firstTagIndex];
					
				for(int j = 0; j < textTrimmed.Length; j++)
				{
					textTrimmed[j] = encodedText[ j + firstTagIndex ];
				}
					
				trimmedString = encoding.GetString(textTrimmed);
			}
			else
			{
				trimmedString = _xmlString;
			}
		}

		return trimmedString;
	}
}
