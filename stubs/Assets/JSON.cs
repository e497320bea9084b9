// Stand-in for the small JSON object class the project used (IFile, ExternFile), written for this
// project: a field dictionary and ToString(key), the value as text.
using System;
using System.Collections.Generic;
using System.Globalization;

public class JSON
{
    public Dictionary<string, object> fields = new Dictionary<string, object>();

    /// <summary>The value as text (numbers in invariant culture, 1700000000.0 as "1700000000"); "" when absent or null.</summary>
    public string ToString(string key)
    {
        object v;
        if (key == null || !fields.TryGetValue(key, out v) || v == null) return "";
        if (v is bool b) return b ? "true" : "false";
        if (v is double d) return d.ToString("R", CultureInfo.InvariantCulture);
        if (v is float f) return f.ToString("R", CultureInfo.InvariantCulture);
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }
}
