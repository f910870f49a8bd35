// *************************************************************
//  DO NOT EDIT
//  KeyPoint代码生成工具自动创建
//  Created:    2021-9-1
// *************************************************************
using System.Collections.Generic;
using MsgPack.Serialization;
using UnityEngine.UI;

namespace GameData
{
	public static class KeyPoint_Data
	{
	
	    public class Meta
	    {
	    
			public int id;

			public int levelId;

			public int stepId;

			public List<int> preId;

			public List<int> preMechanismId;

			public List<List<int>> preState;

			public List<float> position_A;

			public List<float> position_B;

			public List<float> position_C;

			public float down_up_ratio;

			public float left_up_ratio;

			public float right_up_ratio;

			public float positionRange;

			public float positionTrigger;

			public float rotationRange;

			public float rotationTrigger;

			public List<float> triggerLogoPosition;

	    }

		
		private static List<Meta> datas = new List<Meta>();
		private static Dictionary<int, Meta> dataMap = new Dictionary<int, Meta>();
		public static List<string> dataIdList = new List<string>{"id"};
		
		static KeyPoint_Data()
		{
			datas = GameDataParser.Unpack<Meta>(typeof(KeyPoint_Data));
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
