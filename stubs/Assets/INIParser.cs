// Stand-in for the INIParser asset-store script, written for this project: only what
// SettingsManager calls. The parsing is handed on to the NuGet package ini-parser-netstandard.
using IniParser.Model;
using IniParser.Parser;

public class INIParser
{
    IniData m_data;

    /// <summary>False when the text is null or not readable as INI.</summary>
    public bool OpenFromString(string str)
    {
        m_data = null;
        if (str == null) return false;
        try { m_data = new IniDataParser().Parse(str.TrimStart('\uFEFF')); }
        catch (System.Exception) { return false; }
        return m_data != null;
    }

    public string ReadValue(string section, string key, string defaultValue)
    {
        if (m_data == null || section == null || key == null || !m_data.Sections.ContainsSection(section)) return defaultValue;
        KeyDataCollection keys = m_data.Sections[section];
        return keys.ContainsKey(key) ? keys[key] : defaultValue;
    }
}
