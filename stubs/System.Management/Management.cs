// Stand-in for System.Management's WMI query of Win32_PnPEntity, which Mono does not implement
// (ManagementClass.GetInstances() throws NotImplementedException there). Only the members the
// program calls are here. Mono's SerialPort opens a port name as a file path relative to the
// working directory, so the serial ports present here are the files of the working directory
// named COM<n> (the robot stand-in makes COM3 a link to its pseudo-terminal); each becomes a
// Plug and Play entity named "USB Serial Device (COM<n>)".
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementClass : IDisposable
    {
        private readonly string _path;

        public ManagementClass(string path)
        {
            _path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            List<ManagementObject> list = new List<ManagementObject>();
            if (_path == "Win32_PnPEntity")
            {
                Regex com = new Regex("^COM[1-9][0-9]*$");
                foreach (string file in Directory.GetFileSystemEntries(Directory.GetCurrentDirectory()))
                {
                    string name = Path.GetFileName(file);
                    if (com.IsMatch(name))
                    {
                        string caption = string.Format("USB Serial Device ({0})", name);
                        list.Add(new ManagementObject(new PropertyData("Name", caption), new PropertyData("Caption", caption)));
                    }
                }
            }
            return new ManagementObjectCollection(list);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> _objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            _objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return _objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject
    {
        private readonly PropertyDataCollection _properties;

        internal ManagementObject(params PropertyData[] properties)
        {
            _properties = new PropertyDataCollection(properties);
        }

        public PropertyDataCollection Properties
        {
            get { return _properties; }
        }

        public object GetPropertyValue(string propertyName)
        {
            return _properties[propertyName].Value;
        }
    }

    public class PropertyDataCollection : IEnumerable
    {
        private readonly PropertyData[] _properties;

        internal PropertyDataCollection(PropertyData[] properties)
        {
            _properties = properties;
        }

        public PropertyData this[string propertyName]
        {
            get
            {
                foreach (PropertyData data in _properties)
                {
                    if (data.Name == propertyName)
                    {
                        return data;
                    }
                }
                throw new ManagementException("Not found");
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _properties.GetEnumerator();
        }
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }

    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message)
        {
        }
    }
}
