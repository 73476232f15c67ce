/*
 * Lua-exposed contract for objects that load from XML text given as a string.
 */
using XLua;

namespace XmlModel
{
    [LuaCallCSharp]
    public interface IXmlConfigData
    {
        void Load(string xmlTxt);
    }
}
