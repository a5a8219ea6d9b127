/*
 * Key-value settings store with typed getters that take a default, key deletion and an explicit
 * Save.
 */
namespace Assets.ZenraNo
{
	public interface Pref
	{
		void SetInt(string key , int value);
		void SetFloat(string key, float value);
		void SetString(string key, string value);

		int GetInt(string key, int def);
		float GetFloat(string key, float def);
		string GetString(string key, string def);

		bool HasKey(string key);
		void DeleteKey(string key);
		void DeleteAll();
		void Save();
	}
}
