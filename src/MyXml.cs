/*
 * Wraps an XmlDocument and records each instance in a static table by name, so the static
 * LoadFromPath and LoadFromString reuse a named instance rather than build a new one. Callers load
 * content, then read it with GetElement or build it with AddElement and Save. Release drops the
 * name and empties the document, which leaves the instance without one.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System.IO;

public class MyXml {
    #region Static
    /// <summary>
    /// Shared by all instances. A repeated name logs a warning, and the newer instance replaces the
    /// older entry.
    /// </summary>
    private static Hashtable mHash = new Hashtable();
    #endregion

    private XmlDocument mXml;
    private string mName = string.Empty;

    public MyXml(string name) {
        this.mXml = new XmlDocument();
        this.mXml.XmlResolver = null;
        this.mName = name;
        if (mHash.Contains(mName)) {
            Debug.LogWarning(string.Format("*MyXml warning - name [ {0} ] is already use", name));
        }
        mHash[mName] = this;
    }

    public bool LoadFromPath(string path) {
        if (!string.IsNullOrEmpty(path)) {
            try {
                // Opening the file first keeps the content when it is missing.
                using (FileStream stream = File.OpenRead(path)) {
                    mXml.Load(stream);
                }
                return true;
            } catch (FileNotFoundException e) {
                Debug.Log("*MyXml LoadFromPath exception : " + e.Message);
                return false;
            }
        }
        return false;
    }

    public bool LoadFromString(string content) {
        if (!string.IsNullOrEmpty(content)) {
            try {
                // Old content is cleared first, so it is not kept when the new string fails to
                // parse.
                mXml.RemoveAll();
                mXml.LoadXml(content);
                return true;
            } catch (XmlException e) {
                Debug.Log("*MyXml LoadFromString exception : " + e.Message);
                return false;
            }
        }
        return false;
    }

    public XmlElement AddElement(XmlNode node, string name, string innerText, params string[] attribute) {
        // A null parent appends the new element directly to the document.
        if (node == null) node = mXml;
        XmlElement element = mXml.CreateElement(name);
        node.AppendChild(element);
        if (!string.IsNullOrEmpty(innerText)) {
            element.InnerText = innerText;
        }
        // The element is already attached at this point, so an odd-length list still leaves it in
        // the tree, only without attributes. Pairs are name then value: ("id","3","type","a") sets
        // id=3 and type=a.
        if (attribute == null || attribute.Length % 2 != 0) {
            Debug.Log("attribute count must be 2n");
            return element;
        }
        for (int i = 0; i < attribute.Length; i += 2) {
            element.SetAttribute(attribute[i], attribute[i + 1]);
        }
        return element;
    }

    public XmlElement GetElement(string name, params string[] attribute) {
        XmlNodeList nodes = mXml.SelectNodes(name);
        // Without usable name/value pairs, the first XPath match is returned. Otherwise, as in
        // GetElement("items/item", "id", "3"), each match is checked pair by pair, and the first
        // element whose every attribute is present and equal is returned.
        if (attribute == null || attribute.Length == 0 || attribute.Length % 2 != 0) {
            if (nodes != null && nodes.Count > 0) {
                return (XmlElement)nodes[0];
            }
            return null;
        }
        foreach (XmlNode node in nodes) {
            XmlElement element = (XmlElement)node;
            bool isGet = false;
            for (int i = 0; i < attribute.Length; i += 2) {
                isGet = false;
                XmlAttribute attributeNode = element.GetAttributeNode(attribute[i]);
                if (attributeNode == null) break;
                isGet = attributeNode.Value.Equals(attribute[i + 1]);
                if (!isGet) break;
            }
            if (isGet) {
                return element;
            }
        }
        return null;
    }

    public void Save(string path) {
        mXml.Save(path);
    }

    public void Release() {
        mHash.Remove(mName);
        mXml.RemoveAll();
        mXml = null;
        mName = string.Empty;
    }

    public static MyXml LoadFromPath(string name, string path) {
        MyXml xml = (MyXml)mHash[name];
        // The constructor registers a new instance, so the next call with this name finds it.
        if (xml == null) xml = new MyXml(name);
        xml.LoadFromPath(path);
        return xml;
    }

    public static MyXml LoadFromString(string name, string content) {
        MyXml xml = (MyXml)mHash[name];
        if (xml == null) xml = new MyXml(name);
        xml.LoadFromString(content);
        return xml;
    }

}
