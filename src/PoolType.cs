/// <summary>
/// The kind of objects a pool holds.
/// </summary>
public enum PoolType
{
    OBJECT,
}
