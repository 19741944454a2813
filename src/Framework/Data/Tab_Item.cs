/*
 * Loads item.txt into a Hashtable of Tab_Item records keyed by integer row key, through LoadTable,
 * DataTable.ReaderPList and the per-row SerializableTable. Each record holds an icon string and
 * two integer columns.
 */
namespace Framework.Data
{
	[System.Serializable]
	public class Tab_Item : ITableOperate
	{
		/// <summary>
		/// ID_ICON is column 0, ID_NAME 1 and ID_DESCRIBE 2. MAX_RECORD, 3, is the required count.
		/// </summary>
		public enum _ID
		{
			INVLAID_INDEX = -1,
			ID_ICON,
			ID_NAME,
			ID_DESCRIBE,
			MAX_RECORD
		};
		public const string TAB_FILE_DATA = "item.txt";

		public string GetInstanceFile(){
			return TAB_FILE_DATA;
		}
		private int m_Describe = default(int);
		private string m_Icon = default(string);
		private int m_Name = default(int);
		public int Describe {
			get{ return m_Describe; }
		}
		public string Icon {
			get{ return m_Icon; }
		}
		public int Name {
			get{ return m_Name; }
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
			Tab_Item newtab = new Tab_Item();
			// A non-string entry in the integer columns reads as 0, since Convert.ToInt32 on null
			// returns 0.
			newtab.m_Describe = System.Convert.ToInt32(valuesList[(int)_ID.ID_DESCRIBE] as string);
			newtab.m_Icon = valuesList[(int)_ID.ID_ICON] as string;
			newtab.m_Name = System.Convert.ToInt32(valuesList[(int)_ID.ID_NAME] as string);
			_hash.Add(keyName, newtab);
		}
	}
}
