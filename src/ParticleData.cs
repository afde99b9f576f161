/*
 * A CSV row mapping a particle id to a prefab name.
 */
namespace Garvibex
{
	/// <summary>
	/// A particle effect prefab, by id.
	/// </summary>
	public class ParticleData : CSVData
	{
		#region member
		private string m_ParticleName;
		#endregion

		#region property
		public string ParticleName
		{
			get
			{
				return m_ParticleName;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			// Columns are read in order, so the id column must come before the name.
			m_Id = cu.GetInt;
			m_ParticleName = cu.GetString;
			return true;
		}
	}
}
