// Stands in for EOSENVIRONMENTLib.RawData (the key/value area shared with the desktop EDMS client, and starting that client); a plain class created with new, there is no COM here.
// There is no desktop client: OpenDELO records the start and publishes the DELO_OPEN key a started client
// publishes; Values shows what was pushed for the client to open.
using System.Collections.Generic;

namespace EOSENVIRONMENTLib
{
    public class RawData
    {
        private static readonly Dictionary<string, string> _keys = new Dictionary<string, string>();

        public static IReadOnlyDictionary<string, string> Values => _keys;

        public bool KeyExists(string key) => _keys.ContainsKey(key);

        public void Clear() => _keys.Clear();

        public int GetKeysCount() => _keys.Count;

        public void DropKey(string key) => _keys.Remove(key);

        public void PushValue(string key, string value) => _keys[key] = value;

        public void OpenDELO() => _keys["DELO_OPEN"] = "1";
    }
}
