/*
 * Turns a split CSV row into typed values for the row classes' ParseCSV methods. All getters share
 * one cursor, so the order of the calls must match the column order, and a short row yields
 * defaults for its trailing columns.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Garvibex
{
	/// <summary>
	/// Reads a row's fields in order: each Get... takes the next field. Lists use '|' between
	/// items and '"' inside a pair. An empty or missing field reads as 0, false or "".
	/// </summary>
	public class CSVUtility
	{
		public const char ListSeparator = '|';
		public const char PairSeparator = '"';

		private string[] m_Fields;
		private int m_Index;

		public CSVUtility( string[] fields )
		{
			m_Fields = fields;
			m_Index = 0;
		}

		private string Next
		{
			get
			{
				if( m_Fields == null || m_Index >= m_Fields.Length )
				{
					// The index still advances past the end, so every later read also falls
					// through to the empty default.
					m_Index++;
					return string.Empty;
				}
				return m_Fields[ m_Index++ ].Trim( );
			}
		}

		public int GetInt
		{
			get
			{
				return ToInt( Next );
			}
		}

		public float GetFloat
		{
			get
			{
				string s = Next;
				// Parsing uses the invariant culture, so "1.5" reads the same under any device
				// locale; text that is not a number throws FormatException.
				return s.Length == 0 ? 0f : float.Parse( s, CultureInfo.InvariantCulture );
			}
		}

		public bool GetBool
		{
			get
			{
				string s = Next;
				// Any other text, such as "0" or "yes", reads as false.
				return s == "1" || s.ToLowerInvariant( ) == "true";
			}
		}

		public string GetString
		{
			get
			{
				return Next;
			}
		}

		public List< int > GetIntList
		{
			get
			{
				List< int > list = new List< int >( );
				foreach( string item in Next.Split( ListSeparator ) )
				{
					// Empty items are skipped, so "3||5" gives [3, 5] and an empty field gives an
					// empty list.
					if( item.Length > 0 )
					{
						list.Add( ToInt( item ) );
					}
				}
				return list;
			}
		}

		public List< Coordinate > GetCoordList
		{
			get
			{
				List< Coordinate > list = new List< Coordinate >( );
				foreach( string item in Next.Split( ListSeparator ) )
				{
					string[] pair = item.Split( PairSeparator );
					// An item needs both parts: 2 and 3 joined by a double quote give (2,3), while
					// a lone 4 is dropped and any third part is ignored.
					if( pair.Length >= 2 )
					{
						list.Add( new Coordinate( ToInt( pair[ 0 ] ), ToInt( pair[ 1 ] ) ) );
					}
				}
				return list;
			}
		}

		public static int ToInt( string s )
		{
			s = s.Trim( );
			// A blank or all-space string reads as 0.
			return s.Length == 0 ? 0 : int.Parse( s, CultureInfo.InvariantCulture );
		}
	}
}
