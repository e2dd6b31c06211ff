// Stand-in for EncryptedPlayerPrefs, outside code that can't be had here: it keeps plain values in
// memory for the run and encrypts and decodes nothing. A key never set reads 0.
using System.Collections.Generic;

public static class EncryptedPlayerPrefs
{
    static readonly Dictionary<string, int> values = new Dictionary<string, int>();

    public static int GetInt(string key)
    {
        int value;
        values.TryGetValue(key, out value);
        return value;
    }

    public static void SetInt(string key, int value)
    {
        values[key] = value;
    }
}
