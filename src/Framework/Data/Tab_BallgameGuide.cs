/*
 * Describes one row of ballgame_guide.txt and loads that file into a Hashtable. LoadTable passes
 * SerializableTable to DataTable.ReaderPList as the per-line callback. Each call builds a new row
 * object and stores it under the integer value of the first column.
 */
using System;
using System.Collections;
using Framework.Data;

namespace Framework.Data {
	[Serializable]
	public class Tab_BallgameGuide: ITableOperate {
	    public const string TAB_FILE_DATA = "ballgame_guide.txt";

		private string m_Color;

		private string m_PosX;

		private string m_PosY;

	    /// <summary>
	    /// Value positions after the key are PosX 0, PosY 1 and Color 2. MAX_RECORD, equal to 3, is
	    /// the required number of value columns.
	    /// </summary>
	    public enum _ID {
	        INVLAID_INDEX = -1,
	        ID_POSX,
	        ID_POSY,
	        ID_COLOR,
	        MAX_RECORD
	    }

	    public string GetInstanceFile() {
	        return TAB_FILE_DATA;
	    }
		
		public string Color {
			get {return m_Color;}
		}
		public string PosX {
			get {return m_PosX;}
		}
		public string PosY {
			get {return m_PosY;}
		}
		
		public bool LoadTable(Hashtable _tab) {
	        // ReaderPList returns false only for an empty key, and that is turned into a
	        // TableException here.
	        if (!DataTable.ReaderPList(GetInstanceFile(), new DataTable.SerializableTable(SerializableTable), _tab)) {
	            throw TableException.ErrorReader("Load File{0} Fail!!!", new object[] { GetInstanceFile() });
	        }
			return true;
		}
		
		public void SerializableTable(ArrayList valuesList, string skey, Hashtable _hash) {
	        if (string.IsNullOrEmpty(skey)) {
	            throw TableException.ErrorReader("Read File{0} as key is Empty Fail!!!", new object[] {GetInstanceFile()});
	        } else if(valuesList.Count != (int)_ID.MAX_RECORD) {
	            throw TableException.ErrorReader("Load {0} error as CodeSize:{1} not Equal DataSize:{2}", new object[] { GetInstanceFile(), _ID.MAX_RECORD, valuesList.Count });
		    }
	
			// Throws FormatException for a non-numeric key and OverflowException for one outside
			// int range. A repeated key makes Hashtable.Add throw ArgumentException.
			int idx = Convert.ToInt32(skey);
	
	        Tab_BallgameGuide _Tab_BallgameGuide = new Tab_BallgameGuide();
			_Tab_BallgameGuide.m_Color = valuesList[(int)_ID.ID_COLOR] as string;
			_Tab_BallgameGuide.m_PosX = valuesList[(int)_ID.ID_POSX] as string;
			_Tab_BallgameGuide.m_PosY = valuesList[(int)_ID.ID_POSY] as string;
	        _hash.Add(idx, _Tab_BallgameGuide);
		}
	}
}
