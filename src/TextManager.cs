/*
 * Stores localized strings loaded from XML and looks them up by key for the current language.
 * AddXml parses a texts/text document into a TextFile whose keys carry the given language code as
 * a prefix, and registers it under its file name. GetText builds the same prefixed key from
 * language and searches every loaded file. A TextFile returns the key itself when it has no entry,
 * which GetText uses to tell a miss from a hit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

public static class TextManager
{
    public class TextFile
    {
        #region PRIVATE_VARIABLE

        private Dictionary<string, string> m_content;

        #endregion

        #region CONSTRUCTOR
        public TextFile()
        {
            m_content = new Dictionary<string, string>();
        }
		#endregion

		#region PUBLIC_METHODS

		/// <summary>
		/// The first value for a key wins; later duplicates are dropped silently.
		/// </summary>
		public void Add(string key, string val)
        {
            if (!m_content.ContainsKey(key))
            {
                m_content.Add(key, val);
            }
        }

        /// <summary>
        /// Returning the key on a miss lets GetText compare the result with the key it passed in.
        /// </summary>
        public string GetKeyValue(string key)
        {
            if (m_content.ContainsKey(key))
            {
                return m_content[key];
            }
            return key;
        }

        #endregion 
    }

    #region PUBLIC_VARIABLE

    public static string language
    {
        set
        {
            _language = value;
        }
        get
        {
            return _language;
        }
    }

    /// <summary>
    /// Only "fr" maps to a fixed culture, fr-FR. Any other language uses the machine's current
    /// culture.
    /// </summary>
    public static CultureInfo culture
    {
        get
        {
            switch (language)
            {
                case "fr":
                    return CultureInfo.GetCultureInfo("fr-FR");
                default:
                    return CultureInfo.CurrentCulture;
            }
        }
    }

    #endregion 

    #region PRIVATE_VARIABLES

    private static Dictionary<string, TextFile> m_textFiles = new Dictionary<string, TextFile>();
    private static string _language = "fr";

    #endregion

    #region PUBLIC_METHODS

    /// <summary>
    /// Malformed XML makes LoadXml throw before anything is stored, and a document without a texts
    /// root is ignored without logging.
    /// </summary>
    public static void AddXml(string fileName, string content, string lang)
    {
        // Si le contenu est null, on ajoute pas !...
        if (content == null || content == string.Empty)
        {
            Debug.LogError("TextManager => AddXml : Contenu du xml " + fileName + " inexistant !");
            return;
        }
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver keeps the parser from fetching external DTDs or entities.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(content.Trim());
        if (xmlDoc.SelectSingleNode("texts") == null)
        {
            return;
        }
        TextFile textFile = new TextFile();
        foreach (XmlNode node in xmlDoc.SelectNodes("texts/text"))
        {
            // Example: lang "en" with key "title" is stored as "en_title". A literal backslash-n
            // in str becomes a real line break.
            string key = lang + "_" + node.Attributes["key"].Value;
            string str = node.Attributes["str"].Value;
            str = str.Replace("\\n", "\n");
            textFile.Add(key, str);
        }

        // A file name is registered only once, so loading it again discards the new content.
        if (!m_textFiles.ContainsKey(fileName))
        {
            m_textFiles.Add(fileName, textFile);
        }
    }

    /// <summary>
    /// Files are tried in dictionary order and the first hit returns. A stored value equal to its
    /// own prefixed key counts as a miss. Example: language "fr", key "ok" not found and no default
    /// returns "fr_ok".
    /// </summary>
    public static string GetText(string key, string defaultValue = "")
    {
        string prefixedKey = language + "_" + key;
        foreach (KeyValuePair<string, TextFile> textFile in m_textFiles)
        {
            string result = textFile.Value.GetKeyValue(prefixedKey);
            if (result != prefixedKey)
            {
                return result;
            }
        }
        if (defaultValue != string.Empty)
        {
            return defaultValue;
        }
        return prefixedKey;
    }

	#endregion
}
