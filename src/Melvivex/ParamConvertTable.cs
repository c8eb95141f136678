/*
 * Wraps a string-to-string lookup table that is created on first access to Items and filled by
 * callers through Items. Unlike the command table, its keys use the default, case-sensitive
 * comparer.
 */
using System.Collections.Generic;
using CommonModels;

namespace Melvivex {
    public class ParamConvertTable {
        private Dictionary<string, string> _items;
        public Dictionary<string, string> Items {
            get {
                if (_items == null) {
                    _items = new Dictionary<string, string>();
                }
                return _items;
            }
        }
        public ParamConvertTable() {
            Items.Clear();
        }
        public bool ExistsKey(string key) {
            if (!this.Items.ContainsKey(key)) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// A key that is not present gives an empty string.
        /// </summary>
        public string GetItemValue(string key) {
            if (!ExistsKey(key)) {
                return string.Empty;
            }
            return this.Items[key];
        }

    }
}
