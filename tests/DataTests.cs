// Data tables and helpers, and progress and settings kept.
using System;
using System.Buffers;
using System.Collections.Generic;
using GameData;
using MessagePack;
using UnityEngine;
using Xunit;

public class DataTests : World
{
    // A Level_Data record in map mode: field names to values, in any order, unknown keys skipped.
    static void WriteLevel(ref MessagePackWriter w, int id, int[] steps)
    {
        // The count must match the three pairs written below, or a reader would take the next
        // record's keys as this record's.
        w.WriteMapHeader(3);
        w.Write("steps");
        w.WriteArrayHeader(steps.Length);
        foreach (int s in steps) w.Write(s);
        w.Write("unknown");
        w.Write("skipped");
        w.Write("id");
        w.Write(id);
    }

    static byte[] Levels(params int[] ids)
    {
        ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
        MessagePackWriter w = new MessagePackWriter(buffer);
        // Each record's steps are its id and the next number, so Levels(3, 7) gives steps 3, 4 and
        // then 7, 8.
        foreach (int id in ids) WriteLevel(ref w, id, new[] { id, id + 1 });
        // The writer buffers its output, and Flush commits it to the buffer; without it
        // WrittenSpan could come back short.
        w.Flush();
        return buffer.WrittenSpan.ToArray();
    }

    [Fact]
    public void UnpackReadsRecordsBackToBackByFieldName()
    {
        List<Level_Data.Meta> rows = GameDataParser.Unpack<Level_Data.Meta>(Levels(3, 7));

        Assert.Equal(2, rows.Count);
        Assert.Equal(7, rows[1].id);
        Assert.Equal(new List<int> { 7, 8 }, rows[1].steps);
        // No record writes keyPoints, so it keeps its default of null.
        Assert.Null(rows[0].keyPoints);

        byte[] bytes = Levels(3, 7);
        // Cutting the last two bytes leaves the second record's id pair incomplete, so reading
        // runs out of data partway through a record.
        Assert.ThrowsAny<Exception>(() => GameDataParser.Unpack<Level_Data.Meta>(bytes.AsSpan(0, bytes.Length - 2).ToArray()));
    }

    [Fact]
    public void HotfixAddsReplacesAndDeletesRows()
    {
        Dictionary<int, Level_Data.Meta> map = GameDataParser.CreateSingleKeyMap(
            GameDataParser.Unpack<Level_Data.Meta>(Levels(1, 2, 3)), Level_Data.dataIdList);

        // The patch brings rows 2 and 9 and deletes key 3, so the map that held 1, 2 and 3 ends
        // with 1, 2 and 9.
        GameDataHotfix.HotfixSingleKeyMap(map, Level_Data.dataIdList, Levels(2, 9), new List<string> { "3" });

        Assert.Equal(new[] { 1, 2, 9 }, new SortedSet<int>(map.Keys));
        Assert.Equal(new List<int> { 9, 10 }, map[9].steps);
        Assert.NotSame(map[1], map[2]);
    }

    [Fact]
    public void StoredCallbackRunsWithItsParameter()
    {
        string got = null;
        int slot = CallerFactory<string>.CreateInstance(s => got = s, "level 4");
        Caller<string> caller = CallerFactory<string>.GetInstance(slot);
        caller.func(caller.param);
        CallerFactory<string>.DestroyInstance(slot);

        Assert.Equal("level 4", got);
        // The slot freed by DestroyInstance is handed out again by the next CreateInstance.
        Assert.Equal(slot, CallerFactory<string>.CreateInstance(s => { }, "reused"));
    }

    [Fact]
    public void SavedProgressComesBackAfterARestart()
    {
        SaveLoadManager.Instance.RecLevel.Save(5);
        SaveLoadManager.Instance.Language.Save("French");
        // DlcRecLevel is never saved, so after the restart Load gives back the -1 passed as its
        // default.
        Assert.False(SaveLoadManager.Instance.DlcRecLevel.HasSavedValue());

        Restart();

        Assert.Equal(5, SaveLoadManager.Instance.RecLevel.Load());
        Assert.Equal("French", SaveLoadManager.Instance.Language.Load());
        Assert.Equal(-1, SaveLoadManager.Instance.DlcRecLevel.Load(-1));
    }
}
