using System.Collections.Generic;
using Datas;

namespace Garvibex
{
	/// <summary>
	/// An item: type, texts, icon, stars and the levels that drop it. Arg depends on the type: a
	/// character item's character id; a gift box's "itemId"count| list; a weapon's skill"attack
	/// skill"block type; a seed's or a piece's values (see SeedData, PieceData).
	/// </summary>
	public class ItemData : CSVData
	{
		#region member
		private ItemType m_ItemType;
		private string m_ItemName;
		private string m_ItemDes;
		private string m_ItemIcon;
		private int m_ItemStar;
		private bool m_IsNewNotice;
		private List<int> m_ItemGain;
		private string m_Arg;
		#endregion

		#region property
		public ItemType ItemType
		{
			get
			{
				return m_ItemType;
			}
		}

		public string ItemName
		{
			get
			{
				return m_ItemName;
			}
		}

		public string ItemDes
		{
			get
			{
				return m_ItemDes;
			}
		}

		public string ItemIcon
		{
			get
			{
				return m_ItemIcon;
			}
		}

		public int ItemStar
		{
			get
			{
				return m_ItemStar;
			}
		}

		public bool IsNewNotice
		{
			get
			{
				return m_IsNewNotice;
			}
		}

		public List<int> ItemGain
		{
			get
			{
				return m_ItemGain;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_ItemType = ( ItemType )cu.GetInt;
			m_ItemName = cu.GetString;
			m_ItemDes = cu.GetString;
			m_ItemIcon = cu.GetString;
			m_ItemStar = cu.GetInt;
			m_IsNewNotice = cu.GetBool;
			m_ItemGain = cu.GetIntList;
			m_Arg = cu.GetString;
			return true;
		}

		public int GetArg( int index )
		{
			string[] args = m_Arg.Split( CSVUtility.PairSeparator );
			return index < args.Length ? CSVUtility.ToInt( args[ index ] ) : 0;
		}

		public int GetCharacterId( )
		{
			return GetArg( 0 );
		}

		public List<UserItemData> GetGiftBoxHad( )
		{
			return ItemDataManager.ParseItemList( m_Arg );
		}

		/// <summary>
		/// Null unless the item is a seed.
		/// </summary>
		public SeedData GetSeedData( )
		{
			return m_ItemType == ItemType.Seed ? new SeedData( m_Arg.Split( CSVUtility.PairSeparator ) ) : null;
		}

		/// <summary>
		/// Null unless the item is a piece.
		/// </summary>
		public PieceData GetPieceData( )
		{
			return m_ItemType == ItemType.Piece ? new PieceData( this ) : null;
		}
	}
}
