/*
 * One guide entry mapped from XML attributes: an integer ID, tip text, a short Type code and
 * context text.
 */
namespace XmlModel
{
    using System.Xml.Serialization;
    public class GuideConfig
    {
        [XmlAttribute("ID")]
        public int ID { get; set; }
        [XmlAttribute("Tip")]
        public string Tip { get; set; }
        [XmlAttribute("Type")]
        public short Type { get; set; }
        [XmlAttribute("Context")]
        public string Context { get; set; }
    }
}
