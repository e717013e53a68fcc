// Stand-in for System.Management (WMI) under Mono, whose ManagementClass throws
// NotImplementedException. It knows one WMI class, Win32_PnPEntity, and lists this machine's
// serial ports under their Windows names: an entry COM<n> in the working directory that links to
// a terminal device (Mono's SerialPort opens a port name as a path) is named
// "<description> (COM<n>)". Only the members that D_Meter calls are here.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Unix;

namespace System.Management
{
    public class ManagementClass : IDisposable
    {
        private readonly string m_Path;

        public ManagementClass(string path)
        {
            m_Path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            List<ManagementObject> found = new List<ManagementObject>();
            if (m_Path != "Win32_PnPEntity")
            {
                return new ManagementObjectCollection(found);
            }
            Regex portName = new Regex(@"^COM[0-9]+$");
            foreach (string entry in Directory.GetFileSystemEntries(Environment.CurrentDirectory))
            {
                string name = Path.GetFileName(entry);
                if (!portName.IsMatch(name))
                {
                    continue;
                }
                UnixSymbolicLinkInfo link = new UnixSymbolicLinkInfo(entry);
                if (!link.IsSymbolicLink || !link.HasContents)
                {
                    continue;
                }
                UnixFileSystemInfo target = link.GetContents();
                if (!target.Exists || !target.IsCharacterDevice)
                {
                    continue;
                }
                found.Add(new ManagementObject(Describe(target.FullName) + " (" + name + ")"));
            }
            return new ManagementObjectCollection(found);
        }

        // A USB bridge that the kernel's cp210x driver serves is named as Windows names it.
        private static string Describe(string device)
        {
            string driver = "/sys/class/tty/" + Path.GetFileName(device) + "/device/driver";
            UnixSymbolicLinkInfo link = new UnixSymbolicLinkInfo(driver);
            if (link.Exists && link.IsSymbolicLink && Path.GetFileName(link.ContentsPath) == "cp210x")
            {
                return "Silicon Labs CP210x USB to UART Bridge";
            }
            return "Serial port " + device;
        }

        // Nothing here holds a WMI handle, so there is nothing to release.
        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> m_Objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            m_Objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return m_Objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : IDisposable
    {
        private readonly string m_Name;

        internal ManagementObject(string name)
        {
            m_Name = name;
        }

        public object GetPropertyValue(string propertyName)
        {
            return propertyName == "Name" ? m_Name : null;
        }

        public void Dispose()
        {
        }
    }
}
