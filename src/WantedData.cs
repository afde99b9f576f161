/*
 * A row of the wanted table, read from CSV columns in a fixed order, plus a check of the player's
 * progress that tells whether the enemy is still locked.
 */
using PelviRio;

namespace Garvibex
{
	/// <summary>
	/// An enemy of a wanted level: the character, the level index it opens at, its tip and its
	/// drops.
	/// </summary>
	public class WantedData : CSVData
	{
		#region member
		private int m_CharacterId;
		private int m_NeedLevel;
		private string m_EnemyTip;
		private UserItemData m_FirstDrop;
		private UserItemData m_NormalDrop;
		#endregion

		#region property
		public int CharacterId
		{
			get
			{
				return m_CharacterId;
			}
		}

		public int NeedLevel
		{
			get
			{
				return m_NeedLevel;
			}
		}

		public string EnemyTip
		{
			get
			{
				return m_EnemyTip;
			}
		}

		public UserItemData FirstDrop
		{
			get
			{
				return m_FirstDrop;
			}
		}

		public UserItemData NormalDrop
		{
			get
			{
				return m_NormalDrop;
			}
		}
		#endregion

		/// <summary>
		/// Reads the columns in this order: id, character id, need level, tip, then the first and
		/// normal drops as item strings; it returns true for every row it reads.
		/// </summary>
		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_CharacterId = cu.GetInt;
			m_NeedLevel = cu.GetInt;
			m_EnemyTip = cu.GetString;
			m_FirstDrop = ItemDataManager.ParseItem( cu.GetString );
			m_NormalDrop = ItemDataManager.ParseItem( cu.GetString );
			return true;
		}

		public bool IsEnemyLock( )
		{
			// With NeedLevel 5, the enemy stays locked while CurrentLevelIndex is 4 and opens once
			// it reaches 5.
			return Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex < m_NeedLevel;
		}
	}
}
