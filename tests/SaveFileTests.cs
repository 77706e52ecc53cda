/*
 * Round-trips one save record through disk: a writer SaveLoadManager fills a field of each kind
 * and writes, then a new reader, initialized on the same folder, reads them back. GAME_DATA_PATH
 * points both at a unique temp folder, and the finally block clears the variable and deletes the
 * folder even when an assertion fails.
 */
using System;
using System.IO;
using Xunit;

public class SaveFileTests
{
    [Fact]
    public void EveryKindOfFieldComesBackFromTheFile()
    {
        string folder = Path.Combine(Path.GetTempPath(), "save-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
        try
        {
            SaveLoadManager writer = new SaveLoadManager();
            writer.Initialize();
            // Passing true makes the record or field when absent, as the unset field shows; the
            // reader passes false.
            SaveLoadManager.SaveLoadRecord record = writer.GetSaveLoadFile().GetSaveLoadRecord("record", true);
            // A field made but never set keeps its place in the file.
            record.GetSaveLoadField("unset", true);
            record.GetSaveLoadField("int", true).Integer = -123456;
            record.GetSaveLoadField("float", true).Float = 2.5f;
            record.GetSaveLoadField("bool", true).Boolean = true;
            // Non-ASCII letters check that the string survives the file's text encoding.
            record.GetSaveLoadField("string", true).String = "Pizzeria \u00e9t\u00e9";
            writer.WriteSaveFileToDisk();

            SaveLoadManager reader = new SaveLoadManager();
            reader.Initialize();
            SaveLoadManager.SaveLoadRecord back = reader.GetSaveLoadFile().GetSaveLoadRecord("record", false);
            Assert.Equal(-123456, back.GetSaveLoadField("int", false).Integer);
            Assert.Equal(2.5f, back.GetSaveLoadField("float", false).Float);
            Assert.True(back.GetSaveLoadField("bool", false).Boolean);
            Assert.Equal("Pizzeria \u00e9t\u00e9", back.GetSaveLoadField("string", false).String);
        }
        finally
        {
            // Cleared first so later tests do not write into a deleted folder.
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
            Directory.Delete(folder, true);
        }
    }
}
