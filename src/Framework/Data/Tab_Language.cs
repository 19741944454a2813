/*
 * Loads the language table: LoadTable reads language.txt through DataTable.ReaderPList, passing
 * SerializableTable as a delegate, and throws if the reader reports failure. For each keyed row it
 * gets, SerializableTable checks the key and value count, builds a new Tab_Language holding both
 * strings and adds it to the hashtable under the integer key.
 */
namespace Framework.Data
{
	[System.Serializable]
	public class Tab_Language : ITableOperate
	{
		public enum _ID
		{
			INVLAID_INDEX = -1,
			ID_CHINESE,
			ID_ENGLISH,
			/// <summary>
			/// MAX_RECORD is the column count, 2, since ID_CHINESE is 0 and ID_ENGLISH is 1; a row
			/// with any other number of values throws.
			/// </summary>
			MAX_RECORD
		};
		public const string TAB_FILE_DATA = "language.txt";

		public string GetInstanceFile(){
			return TAB_FILE_DATA;
		}
		private string m_Chinese = default(string);
		private string m_English = default(string);
		public string Chinese {
			get{ return m_Chinese; }
		}
		public string English {
			get{ return m_English; }
		}
		
		public bool LoadTable(System.Collections.Hashtable _tab){
			if(!DataTable.ReaderPList(this.GetInstanceFile(), new DataTable.SerializableTable(this.SerializableTable), _tab))
				throw TableException.ErrorReader("Load File{0} Fail!!!",GetInstanceFile());
			return true;
		}

		/// <summary>
		/// 对单个数据源
		/// </summary>
		/// <param name="valuesList">Values list.</param>
		/// <param name="_hash">Hash.</param>
		public void SerializableTable(System.Collections.ArrayList valuesList, string skey,
			System.Collections.Hashtable _hash) {
			if(string.IsNullOrEmpty(skey))
				throw TableException.ErrorReader("Read File{0} as key is Empty Fail!!!",GetInstanceFile());
			if (valuesList.Count != (int)_ID.MAX_RECORD)
				throw TableException.ErrorReader("Load {0} error as CodeSize:{1} not Equal DataSize:{2}",GetInstanceFile(),_ID.MAX_RECORD,valuesList.Count);
			// A non-numeric key makes Convert.ToInt32 throw, and a repeated key makes
			// Hashtable.Add throw.
			int keyName = System.Convert.ToInt32(skey);
			Tab_Language newtab = new Tab_Language();
			// The "as string" cast yields null rather than throwing when a value is not a string.
			newtab.m_Chinese = valuesList[(int)_ID.ID_CHINESE] as string;
			newtab.m_English = valuesList[(int)_ID.ID_ENGLISH] as string;
			_hash.Add(keyName, newtab);
		}
	}
}
