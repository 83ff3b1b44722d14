/// <summary>
/// An object that reads its values from the configs; UpdateConfig reads them again.
/// </summary>
public interface IConfigUpdate
{
	void UpdateConfig();
}
