/*
 * A manager singleton holding a private map from integer keys to Groups.
 */
using System.Collections.Generic;

public class TeamMgr : BaseManager
{
    private Dictionary<int, Group> _teamDic;

    public static TeamMgr GetInstance()
    {
        return BaseManager.Get<TeamMgr>();
    }
}
