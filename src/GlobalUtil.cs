/*
 * Static helpers that read comma-separated rows from a Resources text asset and decide whether the
 * player and an object stand on the same floor band in the stages that have several floors.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class GlobalUtil : MonoBehaviour {
	
	/// <summary>
	///  csv 읽기
	/// </summary>
	/// <returns>The csv.</returns>
	/// <param name="path">Path.</param>
	public static List<string[]> parseCSV(string path)
	{
		
		// Errors never propagate: on any exception, for example a missing asset leaving csv null,
		// the error is logged and the rows read so far are returned, possibly none.
		List<string[]> csvList = new List<string[]>();
		
		try{
			// ios배포시 읽을 수 없어 변경
			TextAsset csv = Resources.Load(path) as TextAsset;
			
			Stream fin = new MemoryStream(csv.bytes);
			
			using( StreamReader r = new StreamReader(fin) )
			{
				string aLine;  // Stores read line
				
				// Each line is split on every comma with no quote handling, so "a,b,,c" gives four
				// fields, one of them empty, and rows may differ in length.
				while((aLine = r.ReadLine()) != null)
				{
				 // seperate csv values into array
					string[] valTab = aLine.Split(',');
				    csvList.Add(valTab);
				}
			}
		}catch(System.Exception e)
		{
			Debug.LogError("csv parse Error"+e.ToString());	
		}
		
		return csvList;
	}
	
	/// <summary>
	/// Only stages 1 and 7 are split into floors; any other stage returns true. In a split stage,
	/// the player's y selects the first band that contains it, and the object must lie in that same
	/// band; a player outside every band gets false.
	/// </summary>
	static public bool IsPlayerSameFloor( Vector3 playerPos, Vector3 objectPos )
	{
		if( MonoSingleton<SceneDataManager>.instance.GetStage() != 1 && MonoSingleton<SceneDataManager>.instance.GetStage() != 7 )
		{
			return true;
		}
		
		// 층별 체크, 에상라운드싱 1층
		if( MonoSingleton<SceneDataManager>.instance.GetStage() == 1)
		{
			if( playerPos.y >= FMDefines.STAGE_1_FLOOR_1_MIN && playerPos.y <= FMDefines.STAGE_1_FLOOR_1_MAX)
			{
				if( objectPos.y >= FMDefines.STAGE_1_FLOOR_1_MIN && objectPos.y <= FMDefines.STAGE_1_FLOOR_1_MAX)
				{
					return true;	
				}
				
			}else if( playerPos.y >= FMDefines.STAGE_1_FLOOR_2_MIN && playerPos.y <= FMDefines.STAGE_1_FLOOR_2_MAX )
			{
				if( objectPos.y >= FMDefines.STAGE_1_FLOOR_2_MIN && objectPos.y <= FMDefines.STAGE_1_FLOOR_2_MAX )
				{
					return true;	
				}
			}
		}
		// 층별 체크, 어빌리티(우지계단) 1층
		if( MonoSingleton<SceneDataManager>.instance.GetStage() == 7)
		{
			
			// 1층
			if( playerPos.y >= FMDefines.STAGE_7_FLOOR_1_MIN && playerPos.y <= FMDefines.STAGE_7_FLOOR_1_MAX)
			{
				if( objectPos.y >= FMDefines.STAGE_7_FLOOR_1_MIN && objectPos.y <= FMDefines.STAGE_7_FLOOR_1_MAX)
				{
					return true;	
				}
				
			}else if( playerPos.y >= FMDefines.STAGE_7_FLOOR_2_MIN && playerPos.y <= FMDefines.STAGE_7_FLOOR_2_MAX )
			{
				if( objectPos.y >= FMDefines.STAGE_7_FLOOR_2_MIN && objectPos.y <= FMDefines.STAGE_7_FLOOR_2_MAX )
				{
					return true;	
				}
			// 2층
			}else if( playerPos.y >= FMDefines.STAGE_7_FLOOR_3_MIN && playerPos.y <= FMDefines.STAGE_7_FLOOR_3_MAX )
			{
				if( objectPos.y >= FMDefines.STAGE_7_FLOOR_3_MIN && objectPos.y <= FMDefines.STAGE_7_FLOOR_3_MAX )
				{
					return true;	
				}
			}else if( playerPos.y >= FMDefines.STAGE_7_FLOOR_4_MIN && playerPos.y <= FMDefines.STAGE_7_FLOOR_4_MAX )
			{
				if( objectPos.y >= FMDefines.STAGE_7_FLOOR_4_MIN && objectPos.y <= FMDefines.STAGE_7_FLOOR_4_MAX )
				{
					return true;	
				}
			// 3층
			}else if( playerPos.y >= FMDefines.STAGE_7_FLOOR_5_MIN && playerPos.y <= FMDefines.STAGE_7_FLOOR_5_MAX )
			{
				if( objectPos.y >= FMDefines.STAGE_7_FLOOR_5_MIN && objectPos.y <= FMDefines.STAGE_7_FLOOR_5_MAX )
				{
					return true;	
				}
				
			}else if( playerPos.y >= FMDefines.STAGE_7_FLOOR_6_MIN && playerPos.y <= FMDefines.STAGE_7_FLOOR_6_MAX )
			{
				if( objectPos.y >= FMDefines.STAGE_7_FLOOR_6_MIN && objectPos.y <= FMDefines.STAGE_7_FLOOR_6_MAX )
				{
					return true;	
				}
			}
		}
		
		return false;
	}
}
