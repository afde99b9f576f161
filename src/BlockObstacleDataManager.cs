/*
 * Provides one instance of an integer-keyed data table, created by a static field initializer,
 * plus a Contains check on that table's keys; the private constructor blocks any other instance.
 */
using UnityEngine;

using Garvibex;

namespace Garvibex { 
	public class BlockObstacleDataManager : GameDataBase<CoreMoveData>
	{
		private BlockObstacleDataManager()
		{
		}
		private static BlockObstacleDataManager m_Instance = new BlockObstacleDataManager();
		public bool Contains( int id )
		{
			return m_DataList.ContainsKey( id );
		}
		public static BlockObstacleDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
