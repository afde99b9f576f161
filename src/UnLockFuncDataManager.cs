using PelviRio;

namespace Garvibex
{
	/// <summary>
	/// The level index each function opens at.
	/// </summary>
	public class UnLockFuncDataManager : GameDataBase< UnLockFuncData >
	{
		private UnLockFuncDataManager( )
		{
		}
		private static UnLockFuncDataManager m_Instance = new UnLockFuncDataManager( );
		public static UnLockFuncDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		public UnLockFuncData FindDataByType( UnLockFuncType type )
		{
			return GetData( ( int )type );
		}

		/// <summary>
		/// A function without a row is always open.
		/// </summary>
		public bool IsFuncUnLock( UnLockFuncType type )
		{
			UnLockFuncData data = FindDataByType( type );
			return data == null || Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex >= data.NeedLevelIndex;
		}
	}
}
