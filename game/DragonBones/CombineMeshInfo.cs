/*
 * Batching record holding one proxy slot, the mesh pieces to combine and the slots they belong to.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    /// <summary>
    /// 合批（这里暂时先都使用相同材质）
    /// </summary>
    public struct CombineMeshInfo
    {
        public UnitySlot proxySlot;
        public List<CombineInstance> combines;
        public List<UnitySlot> slots;
    }
}
