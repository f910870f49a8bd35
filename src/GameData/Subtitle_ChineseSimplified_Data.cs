// *************************************************************
//  DO NOT EDIT
//  Subtitle_ChineseSimplified代码生成工具自动创建
//  Created:    2021-9-2
// *************************************************************

using System.Collections.Generic;
using UnityEngine.UI;

namespace GameData
{
public static class Subtitle_ChineseSimplified_Data
{

	public class Meta
	{
	
		public int id;

		public string chapter;

		public string stageName;

		public List<string> startSubtitles;

		public List<float> startSubtitlesTime;

		public List<string> endSubtitles;

		public List<float> endSubtitlesTime;

	}

	
	private static List<Meta> datas = new List<Meta>();
	private static Dictionary<int, Meta> dataMap = new Dictionary<int, Meta>();
	public static List<string> dataIdList = new List<string>{"id"};
	
	static Subtitle_ChineseSimplified_Data()
	{
		datas = GameDataParser.Unpack<Meta>(typeof(Subtitle_ChineseSimplified_Data));
		dataMap = GameDataParser.CreateSingleKeyMap<Meta>(datas, dataIdList);
	}

	public static Dictionary<int, Meta> GetDataMap()
	{
		return dataMap;
	}
	
	public static Meta GetData(int id)
	{
		if (dataMap == null)
		{
			return null;
		}

		Meta outValue = null;
		if (dataMap.TryGetValue(id, out outValue))
		{
			return outValue;
		}

		return null;
	}
	
	public static void Hotfix(byte[] binData, List<string> deleteKeys)
	{
		GameDataHotfix.HotfixSingleKeyMap<Meta>(dataMap, dataIdList, binData, deleteKeys);
	}

}

}
