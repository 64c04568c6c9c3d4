/*
 * Keeps typed key-value settings in four in-memory dictionaries (int, float, string and ulong) and
 * persists them as one encrypted save file through Platform.Current. Initialize must run first: it
 * creates the dictionaries and, when the slot file exists, calls Load to read it back. The setters
 * and getters never write the file, and nothing reaches disk until Save runs. Save serialises
 * every entry as key, type name and value records, encrypts them with a key derived from a fixed
 * password, and prefixes a five-byte header. Load accepts both that encrypted form and headerless
 * plain data, and tells them apart by the header's first four bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class MyPlayerPrefs
{
    /// <summary>
    /// Written as the fifth header byte of each encrypted save; Load copies that byte into
    /// saveVersion.
    /// </summary>
    public const byte VERSION = 1;

    /// <summary>
    /// Written as text, by name, in each record, and Load parses the names back case-insensitively,
    /// so renaming a member breaks reading files already on disk.
    /// </summary>
    private enum ValueType
    {
        INT,
        FLOAT,
        STRING,
        ULONG
    }

    /// <summary>
    /// File name passed to Platform.Current for the existence check, the read and the write.
    /// </summary>
    private static string slotName = "slot1.save";

    /// <summary>
    /// Format version of the last loaded file: the header's fifth byte for encrypted data, or 0 for
    /// headerless data.
    /// </summary>
    public static byte saveVersion = 0;

    /// <summary>
    /// One dictionary per value type. The same key may exist in several of them at once, each
    /// holding an independent value. All four stay null until LoadDefaults runs.
    /// </summary>
    private static Dictionary<string, int> intDictionary;
    private static Dictionary<string, ulong> ulongDictionary;
    private static Dictionary<string, float> floatDictionary;
    private static Dictionary<string, string> stringDictionary;

    /// <summary>
    /// Shared cipher instance. GetKey overwrites its Key and IV before every encrypt and decrypt,
    /// so both directions use the same derived values.
    /// </summary>
    private static SymmetricAlgorithm _algorithm = new RijndaelManaged();

    /// <summary>
    /// Resets to empty dictionaries before loading, so calling this discards any unsaved in-memory
    /// values; when no file exists, the settings start out empty.
    /// </summary>
    public static void Initialize()
    {
        LoadDefaults();
        if (!Platform.Current.IsFileExists(slotName))
        {
            Debug.Log("MyPlayerPrefs -> Save not found!");
        }
        else
        {
            Load();
        }
    }

    /// <summary>
    /// Replaces all four dictionaries with new empty ones, both at startup and when everything is
    /// wiped.
    /// </summary>
    private static void LoadDefaults()
    {
        intDictionary       = new Dictionary<string, int>();
        floatDictionary     = new Dictionary<string, float>();
        stringDictionary    = new Dictionary<string, string>();
        ulongDictionary     = new Dictionary<string, ulong>();
    }

    /// <summary>
    /// Clears memory and immediately overwrites the save file with an empty record list, so the
    /// wipe survives a restart.
    /// </summary>
    public static void DeleteAll()
    {
        LoadDefaults();
        Save();
    }

    /// <summary>
    /// Removes the key from every type dictionary it appears in and ignores missing keys. The file
    /// changes only on the next Save.
    /// </summary>
    public static void DeleteKey(string key)
    {
        if (MyPlayerPrefs.intDictionary.ContainsKey(key))
        {
            MyPlayerPrefs.intDictionary.Remove(key);
        }

        if (MyPlayerPrefs.ulongDictionary.ContainsKey(key))
        {
            MyPlayerPrefs.ulongDictionary.Remove(key);
        }

        if (MyPlayerPrefs.floatDictionary.ContainsKey(key))
        {
            MyPlayerPrefs.floatDictionary.Remove(key);
        }

        if (MyPlayerPrefs.stringDictionary.ContainsKey(key))
        {
            MyPlayerPrefs.stringDictionary.Remove(key);
        }
    }

    /// <summary>
    /// Removes the key only from the dictionary that matches type; a type outside the four cases
    /// does nothing.
    /// </summary>
    public static void DeleteKey(string key, PrefType type)
    {
        switch(type)
        {
            case PrefType.Int:
                if (MyPlayerPrefs.intDictionary.ContainsKey(key))
                {
                    MyPlayerPrefs.intDictionary.Remove(key);
                }
                break;
            case PrefType.Ulong:
                if (MyPlayerPrefs.ulongDictionary.ContainsKey(key))
                {
                    MyPlayerPrefs.ulongDictionary.Remove(key);
                }
                break;
            case PrefType.Float:
                if (MyPlayerPrefs.floatDictionary.ContainsKey(key))
                {
                    MyPlayerPrefs.floatDictionary.Remove(key);
                }
                break;
            case PrefType.String:
                if (MyPlayerPrefs.stringDictionary.ContainsKey(key))
                {
                    MyPlayerPrefs.stringDictionary.Remove(key);
                }
                break;
        }
    }

    /// <summary>
    /// Serialises all entries into a memory stream, encrypts the bytes and hands them to
    /// Platform.Current.WriteFile. A failed write is not logged.
    /// </summary>
    public static void Save()
    {
        MemoryStream file = new MemoryStream();
        if (file == null)
        {
            Debug.LogError("MyPlayerPrefs.Save -> Steam is null!");
            return;
        }

        BinaryWriter writer = new BinaryWriter(file);
        if (writer == null)
        {
            Debug.LogError("MyPlayerPrefs.Save -> Writer is null!");
            file.Close();
            return;
        }

        // Save(writer) closes the writer and with it the stream; MemoryStream.ToArray still
        // returns the contents after close, which is why ToArray can run afterwards.
        Save(writer);
        byte[] data = Encrypt(file.ToArray());

        if (Platform.Current.WriteFile(MyPlayerPrefs.slotName, data))
        {
            if (Debugger.Platform)
            {
                Debug.Log("MyPlayerPrefs.Save -> Success!");
            }
        }
    }

    /// <summary>
    /// Builds the header plus ciphertext: bytes 0 to 3 are FF 00 FF 00 as the encryption marker,
    /// byte 4 is VERSION, and the rest is the cipher output. With the default PKCS7 padding, a
    /// 20-byte payload pads to 32 bytes, giving a 37-byte result.
    /// </summary>
    static byte[] Encrypt(byte[] data)
    {
        // Must run before the transform is created, because the encryptor takes the Key and IV set
        // here.
        GetKey("SAVE_ENCRYPTION_PASSWORD_PLACEHOLDER");

        ICryptoTransform encryptor = _algorithm.CreateEncryptor(); // Encrypt

        byte[] encryptedData = encryptor.TransformFinalBlock(data, 0, data.Length);
        byte[] finalData = new byte[encryptedData.Length + 5];
        finalData[0] = 0xFF;
        finalData[1] = 0x00;
        finalData[2] = 0xFF;
        finalData[3] = 0x00;
        finalData[4] = MyPlayerPrefs.VERSION;

        Buffer.BlockCopy(encryptedData, 0, finalData, 5, encryptedData.Length);
        return finalData;
    }

    /// <summary>
    /// Skips the five header bytes and decrypts the rest with the same derived key and IV. Load
    /// calls it only after the marker check. Data that does not decrypt makes TransformFinalBlock
    /// throw, and Load's catch logs the exception.
    /// </summary>
    static byte[] Decrypt(byte[] data)
    {
        GetKey("SAVE_ENCRYPTION_PASSWORD_PLACEHOLDER");

        ICryptoTransform decryptor = _algorithm.CreateDecryptor(); // Decrypt
        byte[] decryptedData = decryptor.TransformFinalBlock(data, 5, data.Length - 5);
        return decryptedData;
    }

    /// <summary>
    /// Writes the records grouped by type, in int, float, string, ulong order. Each record is the
    /// key, the type name and the value, with strings length-prefixed by BinaryWriter.
    /// Load(BinaryReader) relies on exactly this layout.
    /// </summary>
    private static void Save(BinaryWriter writer)
    {
        foreach (KeyValuePair<string, int> pair in MyPlayerPrefs.intDictionary)
        {
            writer.Write(pair.Key);
            writer.Write(ValueType.INT.ToString());
            writer.Write(pair.Value);
        }

        foreach (KeyValuePair<string, float> pair in MyPlayerPrefs.floatDictionary)
        {
            writer.Write(pair.Key);
            writer.Write(ValueType.FLOAT.ToString());
            writer.Write(pair.Value);
        }

        foreach (KeyValuePair<string, string> pair in MyPlayerPrefs.stringDictionary)
        {
            writer.Write(pair.Key);
            writer.Write(ValueType.STRING.ToString());
            writer.Write(pair.Value);
        }

        foreach (KeyValuePair<string, ulong> pair in MyPlayerPrefs.ulongDictionary)
        {
            writer.Write(pair.Key);
            writer.Write(ValueType.ULONG.ToString());
            writer.Write(pair.Value);
        }

        writer.Close();
    }

    /// <summary>
    /// Derives the cipher's Key and IV from password with PBKDF2 (Rfc2898DeriveBytes). The 8-byte
    /// salt holds the password's first ASCII bytes, zero-padded when the password is shorter than
    /// 8. Key bytes come first and IV bytes next from one stream; with RijndaelManaged defaults
    /// that is 32 key bytes, then 16 IV bytes. The same password always yields the same pair.
    /// </summary>
    private static void GetKey(string password)
    {
        byte[] salt = new byte[8]; // Create salt
        byte[] passwordAsBytes = System.Text.Encoding.ASCII.GetBytes(password);
        int saltLen = Math.Min(passwordAsBytes.Length, salt.Length);

        for (int i = 0; i < saltLen; i++)
        {
            salt[i] = passwordAsBytes[i];
        }

        Rfc2898DeriveBytes secretKey = new Rfc2898DeriveBytes(password, salt);
        _algorithm.Key = secretKey.GetBytes(_algorithm.KeySize / 8);
        _algorithm.IV = secretKey.GetBytes(_algorithm.BlockSize / 8);
    }

    /// <summary>
    /// Reads the slot file, detects the encrypted header, decrypts when needed, then parses the
    /// records into the dictionaries without clearing them first. Loaded values therefore overwrite
    /// same-named entries, and all other entries remain. Any exception is logged and ends the load
    /// early, keeping whatever records were parsed before it.
    /// </summary>
    public static void Load()
    {
        try
        {
            byte[] bytes = null;
            bool success = Platform.Current.ReadFile(MyPlayerPrefs.slotName, out bytes);
            // A failed read only produces a warning; execution continues on to inspect bytes.
            if (!success)
            {
                Debug.LogWarning("Error while reading save game.");
            }

            bool isEncrypted = false;
            MyPlayerPrefs.saveVersion = 0;
            // Five bytes are needed to hold the marker and the version; shorter data is treated as
            // unencrypted.
            if (bytes.Length > 4)
            {
                isEncrypted = (bytes[0] == 0xFF && bytes[1] == 0x00 && bytes[2] == 0xFF && bytes[3] == 0x00);
                if (isEncrypted)
                {
                    MyPlayerPrefs.saveVersion = bytes[4];
                }
            }

            // Headerless data is parsed directly as plain records, so unencrypted saves stay
            // readable.
            if (isEncrypted)
            {
                bytes = Decrypt(bytes);
            }

            MemoryStream file = new MemoryStream(bytes);

            if (file == null)
            {
                Debug.LogError("MyPlayerPrefs.Load -> Steam is null!");
                return;
            }

            BinaryReader reader = new BinaryReader(file);
            if (reader == null)
            {
                Debug.LogError("MyPlayerPrefs.Load -> Reader is null!");
                file.Close();
                return;
            }

            Load(reader);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return;
        }

        // Reached only when no exception occurred. When Debugger.Platform is set, the count for
        // each non-empty type is logged.
        if (Debugger.Platform)
        {
            Debug.Log("MyPlayerPrefs.Load -> Success!");
            if (MyPlayerPrefs.intDictionary.Count > 0)
            {
                Debug.Log("Found [INT] keys: " + MyPlayerPrefs.intDictionary.Count);
            }

            if (MyPlayerPrefs.floatDictionary.Count > 0)
            {
                Debug.Log("Found [FLOAT] keys: " + MyPlayerPrefs.floatDictionary.Count);
            }

            if (MyPlayerPrefs.stringDictionary.Count > 0)
            {
                Debug.Log("Found [STRING] keys: " + MyPlayerPrefs.stringDictionary.Count);
            }

            if (MyPlayerPrefs.ulongDictionary.Count > 0)
            {
                Debug.Log("Found [ULONG] keys: " + MyPlayerPrefs.ulongDictionary.Count);
            }
        }
    }

    /// <summary>
    /// Reads records until PeekChar reports the end of the stream. The type name is parsed
    /// case-insensitively; an unknown name makes Enum.Parse throw, which ends the loop and is
    /// caught by Load. Values go through the public setters, so a duplicate key later in the data
    /// replaces the earlier value.
    /// </summary>
    private static void Load(BinaryReader reader)
    {
        while (reader.PeekChar() != -1)
        {
            string key = reader.ReadString();
            ValueType type = (ValueType)Enum.Parse(typeof(ValueType), reader.ReadString(), true);
            switch (type)
            {
                case ValueType.INT:
                    MyPlayerPrefs.SetInt(key, reader.ReadInt32());
                    break;
                case ValueType.FLOAT:
                    MyPlayerPrefs.SetFloat(key, reader.ReadSingle());
                    break;
                case ValueType.STRING:
                    MyPlayerPrefs.SetString(key, reader.ReadString());
                    break;
                case ValueType.ULONG:
                    MyPlayerPrefs.SetULong(key, reader.ReadUInt64());
                    break;
            }
        }

        reader.Close();
    }

    /// <summary>
    /// Inserts the key or replaces its value, the same pattern the other setters use. Each public
    /// accessor first calls Platform.Initialize when Platform.IsExist returns false.
    /// </summary>
    public static void SetInt(string key, int value)
    {
        if(!Platform.IsExist())
        {
            Platform.Initialize();
        }

        if (MyPlayerPrefs.intDictionary.ContainsKey(key))
        {
            MyPlayerPrefs.intDictionary[key] = value;
        }
        else
        {
            MyPlayerPrefs.intDictionary.Add(key, value);
        }
    }

    /// <summary>
    /// Returns defaultValue for a missing key and also stores it, so afterwards HasKey reports true
    /// and the next Save writes it. Example: GetInt("a", 5) on an empty store returns 5 and records
    /// a = 5; a later GetInt("a", 9) still returns 5. The other getters behave the same way.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0)
    {
        if(!Platform.IsExist())
        {
            Platform.Initialize();
        }

        int result = defaultValue;
        if (MyPlayerPrefs.intDictionary.ContainsKey(key))
        {
            result = MyPlayerPrefs.intDictionary[key];
        }
        else
        {
            MyPlayerPrefs.intDictionary.Add(key, defaultValue);
        }

        return result;
    }

    public static void SetULong(string key, ulong value)
    {
        if(!Platform.IsExist())
        {
            Platform.Initialize();
        }

        if (MyPlayerPrefs.ulongDictionary.ContainsKey(key))
        {
            MyPlayerPrefs.ulongDictionary[key] = value;
        }
        else
        {
            MyPlayerPrefs.ulongDictionary.Add(key, value);
        }
    }

    public static ulong GetULong(string key, ulong defaultValue = 0)
    {
        if(!Platform.IsExist())
        {
            Platform.Initialize();
        }

        ulong result = defaultValue;
        if (MyPlayerPrefs.ulongDictionary.ContainsKey(key))
        {
            result = MyPlayerPrefs.ulongDictionary[key];
        }
        else
        {
            MyPlayerPrefs.ulongDictionary.Add(key, defaultValue);
        }

        return result;
    }

    public static void SetFloat(string key, float value)
    {
        if(!Platform.IsExist())
        {
            Platform.Initialize();
        }

        if (MyPlayerPrefs.floatDictionary.ContainsKey(key))
        {
            MyPlayerPrefs.floatDictionary[key] = value;
        }
        else
        {
            MyPlayerPrefs.floatDictionary.Add(key, value);
        }
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        if(!Platform.IsExist())
        {
            Platform.Initialize();
        }

        float result = defaultValue;
        if (MyPlayerPrefs.floatDictionary.ContainsKey(key))
        {
            result = MyPlayerPrefs.floatDictionary[key];
        }
        else
        {
            MyPlayerPrefs.floatDictionary.Add(key, defaultValue);
        }

        return result;
    }

    public static void SetString(string key, string value)
    {
        if(!Platform.IsExist())
        {
            Platform.Initialize();
        }

        if (MyPlayerPrefs.stringDictionary.ContainsKey(key))
        {
            MyPlayerPrefs.stringDictionary[key] = value;
        }
        else
        {
            MyPlayerPrefs.stringDictionary.Add(key, value);
        }
    }

    public static string GetString(string key, string defaultValue = "")
    {
        if(!Platform.IsExist())
        {
            Platform.Initialize();
        }

        string result = defaultValue;
        if (MyPlayerPrefs.stringDictionary.ContainsKey(key))
        {
            result = MyPlayerPrefs.stringDictionary[key];
        }
        else
        {
            MyPlayerPrefs.stringDictionary.Add(key, defaultValue);
        }

        return result;
    }

    /// <summary>
    /// Checks only the dictionary for type; a type outside the four cases gives false.
    /// </summary>
    public static bool HasKey(string key, PrefType type)
    {
        if(!Platform.IsExist())
        {
            Platform.Initialize();
        }

        bool result = false;
        switch (type)
        {
            case PrefType.Int:
                result = MyPlayerPrefs.intDictionary.ContainsKey(key);
                break;
            case PrefType.Ulong:
                result = MyPlayerPrefs.ulongDictionary.ContainsKey(key);
                break;
            case PrefType.Float:
                result = MyPlayerPrefs.floatDictionary.ContainsKey(key);
                break;
            case PrefType.String:
                result = MyPlayerPrefs.stringDictionary.ContainsKey(key);
                break;
        }

        return result;
    }

    /// <summary>
    /// True when the key exists under any of the four types.
    /// </summary>
    public static bool HasKey(string key)
    {
        if(!Platform.IsExist())
        {
            Platform.Initialize();
        }

        bool result = MyPlayerPrefs.intDictionary.ContainsKey(key) ||
                        MyPlayerPrefs.ulongDictionary.ContainsKey(key) ||
                        MyPlayerPrefs.floatDictionary.ContainsKey(key) ||
                        MyPlayerPrefs.stringDictionary.ContainsKey(key);

        return result;
    }
}
