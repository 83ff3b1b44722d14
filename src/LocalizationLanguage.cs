/// <summary>
/// The indexes of the data file's languages, as DataLibrary.activeLocalizationLanguage holds them
/// (the order of the localizations in the data file).
/// </summary>
public static class LocalizationLanguage
{
    public const int English = 1;
}
