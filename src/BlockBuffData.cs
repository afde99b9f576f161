/*
 * Holds one row of buff data. ParseCSV fills every field from a CSV row and turns its two effect
 * ids into effect data.
 */
namespace Garvibex
{
	/// <summary>
	/// A buff laid on a block (a cover or a frame): its sprite, prefab, effects and the score it
	/// gives.
	/// </summary>
	public class BlockBuffData : CSVData
	{
		#region member
		private string m_Name;
		private string m_Prefab;
		private BlockEffectData m_EffectData;
		private BlockEffectData m_FlyEffectData;
		private int m_Score;
		private int m_TargetScore;
		#endregion

		#region property
		public string Name
		{
			get
			{
				return m_Name;
			}
		}

		public string Prefab
		{
			get
			{
				return m_Prefab;
			}
		}

		public BlockEffectData EffectData
		{
			get
			{
				return m_EffectData;
			}
		}

		public BlockEffectData FlyEffectData
		{
			get
			{
				return m_FlyEffectData;
			}
		}

		public int Score
		{
			get
			{
				return m_Score;
			}
		}

		public int TargetScore
		{
			get
			{
				return m_TargetScore;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			// Columns are read strictly in order: id, name, prefab, effect id, fly effect id,
			// score, target score. A column added or moved shifts every later field.
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_Name = cu.GetString;
			m_Prefab = cu.GetString;
			// Both effect ids are looked up through BlockEffectDataManager while parsing, so
			// effect data must be loaded before buff rows are parsed.
			m_EffectData = BlockEffectDataManager.Instance.GetSafeData( cu.GetInt );
			m_FlyEffectData = BlockEffectDataManager.Instance.GetSafeData( cu.GetInt );
			m_Score = cu.GetInt;
			m_TargetScore = cu.GetInt;
			// No column is checked here, so every row reports success.
			return true;
		}
	}
}
