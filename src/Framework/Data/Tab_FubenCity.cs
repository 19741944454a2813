/*
 * Loads fuben_city.txt, the widest of these tables, into a Hashtable of Tab_FubenCity records
 * keyed by integer row key. LoadTable passes the file name and the SerializableTable callback to
 * DataTable.ReaderPList. SerializableTable rejects rows with an empty key or a wrong column count,
 * then fills a new record from 57 columns. Counts, begin values, flags, time, param and the three
 * scores are parsed to int. Barrier, ball, gravity, bomb, ice, jelly, firewall, fireball,
 * pass-type and guide columns stay as raw strings for callers to interpret.
 */
namespace Framework.Data
{
	[System.Serializable]
	public class Tab_FubenCity : ITableOperate
	{
		/// <summary>
		/// Column positions within a row. ID_RESOURCE is 0, ID_TIME is 48, the scores sit at 51 to
		/// 53, and ID_GUIDE_INFO is 56. MAX_RECORD, 57, is the number of values each row must
		/// carry. Inserting a member shifts every later column, so this order must match the file.
		/// </summary>
		public enum _ID
		{
			INVLAID_INDEX = -1,
			ID_RESOURCE,
			ID_POSX,
			ID_POSY,
			ID_BALLDROP_TYPE,
			ID_BALL_ENTER,
			ID_BARRIER,
			ID_GRAVITY_BALLTYPE,
			ID_GRAVITY_POSX,
			ID_GRAVITY_POSY,
			ID_ISHAVE_DROPBOMB,
			ID_BOMB_NUM,
			ID_BOMB_COLOR,
			ID_BOMB_BEGIN,
			ID_BOMB_DROP_TIMES,
			ID_ISHAVE_BOMB,
			ID_BOMB_POSX,
			ID_BOMB_POSY,
			ID_BOMB_TYPE,
			ID_ISHAVE_DROPICEBALL,
			ID_ICEBALL_NUM,
			ID_ICEBALL_BEGIN,
			ID_DROPICEBALL_TYPE,
			ID_ISHAVE_ICEBALL,
			ID_ICEBALL_POSX,
			ID_ICEBALL_POSY,
			ID_ICEBALL_TYPE,
			ID_ISHAVE_DROPGLASSBALL,
			ID_GLASSBALL_NUM,
			ID_GLASSBALL_BEGIN,
			ID_ISHAVE_GLASSBALL,
			ID_GLASSBALL_POSX,
			ID_GLASSBALL_POSY,
			ID_ISHAVE_ICE,
			ID_ICE_TYE,
			ID_ICE_POSX,
			ID_ICE_POSY,
			ID_ISHAVE_JELLY,
			ID_JELLY_TYE,
			ID_JELLY_POSX,
			ID_JELLY_POSY,
			ID_ISHAVE_FIREWALL,
			ID_FIREWALL_POSX,
			ID_FIREWALL_POSY,
			ID_ISHAVE_DROPFIREBALL,
			ID_FIREBALL_NUM,
			ID_ISHAVE_PUTFIREBALL,
			ID_FIREBALL_POSX,
			ID_FIREBALL_POSY,
			ID_TIME,
			ID_PASS_TYPE,
			ID_PARAM,
			ID_SCORE1,
			ID_SCORE2,
			ID_SCORE3,
			ID_BALL_NEWPLAYER,
			ID_MONSTER_GUIDE,
			ID_GUIDE_INFO,
			MAX_RECORD
		};
		public const string TAB_FILE_DATA = "fuben_city.txt";

		public string GetInstanceFile(){
			return TAB_FILE_DATA;
		}
		/// <summary>
		/// Fields are declared in an order unrelated to the column order. The enum index used in
		/// SerializableTable alone decides which column fills which field.
		/// </summary>
		private string m_Barrier = default(string);
		private int m_PosX = default(int);
		private int m_PosY = default(int);
		private string m_BallEnter = default(string);
		private string m_BallNewplayer = default(string);
		private int m_BalldropType = default(int);
		private int m_BombBegin = default(int);
		private string m_BombColor = default(string);
		private string m_BombDropTimes = default(string);
		private int m_BombNum = default(int);
		private string m_BombPosX = default(string);
		private string m_BombPosY = default(string);
		private string m_BombType = default(string);
		private string m_DropiceballType = default(string);
		private int m_FireballNum = default(int);
		private string m_FireballPosX = default(string);
		private string m_FireballPosY = default(string);
		private string m_FirewallPosX = default(string);
		private string m_FirewallPosY = default(string);
		private int m_GlassballBegin = default(int);
		private int m_GlassballNum = default(int);
		private string m_GlassballPosX = default(string);
		private string m_GlassballPosY = default(string);
		private string m_GravityBalltype = default(string);
		private string m_GravityPosX = default(string);
		private string m_GravityPosY = default(string);
		private string m_GuideInfo = default(string);
		private string m_IcePosX = default(string);
		private string m_IcePosY = default(string);
		private string m_IceTye = default(string);
		private int m_IceballBegin = default(int);
		private int m_IceballNum = default(int);
		private string m_IceballPosX = default(string);
		private string m_IceballPosY = default(string);
		private string m_IceballType = default(string);
		private int m_IshaveBomb = default(int);
		private int m_IshaveDropbomb = default(int);
		private int m_IshaveDropfireball = default(int);
		private int m_IshaveDropglassball = default(int);
		private int m_IshaveDropiceball = default(int);
		private int m_IshaveFirewall = default(int);
		private int m_IshaveGlassball = default(int);
		private int m_IshaveIce = default(int);
		private int m_IshaveIceball = default(int);
		private int m_IshaveJelly = default(int);
		private int m_IshavePutfireball = default(int);
		private string m_JellyPosX = default(string);
		private string m_JellyPosY = default(string);
		private string m_JellyTye = default(string);
		private string m_MonsterGuide = default(string);
		private int m_Param = default(int);
		private string m_PassType = default(string);
		private string m_Resource = default(string);
		private int m_Time = default(int);
		/// <summary>
		/// Three score slots, filled from ID_SCORE1, ID_SCORE2 and ID_SCORE3 in that order and read
		/// only through GetScorebyIndex.
		/// </summary>
		private int[] m_Score = new int[3];
		public string Barrier {
			get{ return m_Barrier; }
		}
		public int PosX {
			get{ return m_PosX; }
		}
		public int PosY {
			get{ return m_PosY; }
		}
		public string BallEnter {
			get{ return m_BallEnter; }
		}
		public string BallNewplayer {
			get{ return m_BallNewplayer; }
		}
		public int BalldropType {
			get{ return m_BalldropType; }
		}
		public int BombBegin {
			get{ return m_BombBegin; }
		}
		public string BombColor {
			get{ return m_BombColor; }
		}
		public string BombDropTimes {
			get{ return m_BombDropTimes; }
		}
		public int BombNum {
			get{ return m_BombNum; }
		}
		public string BombPosX {
			get{ return m_BombPosX; }
		}
		public string BombPosY {
			get{ return m_BombPosY; }
		}
		public string BombType {
			get{ return m_BombType; }
		}
		public string DropiceballType {
			get{ return m_DropiceballType; }
		}
		public int FireballNum {
			get{ return m_FireballNum; }
		}
		public string FireballPosX {
			get{ return m_FireballPosX; }
		}
		public string FireballPosY {
			get{ return m_FireballPosY; }
		}
		public string FirewallPosX {
			get{ return m_FirewallPosX; }
		}
		public string FirewallPosY {
			get{ return m_FirewallPosY; }
		}
		public int GlassballBegin {
			get{ return m_GlassballBegin; }
		}
		public int GlassballNum {
			get{ return m_GlassballNum; }
		}
		public string GlassballPosX {
			get{ return m_GlassballPosX; }
		}
		public string GlassballPosY {
			get{ return m_GlassballPosY; }
		}
		public string GravityBalltype {
			get{ return m_GravityBalltype; }
		}
		public string GravityPosX {
			get{ return m_GravityPosX; }
		}
		public string GravityPosY {
			get{ return m_GravityPosY; }
		}
		public string GuideInfo {
			get{ return m_GuideInfo; }
		}
		public string IcePosX {
			get{ return m_IcePosX; }
		}
		public string IcePosY {
			get{ return m_IcePosY; }
		}
		public string IceTye {
			get{ return m_IceTye; }
		}
		public int IceballBegin {
			get{ return m_IceballBegin; }
		}
		public int IceballNum {
			get{ return m_IceballNum; }
		}
		public string IceballPosX {
			get{ return m_IceballPosX; }
		}
		public string IceballPosY {
			get{ return m_IceballPosY; }
		}
		public string IceballType {
			get{ return m_IceballType; }
		}
		public int IshaveBomb {
			get{ return m_IshaveBomb; }
		}
		public int IshaveDropbomb {
			get{ return m_IshaveDropbomb; }
		}
		public int IshaveDropfireball {
			get{ return m_IshaveDropfireball; }
		}
		public int IshaveDropglassball {
			get{ return m_IshaveDropglassball; }
		}
		public int IshaveDropiceball {
			get{ return m_IshaveDropiceball; }
		}
		public int IshaveFirewall {
			get{ return m_IshaveFirewall; }
		}
		public int IshaveGlassball {
			get{ return m_IshaveGlassball; }
		}
		public int IshaveIce {
			get{ return m_IshaveIce; }
		}
		public int IshaveIceball {
			get{ return m_IshaveIceball; }
		}
		public int IshaveJelly {
			get{ return m_IshaveJelly; }
		}
		public int IshavePutfireball {
			get{ return m_IshavePutfireball; }
		}
		public string JellyPosX {
			get{ return m_JellyPosX; }
		}
		public string JellyPosY {
			get{ return m_JellyPosY; }
		}
		public string JellyTye {
			get{ return m_JellyTye; }
		}
		public string MonsterGuide {
			get{ return m_MonsterGuide; }
		}
		public int Param {
			get{ return m_Param; }
		}
		public string PassType {
			get{ return m_PassType; }
		}
		public string Resource {
			get{ return m_Resource; }
		}
		/// <summary>
		/// Index 0 returns the ID_SCORE1 value and index 2 the ID_SCORE3 value. Any index below 0
		/// or above 2, for example 3, returns -1 instead of throwing.
		/// </summary>
		public int GetScorebyIndex(int idx){
			if(idx>=0 && idx < 3)
				return m_Score[idx];
			return -1;
		}
		public int Time {
			get{ return m_Time; }
		}
		
		/// <summary>
		/// Returns true or throws; false never reaches the caller.
		/// </summary>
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
			// A null or empty key fails the whole row before its values are looked at.
			if(string.IsNullOrEmpty(skey))
				throw TableException.ErrorReader("Read File{0} as key is Empty Fail!!!",GetInstanceFile());
			// Guards the fixed column mapping: a row with 56 or 58 values throws with both sizes
			// in the message rather than shifting fields.
			if (valuesList.Count != (int)_ID.MAX_RECORD)
				throw TableException.ErrorReader("Load {0} error as CodeSize:{1} not Equal DataSize:{2}",GetInstanceFile(),_ID.MAX_RECORD,valuesList.Count);
			// A non-integer key throws FormatException. The integer form is the Hashtable key
			// callers look records up by.
			int keyName = System.Convert.ToInt32(skey);
			Tab_FubenCity newtab = new Tab_FubenCity();
			// String columns are stored as given. An entry that is not a string becomes null
			// through `as string`.
			newtab.m_Barrier = valuesList[(int)_ID.ID_BARRIER] as string;
			// Map position is parsed to int here, unlike the gravity, bomb and other object
			// positions below, which stay strings.
			newtab.m_PosX = System.Convert.ToInt32(valuesList[(int)_ID.ID_POSX] as string);
			newtab.m_PosY = System.Convert.ToInt32(valuesList[(int)_ID.ID_POSY] as string);
			newtab.m_BallEnter = valuesList[(int)_ID.ID_BALL_ENTER] as string;
			newtab.m_BallNewplayer = valuesList[(int)_ID.ID_BALL_NEWPLAYER] as string;
			// Convert.ToInt32 on a null string returns 0, so a non-string entry in a numeric
			// column reads as 0. Non-numeric text throws FormatException and stops the load.
			newtab.m_BalldropType = System.Convert.ToInt32(valuesList[(int)_ID.ID_BALLDROP_TYPE] as string);
			newtab.m_BombBegin = System.Convert.ToInt32(valuesList[(int)_ID.ID_BOMB_BEGIN] as string);
			newtab.m_BombColor = valuesList[(int)_ID.ID_BOMB_COLOR] as string;
			newtab.m_BombDropTimes = valuesList[(int)_ID.ID_BOMB_DROP_TIMES] as string;
			newtab.m_BombNum = System.Convert.ToInt32(valuesList[(int)_ID.ID_BOMB_NUM] as string);
			newtab.m_BombPosX = valuesList[(int)_ID.ID_BOMB_POSX] as string;
			newtab.m_BombPosY = valuesList[(int)_ID.ID_BOMB_POSY] as string;
			newtab.m_BombType = valuesList[(int)_ID.ID_BOMB_TYPE] as string;
			newtab.m_DropiceballType = valuesList[(int)_ID.ID_DROPICEBALL_TYPE] as string;
			newtab.m_FireballNum = System.Convert.ToInt32(valuesList[(int)_ID.ID_FIREBALL_NUM] as string);
			newtab.m_FireballPosX = valuesList[(int)_ID.ID_FIREBALL_POSX] as string;
			newtab.m_FireballPosY = valuesList[(int)_ID.ID_FIREBALL_POSY] as string;
			newtab.m_FirewallPosX = valuesList[(int)_ID.ID_FIREWALL_POSX] as string;
			newtab.m_FirewallPosY = valuesList[(int)_ID.ID_FIREWALL_POSY] as string;
			newtab.m_GlassballBegin = System.Convert.ToInt32(valuesList[(int)_ID.ID_GLASSBALL_BEGIN] as string);
			newtab.m_GlassballNum = System.Convert.ToInt32(valuesList[(int)_ID.ID_GLASSBALL_NUM] as string);
			newtab.m_GlassballPosX = valuesList[(int)_ID.ID_GLASSBALL_POSX] as string;
			newtab.m_GlassballPosY = valuesList[(int)_ID.ID_GLASSBALL_POSY] as string;
			newtab.m_GravityBalltype = valuesList[(int)_ID.ID_GRAVITY_BALLTYPE] as string;
			newtab.m_GravityPosX = valuesList[(int)_ID.ID_GRAVITY_POSX] as string;
			newtab.m_GravityPosY = valuesList[(int)_ID.ID_GRAVITY_POSY] as string;
			newtab.m_GuideInfo = valuesList[(int)_ID.ID_GUIDE_INFO] as string;
			newtab.m_IcePosX = valuesList[(int)_ID.ID_ICE_POSX] as string;
			newtab.m_IcePosY = valuesList[(int)_ID.ID_ICE_POSY] as string;
			newtab.m_IceTye = valuesList[(int)_ID.ID_ICE_TYE] as string;
			newtab.m_IceballBegin = System.Convert.ToInt32(valuesList[(int)_ID.ID_ICEBALL_BEGIN] as string);
			newtab.m_IceballNum = System.Convert.ToInt32(valuesList[(int)_ID.ID_ICEBALL_NUM] as string);
			newtab.m_IceballPosX = valuesList[(int)_ID.ID_ICEBALL_POSX] as string;
			newtab.m_IceballPosY = valuesList[(int)_ID.ID_ICEBALL_POSY] as string;
			newtab.m_IceballType = valuesList[(int)_ID.ID_ICEBALL_TYPE] as string;
			// The Ishave columns are stored as plain ints, not booleans, so callers see whatever
			// integer the file holds.
			newtab.m_IshaveBomb = System.Convert.ToInt32(valuesList[(int)_ID.ID_ISHAVE_BOMB] as string);
			newtab.m_IshaveDropbomb = System.Convert.ToInt32(valuesList[(int)_ID.ID_ISHAVE_DROPBOMB] as string);
			newtab.m_IshaveDropfireball = System.Convert.ToInt32(valuesList[(int)_ID.ID_ISHAVE_DROPFIREBALL] as string);
			newtab.m_IshaveDropglassball = System.Convert.ToInt32(valuesList[(int)_ID.ID_ISHAVE_DROPGLASSBALL] as string);
			newtab.m_IshaveDropiceball = System.Convert.ToInt32(valuesList[(int)_ID.ID_ISHAVE_DROPICEBALL] as string);
			newtab.m_IshaveFirewall = System.Convert.ToInt32(valuesList[(int)_ID.ID_ISHAVE_FIREWALL] as string);
			newtab.m_IshaveGlassball = System.Convert.ToInt32(valuesList[(int)_ID.ID_ISHAVE_GLASSBALL] as string);
			newtab.m_IshaveIce = System.Convert.ToInt32(valuesList[(int)_ID.ID_ISHAVE_ICE] as string);
			newtab.m_IshaveIceball = System.Convert.ToInt32(valuesList[(int)_ID.ID_ISHAVE_ICEBALL] as string);
			newtab.m_IshaveJelly = System.Convert.ToInt32(valuesList[(int)_ID.ID_ISHAVE_JELLY] as string);
			newtab.m_IshavePutfireball = System.Convert.ToInt32(valuesList[(int)_ID.ID_ISHAVE_PUTFIREBALL] as string);
			newtab.m_JellyPosX = valuesList[(int)_ID.ID_JELLY_POSX] as string;
			newtab.m_JellyPosY = valuesList[(int)_ID.ID_JELLY_POSY] as string;
			newtab.m_JellyTye = valuesList[(int)_ID.ID_JELLY_TYE] as string;
			newtab.m_MonsterGuide = valuesList[(int)_ID.ID_MONSTER_GUIDE] as string;
			newtab.m_Param = System.Convert.ToInt32(valuesList[(int)_ID.ID_PARAM] as string);
			newtab.m_PassType = valuesList[(int)_ID.ID_PASS_TYPE] as string;
			newtab.m_Resource = valuesList[(int)_ID.ID_RESOURCE] as string;
			// Score columns 51, 52 and 53 land in slots 0, 1 and 2.
			newtab.m_Score[0] = System.Convert.ToInt32(valuesList[(int)_ID.ID_SCORE1] as string);
			newtab.m_Score[1] = System.Convert.ToInt32(valuesList[(int)_ID.ID_SCORE2] as string);
			newtab.m_Score[2] = System.Convert.ToInt32(valuesList[(int)_ID.ID_SCORE3] as string);
			newtab.m_Time = System.Convert.ToInt32(valuesList[(int)_ID.ID_TIME] as string);
			// A duplicate key throws ArgumentException. Records added by earlier calls stay in
			// _hash.
			_hash.Add(keyName, newtab);
		}
	}
}
