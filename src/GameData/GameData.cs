/*
 * Loads MessagePack-encoded table files into lists of records, indexes them in dictionaries keyed
 * by integer fields read through reflection, and applies runtime patches to those dictionaries in
 * place. Unpack reads the file named after a table class and decodes records back to back until
 * the stream ends. The Create*Map methods then index the records by the fields named in
 * dataIdList. GameDataHotfix decodes a patch blob the same way, inserts or overwrites records by
 * key, then removes listed keys. RAW_DATA_PATH is shared static state, and table classes unpack in
 * their static constructors, so SetRawDataPath only takes effect for tables first touched after it
 * runs.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using System.Text;
using MsgPack.Serialization;

namespace GameData
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class DataId : Attribute
	{
		public string name { get; set; }
	}
	
	public class HotfixInfo
	{
		public string dataName;
		public byte[] newData;
		public List<string> deleteKeys;
	}
	
	public static class GameDataParser
	{
		public static string RAW_DATA_PATH = Application.streamingAssetsPath + "/BinData";

		private static SerializationContext msgpack_context = null;
		static GameDataParser()
		{
		    msgpack_context = new SerializationContext();
		    // Map mode encodes each record as field-name/value pairs, so decoded fields are
		    // matched to Meta fields by name, not by position.
		    msgpack_context.SerializationMethod = SerializationMethod.Map;
		    // Registers the primitive, list and dictionary element types that the Meta fields use
		    // with the serializer.
		    MessagePackSerializer.PrepareType<bool>();
		    MessagePackSerializer.PrepareType<Int32>();
			MessagePackSerializer.PrepareType<float>();
			MessagePackSerializer.PrepareType<Int16>();
			MessagePackSerializer.PrepareType<String>();
			MessagePackSerializer.PrepareCollectionType<Int32>();
			MessagePackSerializer.PrepareCollectionType<float>();
			MessagePackSerializer.PrepareDictionaryType<Int32, float>();
			MessagePackSerializer.PrepareDictionaryType<Int32, Int32>();
		}
		
		public static void SetRawDataPath(string path)
		{
		    RAW_DATA_PATH = path;
		}

		/// <summary>
		/// For example, RAW_DATA_PATH "D" and fileName "Level_Data" give "D/Level_Data.bin";
		/// callers pass the table class name, not the Meta name.
		/// </summary>
		static string GetFilePath(string fileName)
		{
			return string.Format("{0}/{1}.bin", RAW_DATA_PATH, fileName);
		}
		
		public static List<T> Unpack<T>(Type clsType)
		{
		    // The empty loop blocks the calling thread until the request completes, so the table
		    // is fully loaded when the static constructor returns.
		    WWW www = new WWW(GetFilePath(clsType.Name));
		    while (!www.isDone);
		    var datas = www.bytes;
		    www.Dispose();

		    return GameDataParser.Unpack<T>(datas);
		}

		// 一次解析一堆数据
		public static List<T> Unpack<T>(byte[] binData)
        {
			List<T> lst = new List<T>();
			MemoryStream idStream = new MemoryStream();
			idStream.Write(binData, 0, binData.Length);

			MessagePackSerializer.PrepareType<T>();
			MessagePackSerializer<T> msgpack = MessagePackSerializer.Get<T>(msgpack_context);
			idStream.Position = 0;
			// Records are stored concatenated with no count, so decoding continues until the
			// stream position reaches its length; an empty array yields an empty list.
			while (idStream.Position < idStream.Length)
			{
			    T cls = msgpack.Unpack(idStream);
			    lst.Add(cls);
			}
			return lst;
		}

		// 用id作为key，元数据作为value
		public static Dictionary<int, M> CreateSingleKeyMap<M>(List<M> metas, List<string> dataIdList)
		{
			// Only applies when dataIdList names exactly one field, and otherwise returns an empty
			// map. Add throws ArgumentException on a duplicate id.
			Dictionary<int, M> map = new Dictionary<int, M>();
			for (int i = 0; i < metas.Count; i++)
			{
				List<int> keyValueList = GetKeyValueList(metas[i], dataIdList);
				if(keyValueList.Count == 1) // 真·单键
				{
					map.Add(keyValueList[0], metas[i]);
				}
			}
			return map;
		}
		
		// 组合id作为key，元数据作为value
		public static Dictionary<string, M> CreateMultiKeyMap<M>(List<M> metas, List<string> dataIdList)
		{
			Dictionary<string, M> map = new Dictionary<string, M>();
			for (int i = 0; i < metas.Count; i++)
			{
				List<int> keyValueList = GetKeyValueList(metas[i], dataIdList);
				if(keyValueList.Count > 1) // 组合键
				{
					// The key values are joined with "_", so the fields 3 and 12 give the key
					// "3_12".
					string multiKey = GetMultiKey(keyValueList);
					map.Add(multiKey, metas[i]);
				}
			}
			return map;
		}
		
		// 用id当key，元数据列表作为value
		public static Dictionary<int, List<M>> CreateSinglePrimeKeyMap<M>(List<M> metas, List<string> dataIdList)
		{
			// Rows that share a key are collected into one list in file order instead of being
			// rejected as duplicates.
			Dictionary<int, List<M>> map = new Dictionary<int, List<M>>();
			for (int i = 0; i < metas.Count; i++)
			{
				List<int> keyValueList = GetKeyValueList(metas[i], dataIdList);
				if(keyValueList.Count == 1) // 真·单键
				{
					int key = keyValueList[0];
					if (!map.ContainsKey(key))
					{
						map[key] = new List<M>();
					}
					map[key].Add(metas[i]);
				}
			}
			return map;
		}
		
		// 用组合后id当key，元数据列表作为value
		public static Dictionary<string, List<M>> CreateMultiPrimeKeyMap<M>(List<M> metas, List<string> dataIdList)
		{
			Dictionary<string, List<M>> map = new Dictionary<string, List<M>>();
			for (int i = 0; i < metas.Count; i++)
			{
				List<int> keyValueList = GetKeyValueList(metas[i], dataIdList);
				if(keyValueList.Count > 1) // 组合键
				{
					string multiKey = GetMultiKey(keyValueList);
					if (!map.ContainsKey(multiKey))
					{
						map[multiKey] = new List<M>();
					}
					map[multiKey].Add(metas[i]);
				}
			}
			return map;
		}

		public static List<int> GetKeyValueList<T>(T obj, List<string> dataIdList)
		{
			Type type = typeof(T);
			List<int> keyValueList = new List<int>();
			for (int i = 0; i < dataIdList.Count; i++)
			{
				string keyName = dataIdList[i];
				// GetField without flags finds only public fields, and a missing name gives null
				// and then a NullReferenceException. The (int) cast unboxes, so a key field of
				// another type throws InvalidCastException.
				int keyValue = (int)type.GetField(keyName).GetValue(obj);
				keyValueList.Add(keyValue);
			}
			return keyValueList;
		}

		public static string GetMultiKey(List<int> keys)
		{
			StringBuilder multiKey = new StringBuilder();
			foreach (int keyId in keys)
			{
				multiKey = multiKey.Append(keyId.ToString()).Append("_");
			}
			// Drops the trailing "_". With an empty key list the length is zero, and Remove(-1, 1)
			// throws ArgumentOutOfRangeException.
			multiKey.Remove(multiKey.Length - 1, 1);
			return multiKey.ToString();
		}

		// 只解析一个数据
		public static T UnpackSingle<T>(Type clsType)
		{
			// Reads the file synchronously and decodes only the first record, using the default
			// serializer context instead of msgpack_context.
			byte[] data = File.ReadAllBytes(GetFilePath(clsType.Name));
			MemoryStream idStream = new MemoryStream();
			idStream.Write(data, 0, data.Length);

			MessagePackSerializer<T> msgpack = MessagePackSerializer.Get<T>();
			idStream.Position = 0;
			return msgpack.Unpack(idStream);
		}

		public static T GetValue<T>(object instance, string fieldName)
        {
			BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Instance;
			Type type = instance.GetType();
			// Only public instance fields are found, and the value is cast to T, so T must match
			// the field type.
			FieldInfo filedInfo = type.GetField(fieldName, bindingFlags);
			return (T)filedInfo.GetValue( instance );
		}

		public static T GetValue<T>(string className, int id, string fieldName)
        {
			// Resolves the table class by name inside the GameData namespace and calls its static
			// GetData. An id with no entry returns null, and instance.GetType() then throws.
			System.Type type = Type.GetType("GameData." + className);
		    MethodInfo methodInfo = type.GetMethod("GetData");
			object[] parameters = new object[]{id};
			// 调用指定数据类下GetData方法,并传入参数parameters(键值id)
			object instance = methodInfo.Invoke(null, parameters);
			return GetValue<T>(instance, fieldName);
		}
	}
	
	public static class GameDataHotfix
	{
		// 热更新一堆数据, 单键
		public static Dictionary<int, Meta> HotfixSingleKeyMap<Meta>(Dictionary<int, Meta> dataMap, List<string> dataIdList, byte[] binData, List<string> deleteKeys)
		{
			List<Meta> metas = GameDataParser.Unpack<Meta>(binData);

			// 处理新增和修改的数据
			for (int i = 0; i < metas.Count; i++)
			{
				// Only the first key field is used, even if dataIdList names more. Updates run
				// before deletions, so a key that is both patched and listed in deleteKeys ends up
				// removed.
				int key = GameDataParser.GetKeyValueList(metas[i], dataIdList)[0];
				dataMap[key] = metas[i];
			}
			
			// 处理删除的数据
			for (int i = 0; i < deleteKeys.Count; i++)
			{
				// Delete keys arrive as strings; int.Parse throws FormatException on text that is
				// not an integer.
				int key = int.Parse(deleteKeys[i]);
				if (dataMap.ContainsKey(key))
				{
					dataMap.Remove(key);
				}
			}
			return dataMap;
		}
		
		// 热更新一堆数据, 组合键
		public static Dictionary<string, Meta> HotfixMultiKeyMap<Meta>(Dictionary<string, Meta> dataMap, List<string> dataIdList, byte[] binData, List<string> deleteKeys)
		{
			List<Meta> metas = GameDataParser.Unpack<Meta>(binData);

			// 处理新增和修改的数据
			for (int i = 0; i < metas.Count; i++)
			{
				List<int> keyValueList = GameDataParser.GetKeyValueList(metas[i], dataIdList);
				// Keys are built with GetMultiKey, so deleteKeys must use the same "a_b" form to
				// match.
				string key = GameDataParser.GetMultiKey(keyValueList);
				dataMap[key] = metas[i];
			}
			
			// 处理删除的数据
			for (int i = 0; i < deleteKeys.Count; i++)
			{
				string key = deleteKeys[i];
				if (dataMap.ContainsKey(key))
				{
					dataMap.Remove(key);
				}
			}
			
			return dataMap;
		}
		
		// 热更新一堆数据, 单键(也允许首键相同的数据存在, 只处理删除的数据)
		public static Dictionary<int, List<Meta>> HotfixSinglePrimeKeyMap<Meta>(Dictionary<int, List<Meta>> dataMap, List<string> dataIdList, byte[] binData, List<string> deleteKeys)
		{
			// 处理删除的数据
			for (int i = 0; i < deleteKeys.Count; i++)
			{
				// Removing a key drops the whole list, including every row that shares that key.
				int key = int.Parse(deleteKeys[i]);
				if (dataMap.ContainsKey(key))
				{
					dataMap.Remove(key);
				}
			}
		
			return dataMap;
		}
		
		// 热更新一堆数据, 组合键(也允许首键相同的数据存在, 只处理删除的数据)
		public static Dictionary<string, List<Meta>> HotfixMultiPrimeKeyMap<Meta>(Dictionary<string, List<Meta>> dataMap, List<string> dataIdList, byte[] binData, List<string> deleteKeys)
        {
			// 处理删除的数据
			for (int i = 0; i < deleteKeys.Count; i++)
			{
				string key = deleteKeys[i];
				if (dataMap.ContainsKey(key))
				{
					dataMap.Remove(key);
				}
			}
			
			return dataMap;
		}
	}
}
