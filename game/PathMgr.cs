/*
 * Gives access to the path manager instance registered in BaseManager.
 */
using UnityEngine;


public class PathMgr : BaseManager
{
    public static PathMgr GetInstance()
    {
        return BaseManager.Get<PathMgr>();
    }

}
