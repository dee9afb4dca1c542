/// <summary>
/// Single-method contracts through which items, enemies, level bars, platforms and skills act on
/// the player or react.
/// </summary>
public interface IUsableItem
{
    void Use(Player player);
}

public interface IEnemy
{
    void Damage();
}

public interface ILevelBar
{
    void Reached(Player player);
}

public interface IPlatformReaction
{
    void React();
}

public interface IPlayerSkill
{
    void Invoke(Player player);
}
