/// <summary>
/// The question box of the poet's store menu (GameStoreMenuUI); it asks and answers as any
/// RequestMenuHelper does.
/// </summary>
public class PoetMenuRequestHelper : RequestMenuHelper
{
}
