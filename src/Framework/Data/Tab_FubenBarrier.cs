/*
 * Loads fuben_barrier.txt into a Hashtable of Tab_FubenBarrier records keyed by integer row key.
 * It follows the same LoadTable, ReaderPList and SerializableTable path as the other table
 * classes. All five columns are kept as raw strings with no number parsing, so callers convert
 * positions and rotation themselves.
 */
namespace Framework.Data
{
	[System.Serializable]
	public class Tab_FubenBarrier : ITableOperate
	{
		/// <summary>
		/// ID_RESOURCE is column 0 and ID_ROTATION is column 4. MAX_RECORD, 5, is the required
		/// column count.
		/// </summary>
		public enum _ID
		{
			INVLAID_INDEX = -1,
			ID_RESOURCE,
			ID_POSX,
			ID_POSY,
			ID_POSZ,
			ID_ROTATION,
			MAX_RECORD
		};
		public const string TAB_FILE_DATA = "fuben_barrier.txt";

		public string GetInstanceFile(){
			return TAB_FILE_DATA;
		}
		private string m_PosX = default(string);
		private string m_PosY = default(string);
		private string m_PosZ = default(string);
		private string m_Rotation = default(string);
		private string m_Resource = default(string);
		public string PosX {
			get{ return m_PosX; }
		}
		public string PosY {
			get{ return m_PosY; }
		}
		public string PosZ {
			get{ return m_PosZ; }
		}
		public string Rotation {
			get{ return m_Rotation; }
		}
		public string Resource {
			get{ return m_Resource; }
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
			// A row with four or six values is rejected here, before any field is read.
			if (valuesList.Count != (int)_ID.MAX_RECORD)
				throw TableException.ErrorReader("Load {0} error as CodeSize:{1} not Equal DataSize:{2}",GetInstanceFile(),_ID.MAX_RECORD,valuesList.Count);
			int keyName = System.Convert.ToInt32(skey);
			Tab_FubenBarrier newtab = new Tab_FubenBarrier();
			newtab.m_PosX = valuesList[(int)_ID.ID_POSX] as string;
			newtab.m_PosY = valuesList[(int)_ID.ID_POSY] as string;
			newtab.m_PosZ = valuesList[(int)_ID.ID_POSZ] as string;
			newtab.m_Rotation = valuesList[(int)_ID.ID_ROTATION] as string;
			// `as string` yields null for an entry that is not a string, so such a field is stored
			// as null rather than causing a throw.
			newtab.m_Resource = valuesList[(int)_ID.ID_RESOURCE] as string;
			_hash.Add(keyName, newtab);
		}
	}
}
