/*
 * Tests the stage tables and helpers of FMDefines and GlobalUtil. Each stage in difficulty order
 * must turn into a name and back into the same number, and GetNextStageNumber must step along that
 * order. parseCSV must read a real table and give an empty list for a missing one.
 * IsPlayerSameFloor must compare heights using the floor bands of the current stage, which is set
 * through SceneDataManager.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DefinesTests : GameTest
{
	[Fact]
	public void StageNamesAndNumbersMapBothWays()
	{
		foreach (FMDefines.STAGE_INDEX stage in FMDefines.GetStageListByDiffcultOrder())
			Assert.Equal((int)stage, FMDefines.GetStageNumber(FMDefines.GetStageName((int)stage)));

		// Alongside the round trip, the alternate spellings "RuinBuilding" and "Ruincity" must
		// still map to their stages, an unknown name gives 0, and NONE_2 has no name.
		Assert.Equal((int)FMDefines.STAGE_INDEX.BUILDING, FMDefines.GetStageNumber("RuinBuilding"));
		Assert.Equal((int)FMDefines.STAGE_INDEX.RUINCITY, FMDefines.GetStageNumber("Ruincity"));
		Assert.Equal(0, FMDefines.GetStageNumber("Moon Base"));
		Assert.Equal(string.Empty, FMDefines.GetStageName((int)FMDefines.STAGE_INDEX.NONE_2));
	}

	[Fact]
	public void NextStageFollowsTheDifficultyOrder()
	{
		List<FMDefines.STAGE_INDEX> order = FMDefines.GetStageListByDiffcultOrder();
		Assert.Equal(10, order.Count);
		Assert.Equal(FMDefines.STAGE_INDEX.DAMAGED_HOUSE, order[0]);
		Assert.Equal(FMDefines.STAGE_INDEX.RUINCITY, order[9]);

		Assert.Equal(2, FMDefines.GetNextStageNumber((int)FMDefines.STAGE_INDEX.DAMAGED_HOUSE));
		Assert.Equal(3, FMDefines.GetNextStageNumber((int)FMDefines.STAGE_INDEX.WAREHOUSE));
		// The last stage in the order gives back 10, and a number of 0 gives 0, so neither call
		// steps past the list.
		Assert.Equal(10, FMDefines.GetNextStageNumber((int)FMDefines.STAGE_INDEX.RUINCITY));
		Assert.Equal(0, FMDefines.GetNextStageNumber(0));
	}

	[Fact]
	public void ParseCsvReadsRowsAndGivesNoneForAMissingPath()
	{
		List<string[]> rows = GlobalUtil.parseCSV(CsvPath);
		Assert.NotEmpty(rows);
		Assert.True(rows[0].Length > 1);

		// A path with no table behind it yields an empty list rather than an exception.
		Assert.Empty(GlobalUtil.parseCSV("Tables/NoSuchTable"));
	}

	[Fact]
	public void SameFloorUsesTheBandsOfStagesOneAndSeven()
	{
		SceneDataManager scene = MonoSingleton<SceneDataManager>.instance;
		scene.SetStage(1, 1);
		Assert.True(GlobalUtil.IsPlayerSameFloor(new Vector3(0, 1, 0), new Vector3(5, 3, 5)));
		Assert.False(GlobalUtil.IsPlayerSameFloor(new Vector3(0, 1, 0), new Vector3(0, 6, 0)));
		// Equal heights of 4.2 still count as different floors on stage 1, so a height lying
		// outside that stage's bands matches nothing, not even itself.
		Assert.False(GlobalUtil.IsPlayerSameFloor(new Vector3(0, 4.2f, 0), new Vector3(0, 4.2f, 0)));

		scene.SetStage(7, 1);
		Assert.True(GlobalUtil.IsPlayerSameFloor(new Vector3(0, 15, 0), new Vector3(0, 19, 0)));
		Assert.False(GlobalUtil.IsPlayerSameFloor(new Vector3(0, -10, 0), new Vector3(0, 0, 0)));

		scene.SetStage(3, 1);
		// Stage 3 has no bands here, so even heights of -10 and 15 count as one floor.
		Assert.True(GlobalUtil.IsPlayerSameFloor(new Vector3(0, -10, 0), new Vector3(0, 15, 0)));
	}

	private const string CsvPath = "CSV/ExpLevel";
}
