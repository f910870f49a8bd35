// *************************************************************
//  DO NOT EDIT
//  Level代码生成工具自动创建
//  Created:    2021-9-1
// *************************************************************
using System.Collections.Generic;
using UnityEngine.UI;

namespace GameData
{
	public static class Level_Data
	{
	
	    public class Meta
	    {
	    
			public int id;

			public List<int> steps;

			public List<int> keyPoints;

			public List<int> mechanisms;

	    }

		
		private static List<Meta> datas = new List<Meta>();
		private static Dictionary<int, Meta> dataMap = new Dictionary<int, Meta>();
		public static List<string> dataIdList = new List<string>{"id"};
		
		static Level_Data()
		{
			datas = GameDataParser.Unpack<Meta>(typeof(Level_Data));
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
