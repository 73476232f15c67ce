/*
 * Holds game-wide numeric settings read from XML text and keeps them on an existing object. Load
 * deserializes the text into a temporary CommonValue, copies each value onto this instance, and
 * then sets IsParse.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;


namespace XmlModel
{
    public class CommonValue : ConfigDataBase, IXmlConfigData
    {
        [XmlElement("DispatchTime")]
        public float DispatchTime { set; get; }
            
        [XmlElement("SpringEffCD")]
        public float SpringEffCD { set; get; }
            
        [XmlElement("CloudEffCD")]
        public float CloudEffCD { set; get; }
            
        [XmlElement("SpringBackWardMin")]
        public float SpringBackWardMin { set; get; }
            
        [XmlElement("SpringBackWardMax")]
        public float SpringBackWardMax { set; get; }
            
        [XmlElement("IntoLevelAdGold")]
        public int IntoLevelAdGold { set; get; }
            
        [XmlElement("BombSunCureTime")]
        public int BombSunCureTime { set; get; }
            
        [XmlElement("KillForBombCounter")]
        public int KillForBombCounter { set; get; }
            
        public void Load(string xmlTxt)
        {
            TextReader txtReader = new StringReader(xmlTxt);
            // XmlSerializer builds a new object rather than filling this one, which is why the
            // values are copied across below; malformed XML throws here, before any field or
            // IsParse changes.
            var ret = new XmlSerializer(typeof(CommonValue)).Deserialize(txtReader) as CommonValue;
            DispatchTime = ret.DispatchTime;
            SpringEffCD = ret.SpringEffCD;
            CloudEffCD = ret.CloudEffCD;
            SpringBackWardMin = ret.SpringBackWardMin;
            SpringBackWardMax = ret.SpringBackWardMax;
            IntoLevelAdGold = ret.IntoLevelAdGold;
            BombSunCureTime = ret.BombSunCureTime;
            KillForBombCounter = ret.KillForBombCounter;
            // Set only after every value has been copied.
            IsParse = true;
            // Not reached if deserialization throws, so the reader is left unclosed then.
            txtReader.Close();
        }
    }
    
    
}
