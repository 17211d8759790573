/*
 * Loads key/value pairs from the appSettings section of an XML configuration file into a
 * NameValueCollection and can write them back to the same file. One constructor resolves the file
 * against the directory of the executing assembly, the other against a folder the caller gives. If
 * the file exists, each constructor reads every add element. Callers edit AppSettings in memory
 * and then call Save, which rebuilds the section. The file name sits in a static field, so
 * XmlConfig returns the name given to the instance built last.
 */
using System;
using System.Collections.Specialized;
using System.Xml;
using System.IO;
using System.Reflection;

namespace ConfigurationManager
{
    public class ConfigurationManager
    {
        /// <summary>
        /// Each instance holds the settings of its own file.
        /// </summary>
        private NameValueCollection _appSettings = new NameValueCollection();
        private static string _configFile;
        /// <summary>
        /// Stays null when the name is empty, so Save then fails on Load and returns false.
        /// </summary>
        private string _PathConfig;

        public ConfigurationManager(string configname)
        {
            _configFile = configname;
            // An empty name reads nothing and leaves no path to save to.
            if (configname.Length > 0)
            {
                _appSettings = new NameValueCollection();
                // CodeBase is a file URI, and Uri.LocalPath turns it into a filesystem path whose
                // directory is joined with the file name.
                _PathConfig = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath), _configFile);
                if (File.Exists(_PathConfig))
                {
                    XmlDocument oDoc = new XmlDocument();
                    // A null resolver keeps Load from fetching external DTDs or entities.
                    oDoc.XmlResolver = null;
                    oDoc.Load(_PathConfig);

                    foreach (XmlNode node in oDoc.SelectNodes("/configuration/appSettings/add"))
                    {
                        // A missing key or value attribute throws out of the constructor. A
                        // repeated key adds a second value under the same entry, and the indexer
                        // later returns the values comma-joined.
                        AppSettings.Add(node.Attributes["key"].Value, node.Attributes["value"].Value);
                    }
                }
            }
        }

        public ConfigurationManager(string lvPath, string configname)
        {
            _configFile = configname;
            if (configname.Length > 0)
            {
                _appSettings = new NameValueCollection();
                // The folder comes straight from the caller rather than from the assembly
                // location.
                _PathConfig = Path.Combine(lvPath, _configFile);
                if (File.Exists(_PathConfig))
                {
                    XmlDocument oDoc = new XmlDocument();
                    oDoc.XmlResolver = null;
                    oDoc.Load(_PathConfig);

                    foreach (XmlNode node in oDoc.SelectNodes("/configuration/appSettings/add"))
                    {
                        AppSettings.Add(node.Attributes["key"].Value, node.Attributes["value"].Value);
                    }
                }
            }
        }

        public void Dispose()
        {
        }

        public bool Save()
        {
            bool blResult = true;

            try
            {
                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(_PathConfig);
                var foo = doc.SelectSingleNode("/configuration/appSettings");
                if (foo != null)
                {
                    // RemoveAll also drops the section's own attributes and any comments inside it
                    // before the current settings are appended.
                    foo.RemoveAll();//delete all value in appSettings node
                    foreach (string s in AppSettings.AllKeys)
                    {
                        XmlElement elem = doc.CreateElement("add");
                        var att = doc.CreateAttribute("key");
                        att.Value = s;
                        var att1 = doc.CreateAttribute("value");
                        att1.Value = AppSettings[s];
                        elem.Attributes.Append(att);
                        elem.Attributes.Append(att1);
                        foo.AppendChild(elem);
                    }
                }
                // The document is saved even when it has no appSettings section, leaving its
                // settings unchanged.
                doc.Save(_PathConfig);//save to file   
            }
            catch
            {
                // Any failure, including a missing file, is reported only through the false
                // result.
                blResult = false;
            }
            return blResult;
        }

        public NameValueCollection AppSettings
        {
            get
            {
                return _appSettings;
            }
        }

        public static string XmlConfig
        {
            get
            {
                return _configFile;
            }
        }
    }
}
