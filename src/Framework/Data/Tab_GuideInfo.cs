/*
 * Loads guide_info.txt into a Hashtable of Tab_GuideInfo records keyed by integer row key.
 * LoadTable drives DataTable.ReaderPList, which calls SerializableTable per row. Every column
 * except the resource string is parsed to int.
 */
namespace Framework.Data
{
	[System.Serializable]
	public class Tab_GuideInfo : ITableOperate
	{
		/// <summary>
		/// ID_TYPE is column 0, ID_RESOURCE 1, ID_LANGUAGE 2, and ID_POSX and ID_POSY are 3 and 4.
		/// MAX_RECORD, 5, is the required count.
		/// </summary>
		public enum _ID
		{
			INVLAID_INDEX = -1,
			ID_TYPE,
			ID_RESOURCE,
			ID_LANGUAGE,
			ID_POSX,
			ID_POSY,
			MAX_RECORD
		};
		public const string TAB_FILE_DATA = "guide_info.txt";

		public string GetInstanceFile(){
			return TAB_FILE_DATA;
		}
		private int m_Language = default(int);
		private int m_PosX = default(int);
		private int m_PosY = default(int);
		private string m_Resource = default(string);
		private int m_Type = default(int);
		public int Language {
			get{ return m_Language; }
		}
		public int PosX {
			get{ return m_PosX; }
		}
		public int PosY {
			get{ return m_PosY; }
		}
		public string Resource {
			get{ return m_Resource; }
		}
		public int Type {
			get{ return m_Type; }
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
			// A non-integer key throws FormatException. A duplicate key throws ArgumentException
			// at the Add below.
			int keyName = System.Convert.ToInt32(skey);
			Tab_GuideInfo newtab = new Tab_GuideInfo();
			// Assignment order does not follow the column order; each line reads its own enum
			// index. A non-string entry becomes 0.
			newtab.m_Language = System.Convert.ToInt32(valuesList[(int)_ID.ID_LANGUAGE] as string);
			newtab.m_PosX = System.Convert.ToInt32(valuesList[(int)_ID.ID_POSX] as string);
			newtab.m_PosY = System.Convert.ToInt32(valuesList[(int)_ID.ID_POSY] as string);
			// The resource stays a string, or null if the entry is not a string.
			newtab.m_Resource = valuesList[(int)_ID.ID_RESOURCE] as string;
			newtab.m_Type = System.Convert.ToInt32(valuesList[(int)_ID.ID_TYPE] as string);
			_hash.Add(keyName, newtab);
		}
	}
}
