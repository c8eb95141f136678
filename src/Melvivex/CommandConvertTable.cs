/*
 * Wraps a string-to-string lookup table whose keys match regardless of case. The table is created
 * on first access to Items; callers fill it through Items and read from it through GetItemValue.
 */
using System;
using System.Collections.Generic;
using CommonModels;

namespace Melvivex {
    public class CommandConvertTable {
        private Dictionary<string, string> _items;
        public Dictionary<string, string> Items {
            get {
                if (_items == null) {
                    _items = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                }
                return _items;
            }
        }
        public CommandConvertTable() {
            Items.Clear();
        }
        public bool ExistsKey(string key) {
            if (!this.Items.ContainsKey(key)) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// A missing key gives an empty string rather than an exception, so callers cannot tell a
        /// missing key from one mapped to an empty value.
        /// </summary>
        public string GetItemValue(string key) {
            if (!this.ExistsKey(key)) {
                return String.Empty;
            }
            return this.Items[key];
        }
    }
}
