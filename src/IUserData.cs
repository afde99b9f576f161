using SimpleJson;

namespace Garvibex
{
	/// <summary>
	/// One of the player's saves; the enum names are also the save file names.
	/// </summary>
	public enum UserDataType
	{
		InfoData,
		LevelData,
		CurrencyData,
		CharacterData,
		PackageData,
		NoticeBoxData,
	}

	/// <summary>
	/// What UserDataManager asks of each save: fill itself from its JSON, write itself to it, and
	/// go back to empty (ClearData) or to a new player's values (SetDefaultValue).
	/// </summary>
	public interface IUserData
	{
		void ReadFromFile(JsonObject json);

		void WriteToFile(JsonObject json);

		void ClearData();

		void SetDefaultValue();
	}
}
