/*
 * Collects integer constants used as fixed counts and maximum array lengths for table data. Being
 * const, each value is compiled into the code that reads it, so a change takes effect only in code
 * rebuilt against it.
 */
namespace Framework.Data {

    internal class DataTableParamArrayMaxLengtgDefine {
		//植物:
		public const int PlantMaxElementNumber = 5;
		public const int MaxPlantResArrayNum = 5;
		
		public const int MaxExpandRuleNumber = 8;
		
	    public const int MaxMissionGainNumber = 3;
	
	    public const int MaxAvatarClothesNumber = 10;
	
	    public const int MaxAvatarResParamNumber = 10;
	
	    public const int MaxCharactorAvatarResNumber = 20;
	
	    public const int PlayerLevelUpIconNumber = 6;
	
	    public const int PlayerLevelUpRewardNumber = 3;
		
	    public const int SuitGroupNumber = 7;
	
	    public const int ClothCompoundMaterialNumber = 3;
		
	    public const int SuitPreFourClothNumber = 5;
		
		public const int DailyRewardMaxDay = 25;

        public const int FubenDropCount = 8;
	}
}
