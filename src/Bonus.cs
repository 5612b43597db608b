/// <summary>
/// The five bonus letters, in the order PlayData stores them.
/// </summary>
public enum Bonus
{
    B,
    O,
    N,
    U,
    S
}
