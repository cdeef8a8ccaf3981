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
		
		// Resources.Load takes a path relative to a Resources folder, without extension. Any
		// failure, including a missing asset, is logged and returns the rows read so far, possibly
		// none.
		List<string[]> csvList = new List<string[]>();
		
		try{
			// ios배포시 읽을 수 없어 변경
			TextAsset csv = Resources.Load(path) as TextAsset;
			
			Stream fin = new MemoryStream(csv.bytes);
			
			using( StreamReader r = new StreamReader(fin) )
			{
				string aLine;  // Stores read line
				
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
	
	static public bool IsPlayerSameFloor( Vector3 playerPos, Vector3 objectPos )
	{
		// Only stages 1 and 7 have floor bands; every other stage counts as the same floor. Both y
		// values must lie in one band, so heights in a gap (e.g. 4.2 on stage 1) never match.
		if( MonoSingleton<SceneDataManager>.instance.GetStage() != 1 && MonoSingleton<SceneDataManager>.instance.GetStage() != 7 )
		{
			return true;
		}
		
		// 층별 체크, 에상라운드싱 1층
		if( MonoSingleton<SceneDataManager>.instance.GetStage() == 1)
		{
			if( playerPos.y >= -0.06032759f && playerPos.y <= 4.192296f)
			{
				if( objectPos.y >= -0.06032759f && objectPos.y <= 4.192296f)
				{
					return true;	
				}
				
			}else if( playerPos.y >= 4.278823f && playerPos.y <= 11.011f )
			{
				if( objectPos.y >= 4.278823f && objectPos.y <= 11.011f )
				{
					return true;	
				}
			}
		}
		// 층별 체크, 어빌리티(우지계단) 1층
		if( MonoSingleton<SceneDataManager>.instance.GetStage() == 7)
		{
			
			// 1층
			if( playerPos.y >= -13.9755f && playerPos.y <= -9.526057f)
			{
				if( objectPos.y >= -13.9755f && objectPos.y <= -9.526057f)
				{
					return true;	
				}
				
			}else if( playerPos.y >= -8.89506f && playerPos.y <= -3.935106f )
			{
				if( objectPos.y >= -8.89506f && objectPos.y <= -3.935106f )
				{
					return true;	
				}
			// 2층
			}else if( playerPos.y >= -3.666324f && playerPos.y <= 1.226363f )
			{
				if( objectPos.y >= -3.666324f && objectPos.y <= 1.226363f )
				{
					return true;	
				}
			}else if( playerPos.y >= 1.495257f && playerPos.y <= 6.470576f )
			{
				if( objectPos.y >= 1.495257f && objectPos.y <= 6.470576f )
				{
					return true;	
				}
			// 3층
			}else if( playerPos.y >= 6.738727f && playerPos.y <= 11.71213f )
			{
				if( objectPos.y >= 6.738727f && objectPos.y <= 11.71213f )
				{
					return true;	
				}
				
			}else if( playerPos.y >= 12.39974f && playerPos.y <= 20f )
			{
				if( objectPos.y >= 12.39974f && objectPos.y <= 20f )
				{
					return true;	
				}
			}
		}
		
		return false;
	}
}
