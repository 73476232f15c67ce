/*
 * Describes an index of files in XML: XmlIndexFileConfigList gathers the entries, and each entry
 * names one file through its FileName and FilePath attributes.
 */
namespace XmlModel
{
    using System.Xml.Serialization;
    [System.Serializable]
    public class XmlIndexFileConfig : object
    {
        [System.Xml.Serialization.XmlAttribute("FileName")]
        public string FileName { get; set; }

        [System.Xml.Serialization.XmlAttribute("FilePath")]
        public string FilePath { get; set; }
    }
    [System.Serializable]
    public class XmlIndexFileConfigList : object
    {
        /// <summary>
        /// Each repeated FileList element becomes one entry, with no wrapping element around them.
        /// </summary>
        [System.Xml.Serialization.XmlElement("FileList")]
        public System.Collections.Generic.List<XmlIndexFileConfig> FileList { get; set; }
    }
}
