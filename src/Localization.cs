/*
 * Lazily builds one shared table of strings from the Resources XML Xmls/lang, reading the child
 * element named after the system language or falling back to English; callers then look strings up
 * by name.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
public class Localization
{
    private static string defaultLanguage = "English" ;
 
 
    private static Localization instance = null;
 
    private static readonly object padlock = new object();
 
    private Hashtable Strings;
 
    private Localization()
    {
        string language = Application.systemLanguage.ToString();
        TextAsset data = (TextAsset)Resources.Load("Xmls/lang",typeof(TextAsset));
        XmlDocument xml = new XmlDocument();
        // Without a resolver, external entities and DTDs are not fetched.
        xml.XmlResolver = null;
        xml.LoadXml(data.text);
        if(xml.DocumentElement[language] == null)
            language = defaultLanguage;
        SetLocalLanguage(xml , language);
 
    }
 
    // Singleton
    public static Localization Instance
    {
        get
        {
            // The lock ensures that concurrent first calls create a single instance.
            lock (padlock)
            {
                if (instance == null)
                {
                    instance = new Localization();
                }
                return instance;
            }
        }
    }
 
    public void SetLocalLanguage(XmlDocument xml , string language)
    {
        Strings = new Hashtable();
        XmlElement element = xml.DocumentElement[language];
        if(element != null)
            foreach (XmlElement x in element)
            {
                // Add throws on a repeated name attribute, so names must be unique per language.
                Strings.Add(x.GetAttribute("name"), x.InnerText);
            }
        else
            Debug.LogError("The specified language does not exist: " + language);
    }
    public string GetLocalString(string name)
    {
        // An unknown name logs an error and yields an empty string, not null.
        if(!Strings.ContainsKey(name))
        {
            Debug.LogError("The specified string does not exist: " + name);
            return string.Empty ;
        }
        return Strings[name] as string;
    }
}
