/// <summary>
/// Binding keys of the battle HUD; each is the name of the BattleData property it follows.
/// </summary>
public static class BattleAttr
{
    public static readonly string HP = "HP";
    public static readonly string GOLD = "Gold";
    public static readonly string MONSTER_WAVE = "WaveCounter";
    public static readonly string KILL_BOMB_COUNTER = "KillForBombCounter";
}
