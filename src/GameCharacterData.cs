using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// A character as a player has it: the character row and the items it wears. A weapon item's
	/// Arg gives the weapon's skill, attack skill and block type.
	/// </summary>
	public class GameCharacterData
	{
		#region member
		private int m_DataId;
		private List<int> m_Equipments = new List<int>( );
		#endregion

		public GameCharacterData( int id )
		{
			m_DataId = id;
		}

		#region property
		public int DataId
		{
			get
			{
				return m_DataId;
			}
		}

		public CharacterData Data
		{
			get
			{
				return CharacterDataManager.Instance.GetData( m_DataId );
			}
		}
		#endregion

		/// <summary>
		/// The item ids the character wears; the list itself, so equipping changes it.
		/// </summary>
		public List<int> EquipmentInfo( )
		{
			return m_Equipments;
		}

		public int GetWeaponSkillId( )
		{
			ItemData weapon = GetWeapon( );
			return weapon != null ? weapon.GetArg( 0 ) : 0;
		}

		public int GetWeaponAtkSkillId( )
		{
			ItemData weapon = GetWeapon( );
			return weapon != null ? weapon.GetArg( 1 ) : 0;
		}

		public BlockType GetWeaponBlockType( )
		{
			ItemData weapon = GetWeapon( );
			return weapon != null ? ( BlockType )weapon.GetArg( 2 ) : default( BlockType );
		}

		ItemData GetWeapon( )
		{
			for( int i = 0; i < m_Equipments.Count; i++ )
			{
				ItemData data = ItemDataManager.Instance.GetData( m_Equipments[ i ] );
				if( data != null && data.ItemType == ItemType.Weapon )
				{
					return data;
				}
			}
			return null;
		}
	}
}
