/// <summary>
/// UI messages between game objects and forms, sent on MessageCenter as (Cmd, member). The Cmd
/// values are kept apart from UICmd (1-6), since the bus is keyed by command and parameter.
/// </summary>
public static class UIMsg
{
    public static class TowerList
    {
        public const int Cmd = 101;
        /// <summary>
        /// A soldier's kills earned a new bomb; no data.
        /// </summary>
        public const int AddNewBomb = 1;
        /// <summary>
        /// A bomb left the drying box; data is the Bomb.
        /// </summary>
        public const int HotBoxPop = 2;
        /// <summary>
        /// A bomb went into the drying box; data is the Bomb.
        /// </summary>
        public const int HotBoxPush = 3;
    }

    public static class SystemHp
    {
        public const int Cmd = 102;
        /// <summary>
        /// Progress towards the next bomb; data is a float from 0 to 1.
        /// </summary>
        public const int KillEnemyForBomb = 1;
    }

    public static class LevelPass
    {
        public const int Cmd = 103;
        /// <summary>
        /// A level button was chosen; data is its LevelPanel.
        /// </summary>
        public const int LevelPanelSelect = 1;
    }

    public static class PropertyUpgrade
    {
        public const int Cmd = 104;
        /// <summary>
        /// A property was upgraded; no data.
        /// </summary>
        public const int Upgrade = 1;
    }
}
