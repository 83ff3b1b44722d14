/// <summary>
/// A config that holds texts of the active language; UpdateLocalizationData reads them again
/// from the data library after the language changes.
/// </summary>
public interface ILocalizationConfig
{
	void UpdateLocalizationData(int language);
}
