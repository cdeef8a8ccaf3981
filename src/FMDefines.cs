/*
 * Holds static game constants and the stage table. STAGE_INDEX numbers the stages, and
 * GetStageNumber and GetStageName convert between display names and those numbers.
 * GetStageListByDiffcultOrder gives a fixed stage order, and GetNextStageNumber walks that order.
 * The NONE_ entries keep the numbering in place and have no name in either direction.
 */
using UnityEngine;
using System.Collections.Generic;
public class FMDefines : MonoBehaviour
{
    public const int BaseHP = 10;
    public const float BaseSpeed = 10f;
    public const float BaseRunSpeed = 1.125f;
    public const int BasePower = 10;
    public const float BaseExp = 0;
    public const float BaseScore = 0;
    public const float BaseRecoverySpeed = 1f;
    /// <summary>
    /// BaseRange equals MINRANGE, the low end of the 1400 to 3200 range.
    /// </summary>
    public const int BaseRange = 1400;
    public const int MINRANGE = 1400;
    public const int MAXRANGE = 3200;
    /// <summary>
    /// Each floor is a MIN and MAX pair. Within each stage the pairs ascend and do not overlap.
    /// </summary>
    public const float STAGE_1_FLOOR_1_MIN = -0.06032759f;
    public const float STAGE_1_FLOOR_1_MAX = 4.192296f;
    public const float STAGE_1_FLOOR_2_MIN = 4.278823f;
    public const float STAGE_1_FLOOR_2_MAX = 11.011f;
    public const float STAGE_7_FLOOR_1_MIN = -13.9755f;
    public const float STAGE_7_FLOOR_1_MAX = -9.526057f;
    public const float STAGE_7_FLOOR_2_MIN = -8.89506f;
    public const float STAGE_7_FLOOR_2_MAX = -3.935106f;
    public const float STAGE_7_FLOOR_3_MIN = -3.666324f;
    public const float STAGE_7_FLOOR_3_MAX = 1.226363f;
    public const float STAGE_7_FLOOR_4_MIN = 1.495257f;
    public const float STAGE_7_FLOOR_4_MAX = 6.470576f;
    public const float STAGE_7_FLOOR_5_MIN = 6.738727f;
    public const float STAGE_7_FLOOR_5_MAX = 11.71213f;
    public const float STAGE_7_FLOOR_6_MIN = 12.39974f;
    public const float STAGE_7_FLOOR_6_MAX = 20f;

    public const string ADMOB_IOS_KEY = "ADMOB_IOS_AD_UNIT_ID";
    public const string ADMOB_ANDROID_KEY = "ADMOB_ANDROID_AD_UNIT_ID";
    
   
    static Dictionary<string, int> ss;

    public enum STAGE_INDEX
    {
        NONE_0 =0,
        DAMAGED_HOUSE,
        NONE_2,
        SUBWAY,
        NONE_4,
        CASTLE,
        CHURCH,
        BUILDING,
        SEWER,
        HIGHWAY,
        BUNKER,
        WAREHOUSE,
        RUINCITY,
        /// <summary>
        /// MAX_COUNT comes right after RUINCITY (12), so it equals 13, the number of values before
        /// it.
        /// </summary>
        MAX_COUNT,
    }

    /// <summary>
    /// Matching is exact and case-sensitive. Two spellings each map to BUILDING and to RUINCITY,
    /// and any other string, null included, gives 0 (NONE_0).
    /// </summary>
    public static int GetStageNumber(string name)
    {
        switch (name)
        {
            case "Brick House":
                return (int)STAGE_INDEX.DAMAGED_HOUSE;
            case "Bunker":
                return (int)STAGE_INDEX.BUNKER;
            case "Subway":
                return (int)STAGE_INDEX.SUBWAY;
            case "RuinBuilding":
            case "Abandoned Building":
                return (int)STAGE_INDEX.BUILDING;
            case "Ruincity":
            case "Devastated City":
                return (int)STAGE_INDEX.RUINCITY;
            case "Highway":
                return (int)STAGE_INDEX.HIGHWAY;
            case "Church":
                return (int)STAGE_INDEX.CHURCH;
            case "Warehouse":
                return (int)STAGE_INDEX.WAREHOUSE;
            case "Sewer":
                return (int)STAGE_INDEX.SEWER;
            case "Castle":
                return (int)STAGE_INDEX.CASTLE;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Returns a 1-based position in the difficulty list, not a STAGE_INDEX value. For
    /// DAMAGED_HOUSE (1), the first pass counts 1 and finds the match, and the next pass counts 2
    /// and breaks, giving 2. RUINCITY, the last entry, and any number not in the list both run the
    /// whole list and give 10. NONE_0 returns 0 at once.
    /// </summary>
    public static int GetNextStageNumber(int iStageCount)
    {
        int iNextStageNum = (int)STAGE_INDEX.NONE_0;

        if (iStageCount == (int)STAGE_INDEX.NONE_0)
            return iNextStageNum;

        List<STAGE_INDEX> stageList = GetStageListByDiffcultOrder();

        bool bStart = false;
        foreach (STAGE_INDEX key in stageList)
        {
            iNextStageNum ++;

            if (bStart)
                break;

            if ((int)key == iStageCount)
                bStart = true;
        }

        if (stageList.Count < iNextStageNum)
            iNextStageNum = stageList.Count;
            

        return iNextStageNum;
    }
	/// <summary>
	/// Reverses GetStageNumber for real stages. BUILDING and RUINCITY return the second of their
	/// two accepted names, and numbers without a stage return an empty string.
	/// </summary>
	public static string GetStageName(int number)
	{
        switch (number)
		{
            case (int)STAGE_INDEX.DAMAGED_HOUSE:
				return "Brick House";
            case (int)STAGE_INDEX.BUNKER:
				return "Bunker";
            case (int)STAGE_INDEX.SUBWAY:
				return "Subway";
            case (int)STAGE_INDEX.CASTLE:
				return "Castle";
            case (int)STAGE_INDEX.CHURCH:
				return "Church";
            case (int)STAGE_INDEX.BUILDING:
				return "Abandoned Building";
            case (int)STAGE_INDEX.SEWER:
				return "Sewer";
            case (int)STAGE_INDEX.HIGHWAY:
				return "Highway";
            case (int)STAGE_INDEX.WAREHOUSE:
				return "Warehouse";
            case (int)STAGE_INDEX.RUINCITY:
				return "Devastated City";
			default:
				return string.Empty;
		}
	}

    /// <summary>
    /// Builds a new list on each call, so a caller may change it freely. It holds the ten real
    /// stages and leaves out the NONE_ entries.
    /// </summary>
    public static List<STAGE_INDEX> GetStageListByDiffcultOrder()
    {
        List<STAGE_INDEX> stageList = new List<STAGE_INDEX>();
        stageList.Add(STAGE_INDEX.DAMAGED_HOUSE);
        stageList.Add(STAGE_INDEX.WAREHOUSE);
        stageList.Add(STAGE_INDEX.BUNKER);
        stageList.Add(STAGE_INDEX.SEWER);
        stageList.Add(STAGE_INDEX.CASTLE);
        stageList.Add(STAGE_INDEX.CHURCH);
        stageList.Add(STAGE_INDEX.SUBWAY);
        stageList.Add(STAGE_INDEX.HIGHWAY);
        stageList.Add(STAGE_INDEX.BUILDING);
        stageList.Add(STAGE_INDEX.RUINCITY);

        return stageList;
    }
}
