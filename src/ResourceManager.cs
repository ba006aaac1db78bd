/*
 * Holds inspector lists of materials, level objects and XML text assets and looks each one up by
 * name, returning the first non-null match or null. In Awake, every non-null XML asset is parsed
 * into a document stored at the same index. A document lookup therefore matches names through
 * xmlFiles, and a null asset leaves no document.
 */
using UnityEngine;
using System.Xml;

public class ResourceManager : MonoBehaviour {

	public Material[] materials;
	public GameObject[] levelObjects;
	public TextAsset[] xmlFiles;

	private XmlDocument[] xmlFileDocuments;

	void Awake () {
		PrepareXMLDocuments();
	}

	// Use this for initialization
	void Start () {

	}

	public Material GetMaterialByName(string name) {
		Debug.LogError(name);	
		for (int i = 0; i < materials.Length; ++i) {
		{
			if ((materials[i] != null) && (materials[i].name == name))
				return materials[i];
		}
	}

		return null;
	}

	public GameObject GetLevelObjectsByName(string name) {
		for (int i = 0; i < levelObjects.Length; ++i)
		{
			if ((levelObjects[i] != null) && (levelObjects[i].name == name))
				return levelObjects[i];
		}
		
		return null;
	}

	public TextAsset GetXMLFileTextByName(string name) {
		for (int i = 0; i < xmlFiles.Length; ++i)
		{
			if ((xmlFiles[i] != null) && (xmlFiles[i].name == name))
				return xmlFiles[i];
		}		

		return null;
	}

	public XmlDocument GetXMLFileDocumentByName(string name) {
		for (int i = 0; i < xmlFileDocuments.Length; ++i)
		{
			// Relies on xmlFileDocuments having been filled in Awake with the same length and
			// order as xmlFiles.
			if ((xmlFileDocuments[i] != null) && (xmlFiles[i].name == name))
				return xmlFileDocuments[i];
		}		
		
		return null;
	}

	private void PrepareXMLDocuments() {
		this.xmlFileDocuments = new XmlDocument[this.xmlFiles.Length];

		for (int i = 0; i < this.xmlFiles.Length; ++i) {
			if (this.xmlFiles[i] == null)
				continue;

			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, external references in the XML are not fetched.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(this.xmlFiles[i].text);
			
			this.xmlFileDocuments[i] = xmlDoc;
		}
	}
}
