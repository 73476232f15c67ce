/*
 * Lua-exposed pair of an asset bundle name and an asset name.
 */
using UnityEngine;
using XLua;
using UnityEngine.Networking;

namespace UIFrame
{
    [LuaCallCSharp]
    public struct ABPara
    {
        public string AssetBundleName;
        public string AssetName;
    }
}
