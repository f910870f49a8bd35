/*
 * Loads UI text rows once, on first use of the class, and indexes them by integer id; each row
 * holds thirteen string fields, one per language name. GetData returns a row or null, and Hotfix
 * patches the shared dictionary.
 */
using System.Collections.Generic;
namespace GameData
{
    /// <summary>
    ///  注释 : UI_Language_Data
    /// </summary>
	public static class UI_Language_Data
    {
        /// <summary>
        /// Nothing here chooses a language. A caller reads the field it needs, as in
        /// GetData(id).French, which throws if GetData returned null.
        /// </summary>
        public class Meta
        {
            public int id;
            public string English;
            public string ChineseSimplified;
            public string ChineseTraditional;
            public string French;
            public string Italian;
            public string German;
            public string Spanish;
            public string Japanese;
            public string Korean;
            public string Portugese;
            public string Russian;
            public string Arabic;
            public string Thai;
        }

        static List<Meta> datas = new List<Meta>();
        static Dictionary<int, Meta> dataMap = new Dictionary<int, Meta>();

        public static List<string> dataIdList = new List<string>() { "id" };


        static UI_Language_Data()
        {
            // Static initializers have already set datas and dataMap to empty collections; both
            // are replaced here.
            datas = GameDataParser.Unpack<Meta>(typeof(UI_Language_Data));
            dataMap = GameDataParser.CreateSingleKeyMap(datas, dataIdList);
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

            Meta outMeta = null;
            if (dataMap.TryGetValue(id, out outMeta))
            {
                return outMeta;
            }
            return null;
        }

        public static void Hotfix(byte[] binData, List<string> deleteKeys)
        {
            GameDataHotfix.HotfixSingleKeyMap(dataMap, dataIdList, binData, deleteKeys);
        }
    }
}
