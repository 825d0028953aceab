/*
 * Copies name/value pairs out of a NameValueCollection or StringDictionary into a plain dictionary
 * that binary serialization can carry, and writes them back with CopyTo. The mail serialization
 * wrappers use it for header parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace RFIDCardService.Models.Email.Serialization
{
    [Serializable]
    public class SerializeableCollection
    {
        private IDictionary<string, string> collection = new Dictionary<string, string>();

        public SerializeableCollection()
        {
        }

        public SerializeableCollection(NameValueCollection coll)
        {
            foreach (string key in coll.Keys)
            {
                // When a key holds several values, the indexer returns them joined by commas, so
                // they come back as one value.
                collection.Add(key, coll[key]);
            }
        }

        public SerializeableCollection(StringDictionary coll)
        {
            foreach (string key in coll.Keys)
            {
                collection.Add(key, coll[key]);
            }
        }

        public void CopyTo(NameValueCollection scol)
        {
            foreach (string key in collection.Keys)
            {
                // NameValueCollection.Add appends to the values of a key that is already present,
                // so the target can end up holding both its old value and the copied one.
                scol.Add(key, collection[key]);
            }
        }

        public void CopyTo(StringDictionary scol)
        {
            foreach (string key in collection.Keys)
            {
                // Existing keys are overwritten rather than added, so the copy does not fail on a
                // key already present.
                if (scol.ContainsKey(key))
                {
                    scol[key] = collection[key];
                }
                else
                {
                    scol.Add(key, collection[key]);
                }
            }
        }
    }
}
