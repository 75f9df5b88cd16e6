using System;
using UnityEngine;

/// <summary>
/// Only one attribute per class, and subclasses do not inherit it, so each editor class names
/// exactly one type it edits.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public class dralaviaCustomManagerEditorAttributes : Attribute
{
	public dralaviaCustomManagerEditorAttributes(Type isEditorFor)
	{
		m_IsEditorFor = isEditorFor;
	}

	Type m_IsEditorFor;
	public Type IsEditorFor
	{
		get { return m_IsEditorFor; }
		set { m_IsEditorFor = value; }
	}
}

/// <summary>
/// Access API Application Version and Patch Date
/// </summary>
public class CDralaviaAppInfo
{
	public static bool GeneratedByBuildScript = true;

	// Build Date and Patch Version is generated in _Background/Builds/BuildScriptsInEditor/CBuildScriptSetDateAndBuildVersion.cs and overwritten/updated with every build
	public static DateTime BuildDate = new DateTime(637334515440000000L, DateTimeKind.Utc);// date in binary64 form (Every manual change must be recalcutaled)

	// BuildMachineInfo is generated from EasyBuildModule in _Background/Builds/BuildScripts/CBuildScriptSetDateAndBuildVersion.cs and overwritten/updated with every build
	public static string BuildMachineNode = "BuildHost01";
	public static string BuildMachineSystem = "Windows";
	public static string BuildMachineRelease = "10";
	public static string BuildMachineVersion = "10.0.19041";

	// Build Number is generated in CCustomPreProccesing in _Background/EditorScripts and overwritten/updated with every build
	public static string BuildNumber = "---";

	// Use temporary Value for check if .apk will be used instead of .obb
	// Set by BuildScript - can be set manually
	public static bool UseApkExtension = false;

	/// <summary>
	/// True only for the Windows and macOS editors. Everything else, player builds included, counts
	/// as not in the editor, and logging relies on that.
	/// </summary>
	public static bool IsInEditor()
	{
		return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
	}
}
