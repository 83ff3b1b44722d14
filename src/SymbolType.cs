/// <summary>
/// The one-shot symbols SymbolHelper shows at a world position, each from its own pool.
/// </summary>
public enum SymbolType
{
    Error,
}
