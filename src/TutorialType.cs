/// <summary>
/// The tutorial pages that the tutorial overlay can show: the chapter pages and the one shown when
/// the first rune is won.
/// </summary>
public enum TutorialType
{
    Chapter1,
    Chapter1_NoMana,
    Chapter3,
    Chapter6,
    FirstRune,
}
