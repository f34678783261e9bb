/*
 * Holds one attribute certificate read from the native store. It keeps the raw bytes, the serial
 * of the base certificate it belongs to, and a map from attribute OID name to value text. AddItem
 * fills that map after the object is built.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace CryptProvider.Avest
{
    public sealed class AtrCert : BaseCert
    {
        /// <summary>
        /// The base class and Data get the same blob array. Items starts empty and can only be
        /// filled through AddItem.
        /// </summary>
        internal AtrCert(byte[] blob, string serialNumber, string baseSerial, DateTime? validFrom, DateTime? validUntil) : base(blob, serialNumber, validFrom, validUntil)
        {
            Data = blob;
            BaseSerial = baseSerial;
            _items = new Dictionary<string, string>();
        }

        public byte[] Data { get; }
        public string BaseSerial { get; }
        private Dictionary<string, string> _items { get; set; }
        public Dictionary<string, string> Items => _items;

        internal void AddItem(string oid, string value)
        {
            // A repeated OID name keeps every value, joined by "; "; a missing name is kept as "".
            oid = oid ?? string.Empty;
            _items[oid] = _items.TryGetValue(oid, out var earlier) ? earlier + "; " + value : value;
        }
    }
}
