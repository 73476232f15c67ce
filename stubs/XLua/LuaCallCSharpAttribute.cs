// Stand-in for xLua's LuaCallCSharp marker attribute (namespace XLua; xLua is not available here): it only marks
// types for Lua code generation, which does not happen here.
using System;

namespace XLua
{
    [AttributeUsage(AttributeTargets.All)]
    public class LuaCallCSharpAttribute : Attribute
    {
    }
}
