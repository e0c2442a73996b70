// Stand-in for WMI (System.Management) off Windows: answers "SELECT … FROM Class" from the machine file named by
// the environment variable WMI_DATA, where a [Class] line opens one instance and Key=Value lines give its properties.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management {
    public class ManagementObject {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public object this[string name] { get { object v; return Values.TryGetValue(name, out v) ? v : null; } }
    }
    public class ManagementObjectCollection : List<ManagementObject> { }
    public class ManagementObjectSearcher : IDisposable {
        private readonly string query;
        public ManagementObjectSearcher(string query) { this.query = query; }
        public ManagementObjectCollection Get() {
            string from = Regex.Match(query, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
            var all = new ManagementObjectCollection(); ManagementObject o = null;
            foreach (string line in File.ReadAllLines(Environment.GetEnvironmentVariable("WMI_DATA"))) {
                string t = line.Trim(); int eq = t.IndexOf('=');
                if (t.StartsWith("[")) { o = string.Equals(t.Trim('[', ']'), from, StringComparison.OrdinalIgnoreCase) ? new ManagementObject() : null; if (o != null) all.Add(o); }
                else if (o != null && eq > 0) o.Values[t.Substring(0, eq).Trim()] = t.Substring(eq + 1).Trim();
            }
            return all;
        }
        public void Dispose() { }
    }
}
