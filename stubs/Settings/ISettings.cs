// Stand-in for the Xam.Plugins.Settings abstraction (Refractored.Xam.Settings.Abstractions.ISettings).
namespace Refractored.Xam.Settings.Abstractions
{
	public interface ISettings
	{
		T GetValueOrDefault<T>(string key, T defaultValue = default(T));

		bool AddOrUpdateValue<T>(string key, T value);
	}
}
