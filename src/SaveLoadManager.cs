/*
 * Keeps one in-memory save tree, a file of named records that each hold named byte fields, and
 * writes it as one binary file under the app's persistent data path. Initialize builds the path,
 * loads any existing file and creates the handler lists. Code then registers save handlers and
 * calls RequestSave. The next Update runs every handler against the shared SaveLoadFile and writes
 * the file if the file, a record or a field is dirty. Each level serializes itself as a count and
 * its children, with records and fields led by their SaveId, so loading walks the same nesting in
 * the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class SaveLoadManager
{
    private const float k_TimeBetweenAutoSaves = 30.0f;
    private const bool  k_EnableAutoSaves      = false;

    private const string k_SaveFolder        = "SDZoo";
    private const string k_SaveFileName      = "Save01";
    private const string k_SaveFileExtension = ".rbd";

    #region Delegates
    /// <summary>
    /// The Save Delegate to register with the SaveLoad Manager.  Use "AddSaveHandler" and "RemoveSaveHandler" to manage
    /// what happens in response to a save request.
    /// </summary>
    public delegate void SaveDelegate(SaveLoadFile saveLoadFile);

    /// <summary>
    /// The Load Delegate to register with the SaveLoad Manager.  Use "AddLoadHandler" and "RemoveLoadHandler" to manage
    /// what happens in response to a load request.
    /// </summary>
    public delegate void LoadDelegate(SaveLoadFile saveLoadFile);
    #endregion

    #region Serializable Save/Load Collection classes
    /// <summary>
    /// Names a record or field by its text plus a stored hash; equality requires both to match, and
    /// GetHashCode returns the stored hash.
    /// </summary>
    public class SaveId
    {
        private Int32 mIdHash;
        private String mIdString;

        public SaveId(Int32 hashedId, String stringId) { mIdHash = hashedId; mIdString = stringId; }
        /// <summary>
        /// The hash comes from string.GetHashCode at creation; a loaded id keeps the hash read from
        /// the file instead.
        /// </summary>
        public SaveId(String stringId) { mIdHash = stringId.GetHashCode(); mIdString = stringId; }
        public SaveId(BinaryReader reader) { Load(reader); }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            SaveId other = obj as SaveId;

            if ((object)other == null)
            {
                return false;
            }

            return (mIdHash == other.mIdHash) && (mIdString == other.mIdString);
        }

        public override int GetHashCode() { return mIdHash; }

        /// <summary>
        /// Layout is an Int32 hash, an Int32 UTF-8 byte count, then the bytes; for "ab" that is the
        /// hash, 2, then two bytes. Load reads them back in the same order.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            writer.Write(mIdHash);
            writer.Write(Encoding.UTF8.GetByteCount(mIdString));
            writer.Write(Encoding.UTF8.GetBytes(mIdString));
        }

        public void Load(BinaryReader reader)
        {
            mIdHash = StringUtils.ReadIntFromBinary(reader);
            Int32 numEncodedBytes = StringUtils.ReadIntFromBinary(reader);
            byte[] rawEncodedBytes = new byte[numEncodedBytes];
            reader.Read(rawEncodedBytes, 0, numEncodedBytes);
            mIdString = Encoding.UTF8.GetString(rawEncodedBytes);
        }

        public static bool operator ==(SaveId id1, SaveId id2) { return (id1.mIdHash == id2.mIdHash) && (id1.mIdString == id2.mIdString); }
        public static bool operator !=(SaveId id1, SaveId id2) { return (id1.mIdHash != id2.mIdHash) || (id1.mIdString != id2.mIdString); }
    }

    /// <summary>
    /// SaveLoadField - this is used by the SaveLoad framework in order to save and load data.
    /// </summary>
    public class SaveLoadField
    {
        /// <summary>
        /// True when the field changed since it was last saved; a new field starts dirty and a
        /// loaded one starts clean.
        /// </summary>
        private bool mDirty;
        private SaveId mId;

        private byte[] mData;                     // holds the data that will be written and read to file.
        private MemoryStream mMemoryStream;       // holds streaming data, if mData is null.
        private BinaryWriter mWriter;

        public SaveLoadField(SaveId id) { mId = id; mDirty = true; }
        /// <summary>
        /// Reads an id, an Int32 byte count and that many data bytes, matching the order Save
        /// writes.
        /// </summary>
        public SaveLoadField(BinaryReader reader)
        {
            mId = new SaveId(reader);
            Int32 numBytes = StringUtils.ReadIntFromBinary(reader);
            mData = new byte[numBytes];
            reader.Read(mData, 0, numBytes);
            mDirty = false;
        }

        #region Getter/Setters
        public SaveId Id { get { return mId; } }
        public bool IsDirty { get { return mDirty; } }

        public Int32 Integer
        {
            get
            {
                // EnsureValidData swaps in a zeroed four-byte array when the stored data has
                // another length, so reading Integer from a one-byte Boolean field returns 0 and
                // discards that byte without marking the field dirty.
                EnsureValidData(sizeof(Int32));
                // Bytes are kept most significant first: 0x01020304 is stored as 01 02 03 04.
                return (mData[0] << 24) | (mData[1] << 16) | (mData[2] << 8) | (mData[3]);
            }

            set
            {
                EnsureValidData(sizeof(Int32));
                // Only a real change marks the field dirty, so writing the same value again does
                // not force a disk write.
                if (((mData[0] << 24) | (mData[1] << 16) | (mData[2] << 8) | (mData[3])) != value)
                {
                    mData[0] = (byte)((value & 0xFF000000) >> 24);
                    mData[1] = (byte)((value & 0x00FF0000) >> 16);
                    mData[2] = (byte)((value & 0x0000FF00) >> 8);
                    mData[3] = (byte)((value & 0x000000FF));
                    mDirty = true;
                }
            }
        }

        public float Float
        {
            get
            {
                EnsureValidData(sizeof(float));
                // Unlike Integer, the float's bytes follow BitConverter's machine byte order.
                return BitConverter.ToSingle(mData, 0);
            }

            set
            {
                EnsureValidData(sizeof(float));
                if (BitConverter.ToSingle(mData, 0) != value)
                {
                    mData = BitConverter.GetBytes(value);
                    mDirty = true;
                }
            }
        }

        public bool Boolean
        {
            get
            {
                EnsureValidData(sizeof(byte));
                // Any byte other than 0x01 reads as false.
                return mData[0] == 0x01;
            }

            set
            {
                EnsureValidData(sizeof(byte));
                if (value != (mData[0] == 0x01))
                {
                    mData[0] = (value == true) ? (byte)0x01 : (byte)0x00;
                    mDirty = true;
                }
            }
        }

        public String String
        {
            get
            {
                if (mData == null)
                {
                    EnsureValidData(1);
                }

                return Encoding.UTF8.GetString(mData);
            }

            set
            {
                // Compares the decoded text, so assigning the same string does not dirty the
                // field.
                if (mData == null || (Encoding.UTF8.GetString(mData) != value))
                {
                    mData = Encoding.UTF8.GetBytes(value);
                    mDirty = true;
                }
            }
        }
        #endregion

        #region Streaming Read/Write associated Save data
        /// <summary>
        /// Begins a streaming write.  mData is ignored and streamed data is moved into mData instead upon EndStreamWrite.
        /// </summary>
        public BinaryWriter BeginStreamWrite()
        {
            // Each call starts a fresh stream and drops any unfinished one; mData stays untouched
            // until EndStreamWrite.
            mMemoryStream = new MemoryStream();
            mWriter = new BinaryWriter(mMemoryStream);
            return mWriter;
        }

        /// <summary>
        /// Closes off the streaming write and updates actual save data with the results of the stream.
        /// </summary>
        public void EndStreamWrite(BinaryWriter writer)
        {
            // Only the writer returned by the latest BeginStreamWrite is accepted; any other
            // writer is ignored and mData is left unchanged.
            if (writer == mWriter)
            {
                mWriter.Flush();
                mWriter.Close();
                // The field is marked dirty even when the streamed bytes equal the old data.
                mData = mMemoryStream.ToArray();
                mWriter = null;
                mMemoryStream = null;
                mDirty = true;
            }
        }

        /// <summary>
        /// Begins a streaming read operation on mData
        /// </summary>
        public BinaryReader BeginStreamRead()
        {
            // Returns null for a field that never received data, so callers must check before
            // reading.
            if (mData != null)
            {
                MemoryStream memoryStream = new MemoryStream(mData);
                return new BinaryReader(memoryStream);
            }

            return null;
        }
        #endregion

        #region Save and Load
        public void Save(BinaryWriter writer)
        {
            // A field with no data is written with no bytes, so the record's field count holds.
            mId.Save(writer);                   // write the save id
            writer.Write(mData != null ? mData.Length : 0);         // num bytes in mData
            if (mData != null)
            {
                writer.Write(mData);                // write the data.
            }

            mDirty = false;
        }
        #endregion

        private void EnsureValidData(Int32 numBytes)
        {
            // Keeps the array when its length already matches; otherwise a zero-filled array of
            // the requested size replaces it and the previous bytes are lost.
            if (mData == null || mData.Length != numBytes)
            {
                mData = new byte[numBytes];
            }
        }
    }

    /// <summary>
    /// A collection of fields grouped together.
    /// </summary>
    public class SaveLoadRecord
    {
        private SaveId mId;
        private List<SaveLoadField> mFields;
        /// <summary>
        /// Set only when a field is removed; edits to fields are tracked by the fields themselves.
        /// </summary>
        private bool mDirty;

        public SaveLoadRecord(SaveId id) { mId = id; mFields = new List<SaveLoadField>(); }
        /// <summary>
        /// Reads an id, an Int32 field count and that many fields, the same layout Save writes.
        /// </summary>
        public SaveLoadRecord(BinaryReader reader)
        {
            mId = new SaveId(reader);
            mFields = new List<SaveLoadField>();

            Int32 numFields = StringUtils.ReadIntFromBinary(reader);
            for (Int32 i = 0; i < numFields; ++i)
            {
                SaveLoadField newField = new SaveLoadField(reader);
                mFields.Add(newField);
            }
        }

        public SaveId Id
        {
            get { return mId; }
        }

        /// <summary>
        /// Returns true if any of our fields is dirty.
        /// </summary>
        public bool IsDirty
        {
            // A new record with no fields reports clean, so creating an empty record alone never
            // causes a disk write.
            get
            {
                if (mDirty)
                {
                    return true;
                }

                Int32 size = mFields.Count;
                for (Int32 i = 0; i < size; ++i)
                {
                    if (mFields[i].IsDirty)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Linear search by name. When the name is missing, createIfNotPresent false yields null;
        /// otherwise a new dirty field is appended and returned.
        /// </summary>
        public SaveLoadField GetSaveLoadField(string name, bool createIfNotPresent)
        {
            if (mFields == null)
            {
                mFields = new List<SaveLoadField>();
            }

            SaveId lookupId = new SaveId(name);

            Int32 numFields = mFields.Count;
            for (Int32 i = 0; i < numFields; ++i)
            {
                if (mFields[i].Id == lookupId)
                {
                    return mFields[i];
                }
            }

            // If we didn't find our field, create one if possible.

            if (createIfNotPresent)
            {
                SaveLoadField newField = new SaveLoadField(lookupId);
                mFields.Add(newField);
                return newField;
            }

            return null;
        }

        public void RemoveSaveLoadField(string name)
        {
            if (mFields != null)
            {
                SaveId lookupId = new SaveId(name);

                Int32 numFields = mFields.Count;
                for (Int32 i = 0; i < numFields; ++i)
                {
                    // Only the first field with the name is removed.
                    if (mFields[i].Id == lookupId)
                    {
                        mFields.Remove(mFields[i]);
                        mDirty = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Syntactic sugar for changing a stored field but only if the new value is greater than the stored value.
        /// </summary>
        public void SetFieldIfGreater(string name, int value)
        {
            SaveLoadField field = GetSaveLoadField(name, true);
            // A newly created field reads as 0, so SetFieldIfGreater("x", -3) leaves it at 0 while
            // SetFieldIfGreater("x", 5) stores 5.
            if (field.Integer < value)
            {
                field.Integer = value;
            }
        }

        /// <summary>
        /// Syntactic sugar for changing a stored field but only if the new value is greater than the stored value.
        /// </summary>
        public void SetFieldIfGreater(string name, float value)
        {
            SaveLoadField field = GetSaveLoadField(name, true);
            // The same holds for floats: a new field reads as 0.0f, so only positive values are
            // stored into it.
            if (field.Float < value)
            {
                field.Float = value;
            }
        }

        /// <summary>
        /// Syntactic sugar for changing a stored field.
        /// </summary>
        public void SetField(string name, float value)
        {
            SaveLoadField field = GetSaveLoadField(name, true);
            field.Float = value;
        }

        /// <summary>
        /// Syntactic sugar for changing a stored field.
        /// </summary>
        public void SetField(string name, int value)
        {
            // The Integer setter skips equal values, but a brand-new field is already dirty and
            // will still be written.
            SaveLoadField field = GetSaveLoadField(name, true);
            field.Integer = value;
        }

        /// <summary>
        /// Writes the id, an Int32 field count, then each field, clearing the dirty flags on the
        /// way.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            mId.Save(writer);

            Int32 numFields = mFields.Count;
            writer.Write(numFields);

            for (Int32 i = 0; i < numFields; ++i)
            {
                mFields[i].Save(writer);
            }

            mDirty = false;
        }

    }

    /// <summary>
    /// The root SaveLoadFile -- this will be a collection of individual SaveLoadRecords.
    /// </summary>
    public class SaveLoadFile
    {
        private List<SaveLoadRecord> mRecords;
        /// <summary>
        /// Set when a record is removed; edits to records and fields are tracked by those objects.
        /// </summary>
        private bool mDirty;

        public SaveLoadFile() { mRecords = new List<SaveLoadRecord>(); }

        /// <summary>
        /// Reads an Int32 record count followed by that many records; a stream that ends where a
        /// count is expected throws.
        /// </summary>
        public SaveLoadFile(BinaryReader reader)
        {
            mRecords = new List<SaveLoadRecord>();

            Int32 numRecords = StringUtils.ReadIntFromBinary(reader);
            for (Int32 i = 0; i < numRecords; ++i)
            {
                SaveLoadRecord newRecord = new SaveLoadRecord(reader);
                mRecords.Add(newRecord);
            }

            mDirty = false;
        }

        public bool IsDirty
        {
            get
            {
                if (mDirty)
                {
                    return true;
                }

                Int32 size = mRecords.Count;
                for (Int32 i = 0; i < size; ++i)
                {
                    if (mRecords[i].IsDirty)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public SaveLoadRecord GetSaveLoadRecord(String name, bool createIfNotPresent)
        {
            if (mRecords == null)
            {
                mRecords = new List<SaveLoadRecord>();
            }

            SaveId lookupId = new SaveId(name);

            Int32 numRecords = mRecords.Count;
            for (Int32 i = 0; i < numRecords; ++i)
            {
                if (mRecords[i].Id == lookupId)
                {
                    return mRecords[i];
                }
            }

            // If we didn't find our record, create one if possible.

            if (createIfNotPresent)
            {
                SaveLoadRecord newRecord = new SaveLoadRecord(lookupId);
                mRecords.Add(newRecord);
                return newRecord;
            }

            return null;
        }

        public void RemoveSaveLoadRecord(String name)
        {
            if (mRecords != null)
            {
                SaveId lookupId = new SaveId(name);

                Int32 numRecords = mRecords.Count;
                for (Int32 i = 0; i < numRecords; ++i)
                {
                    if (mRecords[i].Id == lookupId)
                    {
                        mRecords.Remove(mRecords[i]);
                        mDirty = true;
                        return;
                    }
                }
            }
        }

        public void RemoveAllRecords()
        {
            // Clears the list without setting mDirty, so IsDirty then reports false; ClearSave
            // writes the file directly rather than relying on it.
            mRecords.Clear();
        }

        /// <summary>
        /// Layout is an Int32 record count followed by each record with its id and fields.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            Int32 numRecords = mRecords.Count;
            writer.Write(numRecords);

            for (Int32 i = 0; i < numRecords; ++i)
            {
                mRecords[i].Save(writer);
            }

            mDirty = false;
        }

    }
    #endregion

    #region Members
    private static SaveLoadManager s_Instance;

    /// <summary>
    /// Full path of the save file once Initialize has run; it is null before that, which is what
    /// Initialized checks.
    /// </summary>
    private string              mSaveFileName;
    private SaveLoadFile        mSaveLoadFile;
    private List<SaveDelegate>  mSaveHandlers;
    private List<LoadDelegate>  mLoadHandlers;

    private float mTimeSinceLastSave;
    private bool  mSaveRequested;
    /// <summary>
    /// True only while WriteSaveFileToDisk runs; Update does not start a pending save during that
    /// time.
    /// </summary>
    private bool  mSaveInProgress;
    #endregion

    #region Instance Management
    /// <summary>
    /// Created on first access. The empty constructor leaves the handler lists null, so Initialize
    /// must run before handlers are added or a save runs.
    /// </summary>
    public static SaveLoadManager Instance
    {
        get { if (s_Instance == null) s_Instance = new SaveLoadManager(); return s_Instance; }
    }

    public SaveLoadManager()
    {
        
    }
    #endregion

    #region Properties
    public bool Initialized
    {
        get { return mSaveFileName != null; }
    }
    #endregion

    #region Initialization, Shutdown and Updating
    /// <summary>
    /// Creates the handler lists and makes sure persistentDataPath/SDZoo exists. It then loads
    /// persistentDataPath/SDZoo/Save01.rbd if that file holds any bytes, and otherwise starts an
    /// empty tree. Calling it again drops every registered handler.
    /// </summary>
    public bool Initialize()
    {
        mLoadHandlers = new List<LoadDelegate>();
        mSaveHandlers = new List<SaveDelegate>();

        StringBuilder stringBuilder = StringUtils.GetStringBuilder();
        stringBuilder.Length = 0;
        stringBuilder.Append(Application.persistentDataPath);
        stringBuilder.Append("/");
        stringBuilder.Append(k_SaveFolder);

        // At this point the string holds only the folder path, used to create the directory; it is
        // replaced by the full file path below.
        mSaveFileName = stringBuilder.ToString();

        if (!Directory.Exists(mSaveFileName))
        {
            Directory.CreateDirectory(mSaveFileName);
        }

        stringBuilder.Append("/");
        stringBuilder.Append(k_SaveFileName);
        stringBuilder.Append(k_SaveFileExtension);

        mSaveFileName = stringBuilder.ToString();

        // If the file exists, load existing data in.
        if (File.Exists(mSaveFileName))
        {
            FileStream readStream = new FileStream(mSaveFileName, FileMode.Open);
            if (readStream.Length > 0)      // protect against partial saves
            {
                // Reads the whole tree in one pass; any bytes after the last record are not read.
                mSaveLoadFile = new SaveLoadFile(new BinaryReader(readStream));
            }
            readStream.Close();
            readStream.Dispose();
        }

        // If the save file wasn't present or was empty, create a new one.
        if (mSaveLoadFile == null)
        {
            mSaveLoadFile = new SaveLoadFile();
        }

        return true;
    }

    /// <summary>
    /// However many RequestSave calls arrive between frames, one PerformFileSave runs on the next
    /// Update.
    /// </summary>
    public void Update()
    {
        mTimeSinceLastSave += Time.deltaTime;

        if (mSaveRequested && !mSaveInProgress) PerformFileSave();
    }
    #endregion

    #region Add/Removing delegates, load/save logic
    /// <summary>
    /// Duplicates are detected by delegate equality, meaning the same target and method, and are
    /// logged instead of added.
    /// </summary>
    public void AddSaveHandler(SaveDelegate saveDelegate)
    {
        Int32 numSaveHandlers = mSaveHandlers.Count;
        for (Int32 i = 0; i < numSaveHandlers; ++i)
        {
            if (mSaveHandlers[i] == saveDelegate)
            {
                Debug.Log("Tried to add already present Save Handler");
                return;
            }
        }

        mSaveHandlers.Add(saveDelegate);
    }

    public void RemoveSaveHandler(SaveDelegate saveDelegate)
    {
        Int32 numSaveHandlers = mSaveHandlers.Count;
        for (Int32 i = 0; i < numSaveHandlers; ++i)
        {
            if (mSaveHandlers[i] == saveDelegate)
            {
                mSaveHandlers.Remove(saveDelegate);
                return;
            }
        }

        Debug.Log("Tried to remove missing Save Handler");
    }

    /// <summary>
    /// Same duplicate rule as for save handlers.
    /// </summary>
    public void AddLoadHandler(LoadDelegate loadDelegate)
    {
        Int32 numLoadHandlers = mLoadHandlers.Count;
        for (Int32 i = 0; i < numLoadHandlers; ++i)
        {
            if (mLoadHandlers[i] == loadDelegate)
            {
                Debug.Log("Tried to add already present Load Handler");
                return;
            }
        }

        mLoadHandlers.Add(loadDelegate);
    }

    public void RemoveLoadHandler(LoadDelegate loadDelegate)
    {
        Int32 numLoadHandlers = mLoadHandlers.Count;
        for (Int32 i = 0; i < numLoadHandlers; ++i)
        {
            if (mLoadHandlers[i] == loadDelegate)
            {
                mLoadHandlers.Remove(loadDelegate);
                return;
            }
        }

        Debug.Log("Tried to remove missing Load Handler");
    }

    public SaveLoadFile GetSaveLoadFile()
    {
        return mSaveLoadFile;
    }

    /// <summary>
    /// Only flags the request; the save happens in the next Update, so nothing is written while
    /// Update is not being called.
    /// </summary>
    public void RequestSave()
    {
        mSaveRequested = true;
    }

    /// <summary>
    /// Empties the tree and at once overwrites the file with a zero record count, without calling
    /// any save handler.
    /// </summary>
    public void ClearSave()
    {
        mSaveLoadFile.RemoveAllRecords();
        WriteSaveFileToDisk();
    }

    /// <summary>
    /// Handlers run in registration order and write their state into the shared file; the disk
    /// write happens only if that left something dirty.
    /// </summary>
    private void PerformFileSave()
    {
        Int32 numSaveHandlers = mSaveHandlers.Count;
        for (Int32 i = 0; i < numSaveHandlers; ++i)
        {
            mSaveHandlers[i](mSaveLoadFile);
        }

        // Write to file, iff it's dirty.
        if (mSaveLoadFile.IsDirty)
        {
            WriteSaveFileToDisk();
        }

        // Cleared even when nothing was written, so a request with no changes is simply used up.
        mSaveRequested = false;
        mTimeSinceLastSave = 0.0f;
    }

    /// <summary>
    /// Writes at once and unconditionally, skipping both the handlers and the dirty check.
    /// </summary>
    public void WriteSaveFileToDisk()
    {
        mSaveInProgress = true;

        if (File.Exists(mSaveFileName))
        {
            // Resets attributes such as read-only so the FileMode.Create open below can truncate
            // and replace the existing file.
            File.SetAttributes(mSaveFileName, FileAttributes.Normal);
        }

        FileStream writeStream = new FileStream(mSaveFileName, FileMode.Create, FileAccess.Write);
        BinaryWriter writer = new BinaryWriter(writeStream);

        // Walk our tree, starting with the root, and save in all the data.
        mSaveLoadFile.Save(writer);
        
        // Pushes the BinaryWriter's buffered bytes into the stream before the stream is flushed
        // and closed.
        writer.Flush();
        writeStream.Flush();
        writeStream.Close();
        writeStream.Dispose();

        mSaveInProgress = false;
    }
    #endregion
}
