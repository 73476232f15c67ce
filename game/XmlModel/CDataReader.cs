/*
 * Wraps a string so XmlSerializer writes it as a CDATA section and reads it back as plain element
 * text; the implicit conversions let the wrapper and string stand in for each other.
 */
namespace XmlModel
{
    using System.Xml.Serialization;

    public class CDataReader : IXmlSerializable
    {
        private string m_Value;

        public CDataReader()
        {
        }

        public CDataReader(string p_Value)
        {
            this.m_Value = p_Value;
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Reads the element's text content, including any CDATA, and moves the reader past the
            // element's end.
            this.m_Value = reader.ReadElementContentAsString();
        }

        public override string ToString()
        {
            return this.m_Value;
        }

        public static implicit operator string(CDataReader element)
        {
            // A null wrapper converts to null rather than throwing.
            return ((element == null) ? null : element.m_Value);
        }

        public static implicit operator CDataReader(string text)
        {
            return new CDataReader(text);
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteCData(this.m_Value);
        }

        public string Value
        {
            get
            {
                return this.m_Value;
            }
        }
    }
}
