// Stands in for EOSENVIRONMENTLib.RawData (the key/value area shared with the desktop EDMS client, and starting that client); a plain class created with new, there is no COM here.
using System;
using System.Collections.Generic;

namespace EOSENVIRONMENTLib
{
    public class RawData
    {
        private static readonly Dictionary<string, string> _keys = new Dictionary<string, string>();

        public bool KeyExists(string key) => _keys.ContainsKey(key);

        public void Clear() => _keys.Clear();

        public int GetKeysCount() => _keys.Count;

        public void DropKey(string key) => _keys.Remove(key);

        public void PushValue(string key, string value) => _keys[key] = value;

        public void OpenDELO() => throw new NotSupportedException("Клиент СЭД не установлен.");
    }
}
