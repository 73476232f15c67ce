/*
 * Delegate type exposed to Lua through XLua that receives one GameObject.
 */
using XLua;

namespace UIFrame
{
    [LuaCallCSharp]
    public delegate void DelTaskComplete(UnityEngine.GameObject obj);//Task完成任务回调函数的原型
}
