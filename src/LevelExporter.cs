using UnityEngine;
using System;
using System.Xml;
using System.Reflection;
using System.Globalization;

/// <summary>
/// Loads LevelHandler's RawLevel and GlobalLevel from xml. The elements carry the names of the fields, e.g.
/// &lt;RawLevel&gt;&lt;common&gt;&lt;meshSegments&gt;60&lt;/meshSegments&gt;&lt;hillStretch&gt;&lt;x&gt;5&lt;/x&gt;&lt;y&gt;5&lt;/y&gt;&lt;/hillStretch&gt;&lt;/common&gt;&lt;/RawLevel&gt;;
/// a field without an element keeps the default of its class. The level-objects prefab is given by its name;
/// the terrain's materials are the ones of the scene tag (MyManager).
/// </summary>
public class LevelExporter : MonoBehaviour {

	#region public fields
	public LevelHandler levelHandler;
	public ResourceManager resourceManager;
	#endregion

	#region public methods
	//-------------------------------------------------------------------------
	/// <summary>
	/// Loads the raw level (common values and main part) of LevelHandler from xml.
	/// </summary>
	/// <param name='xmlDocument'>
	/// The raw level's xml.
	/// </param>
	public void LoadRawLevel(XmlDocument xmlDocument){
		LoadLevel(xmlDocument, levelHandler.rawLevel);

		// The scene tag picks the ground of the terrain and of the background
		levelHandler.Common.material = resourceManager.GetMaterialByName(MyManager.getFrontMaterial());
		levelHandler.Common.background.material = resourceManager.GetMaterialByName(MyManager.getBackMaterial());
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// Loads the global level (begin-, first-, last-, ramp part, background, other) of LevelHandler from xml.
	/// </summary>
	/// <param name='xmlDocument'>
	/// The global level's xml.
	/// </param>
	public void LoadGlobalLevel(XmlDocument xmlDocument){
		LoadLevel(xmlDocument, levelHandler.globalLevel);
	}
	#endregion

	#region private methods
	//-------------------------------------------------------------------------
	/// <summary>
	/// Sets the level's fields back to their defaults, then reads the xml's values into them.
	/// </summary>
	private void LoadLevel(XmlDocument xmlDocument, MonoBehaviour level){
		foreach(FieldInfo field in level.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)){
			field.SetValue(level, Activator.CreateInstance(field.FieldType));
		}

		ReadFields(xmlDocument.DocumentElement, level);
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// Reads each child element of xmlNode into the field of target with its name.
	/// </summary>
	private void ReadFields(XmlNode xmlNode, object target){
		foreach(XmlNode childNode in xmlNode.ChildNodes){
			if(childNode.NodeType == XmlNodeType.Element){
				FieldInfo field = target.GetType().GetField(childNode.Name);
				field.SetValue(target, ReadValue(childNode, field.FieldType, field.GetValue(target)));
			}
		}
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// Returns the value of an element: a plain value from its text, a level-objects prefab by its name, or
	/// (vectors and the levels' classes) the current value with its fields read from the child elements.
	/// </summary>
	private object ReadValue(XmlNode xmlNode, Type type, object currentValue){
		string text = xmlNode.InnerText.Trim();
		if(type == typeof(string))
			return text;
		if(type == typeof(bool))
			return bool.Parse(text);
		if(type == typeof(int))
			return int.Parse(text, CultureInfo.InvariantCulture);
		if(type == typeof(float))
			return float.Parse(text, CultureInfo.InvariantCulture);
		if(type == typeof(GameObject))
			return resourceManager.GetLevelObjectsByName(text);

		ReadFields(xmlNode, currentValue);
		return currentValue;
	}
	#endregion
}
