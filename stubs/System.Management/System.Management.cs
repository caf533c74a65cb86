// Stand-in for System.Management (WMI), whose Mono build throws NotImplementedException. It holds
// only the members the program calls and answers its two queries from this machine:
// Win32_Processor (Name from /proc/cpuinfo or lscpu, AddressWidth from the OS word size) and
// Win32_PnPEntity (Caption of each PCI device, as lspci names it), applying WHERE ... LIKE.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Management
{
    public enum AuthenticationLevel { Default = 0 }

    public class ConnectionOptions
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public AuthenticationLevel Authentication { get; set; }
    }

    public class ManagementPath
    {
        public ManagementPath(string path) { Path = path; }
        public string Path { get; set; }
    }

    public class ManagementScope
    {
        public ManagementPath Path { get; set; }
        /// <summary>
        /// Connect does nothing in this stub, while System.Management opens a WMI connection on the
        /// scope's path and fails when it cannot; the ConnectionOptions credentials go unused.
        /// </summary>
        public void Connect() { }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString) { QueryString = queryString; }
        public string QueryString { get; set; }
    }

    public class ManagementBaseObject
    {
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName] { get { return GetPropertyValue(propertyName); } }

        public object GetPropertyValue(string propertyName)
        {
            object value;
            // An unknown property raises ArgumentException here, while System.Management raises
            // ManagementException with a not-found code.
            if (!Properties.TryGetValue(propertyName, out value))
                throw new ArgumentException("Not found", "propertyName");
            return value;
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects) { this.objects = objects; }

        public int Count { get { return objects.Count; } }

        public ManagementObjectEnumerator GetEnumerator() { return new ManagementObjectEnumerator(objects.GetEnumerator()); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public void Dispose() { }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private List<ManagementObject>.Enumerator inner;

            internal ManagementObjectEnumerator(List<ManagementObject>.Enumerator inner) { this.inner = inner; }

            public ManagementBaseObject Current { get { return inner.Current; } }

            object IEnumerator.Current { get { return Current; } }

            public bool MoveNext() { return inner.MoveNext(); }

            public void Reset() { throw new NotSupportedException(); }

            public void Dispose() { inner.Dispose(); }
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string query;

        /// <summary>
        /// The scope is ignored: every query is answered from this machine through
        /// Machine.Instances, never from a named or remote WMI namespace.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString) { query = queryString; }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) { this.query = query.QueryString; }

        public ManagementObjectCollection Get()
        {
            // Only the FROM class and at most one WHERE ... LIKE clause are read, and LIKE takes
            // only % and _ as wildcards, not the bracket sets of WQL. Other clauses and the SELECT
            // list are dropped, so each object keeps all of its properties.
            Match m = Regex.Match(query, @"\bFROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s+LIKE\s+'([^']*)')?", RegexOptions.IgnoreCase);
            List<ManagementObject> found = new List<ManagementObject>();
            if (!m.Success)
                throw new ArgumentException("Invalid query");
            Regex like = null;
            if (m.Groups[2].Success)
                like = new Regex("^" + Regex.Escape(m.Groups[3].Value).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            foreach (ManagementObject o in Machine.Instances(m.Groups[1].Value))
            {
                object value;
                if (like == null || (o.Properties.TryGetValue(m.Groups[2].Value, out value) && like.IsMatch(Convert.ToString(value))))
                    found.Add(o);
            }
            return new ManagementObjectCollection(found);
        }
    }

    public class ManagementClass : ManagementObject
    {
        private readonly string className;

        public ManagementClass(string path) { className = path; }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectSearcher((string)null, "SELECT * FROM " + className).Get();
        }
    }

    /// <summary>
    /// The WMI classes the program reads, filled from this machine.
    /// </summary>
    internal static class Machine
    {
        internal static IEnumerable<ManagementObject> Instances(string className)
        {
            if (className.Equals("Win32_Processor", StringComparison.OrdinalIgnoreCase))
            {
                ManagementObject cpu = new ManagementObject();
                cpu.Properties["Name"] = CpuName();
                cpu.Properties["AddressWidth"] = (ushort)(Environment.Is64BitOperatingSystem ? 64 : 32);
                yield return cpu;
            }
            else if (className.Equals("Win32_PnPEntity", StringComparison.OrdinalIgnoreCase))
            {
                // lspci lines read "00:1f.0 ISA bridge: Intel Corporation 82801 ...": the caption is
                // the device's name after its class.
                foreach (string line in Run("lspci", "").Split('\n'))
                {
                    int colon = line.IndexOf(": ");
                    if (colon < 0)
                        continue;
                    ManagementObject device = new ManagementObject();
                    device.Properties["Caption"] = line.Substring(colon + 2).Trim();
                    yield return device;
                }
            }
        }

        private static string CpuName()
        {
            Regex name = new Regex(@"^model name\s*:\s*(.+)$", RegexOptions.Multiline);
            Match m = File.Exists("/proc/cpuinfo") ? name.Match(File.ReadAllText("/proc/cpuinfo")) : Match.Empty;
            if (!m.Success)
                m = new Regex(@"^Model name:\s*(.+)$", RegexOptions.Multiline).Match(Run("lscpu", ""));
            return m.Success ? m.Groups[1].Value.Trim() : "";
        }

        private static string Run(string file, string arguments)
        {
            try
            {
                ProcessStartInfo start = new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true, UseShellExecute = false };
                using (Process p = Process.Start(start))
                {
                    string output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    return output;
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return "";   // the tool is not installed
            }
        }
    }
}
