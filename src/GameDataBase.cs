using System;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
	/// <summary>
	/// A data table: rows of T by id, loaded from a table's text ('^' or a line break between
	/// rows, ',' between fields, the first row the column names).
	/// </summary>
	public class GameDataBase< T > where T : CSVData, new( )
	{
		/// <summary>
		/// Rows by id; public and of CSVData because LoadingMain reads the tip tables through it.
		/// </summary>
		public Dictionary< int, CSVData > m_DataList = new Dictionary< int, CSVData >( );
		protected List< T > m_DataOrder = new List< T >( );

		public bool LoadData( string text )
		{
			m_DataList.Clear( );
			m_DataOrder.Clear( );
			if( string.IsNullOrEmpty( text ) )
			{
				GameDebug.LogError( typeof( T ).Name + ": empty table" );
				return false;
			}
			string[] rows = text.Split( new char[] { '^', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries );
			bool ok = true;
			for( int i = 1; i < rows.Length; i++ )
			{
				T data = new T( );
				bool parsed;
				try
				{
					parsed = data.ParseCSV( rows[ i ].Split( ',' ) );
				}
				catch( Exception e )
				{
					GameDebug.LogError( typeof( T ).Name + " row " + i + ": " + e.Message );
					parsed = false;
				}
				if( !parsed )
				{
					ok = false;
					continue;
				}
				m_DataList[ data.Id ] = data;
				m_DataOrder.Add( data );
			}
			return ok;
		}

		public T GetData( int id )
		{
			CSVData data;
			m_DataList.TryGetValue( id, out data );
			return data as T;
		}

		/// <summary>
		/// Never null: a missing id gives an empty row.
		/// </summary>
		public T GetSafeData( int id )
		{
			T data = GetData( id );
			if( data == null )
			{
				GameDebug.LogWarning( typeof( T ).Name + ": no row " + id );
				data = new T( );
			}
			return data;
		}

		public List< T > GetAllData( )
		{
			return new List< T >( m_DataOrder );
		}
	}
}
