/*
 * An ordered list of key/value pairs used like a dictionary. Add skips any pair whose key is
 * already present, and every lookup is a linear scan using Equals. Missing keys give default
 * values instead of throwing, which is why ComponentSetup checks ValueOf results with
 * IsNullOrEmpty.
 */
using System.Collections.Generic;

namespace SyviVio
{
    public class BetterDictionary<K, V> : List<KeyValuePair<K, V>>
    {

        public BetterDictionary() : base()
        {

        }

        /// <summary>
        /// AddRange goes straight to the list, so duplicate keys in list are kept. The other
        /// constructors go through Add and keep the first pair for each key.
        /// </summary>
        public BetterDictionary(List<KeyValuePair<K,V>> list) : base()
        {
            AddRange(list);
        }

        public BetterDictionary(Dictionary<K , V> dictionary) : base()
        {
            foreach (var item in dictionary)
            {
                Add(item);
            }
        }

		public BetterDictionary(BetterDictionary<K , V> betterDictionary) : base()
        {
			foreach (var item in betterDictionary)
            {
				Add(item);
            }
        }

        /// <summary>
        /// Hides List.Add. Code that holds this object as a List calls the base Add, which does not
        /// check keys.
        /// </summary>
        public void Add(KeyValuePair<K,V> keyValuePair)
        {
            if (!HasKey(keyValuePair.Key))
            {
                base.Add(keyValuePair);
            }
        }

        public void Add(K key, V value)
        {
            Add(new KeyValuePair<K, V>(key, value));
        }

        /// <summary>
        /// Scans the whole list and returns the last match, or default(V) when there is none. With
        /// unique keys, the last match is the only match.
        /// </summary>
        public V ValueOf(K key)
        {
            V returnValue = default(V);
            
            foreach (var item in this)
            {
                if (item.Key.Equals(key))
                {
                    returnValue = item.Value;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the last key whose value matches. Equals is called on each stored value, so a
        /// null value in the list throws here.
        /// </summary>
        public K KeyOf(V Value)
        {
            K returnValue = default(K);
            
            foreach (var item in this)
            {
                if (item.Value.Equals(Value))
                {
                    returnValue = item.Key;
                }
            }

            return returnValue;
        }

		/// <summary>
		/// A missing key yields a pair with a default key and a default value.
		/// </summary>
		public KeyValuePair<K , V> GetItemByKey (K key)
		{
			var returnValue = new KeyValuePair<K , V>();

			foreach (var item in this)
            {
                if (item.Key.Equals(key))
                {
                    returnValue = item;
                }
            }

			return returnValue;
		}

		public KeyValuePair<K , V> GetItemByValue (V value)
		{
			var returnValue = new KeyValuePair<K , V>();
			
			foreach (var item in this)
			{
				if (item.Value.Equals(value))
				{
					returnValue = item;
				}
			}
			
			return returnValue;
		}

        public bool HasKey(K key)
        {
            bool returnValue = false;

            foreach (var item in this)
            {
                if (item.Key.Equals(key))
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }

        public bool HasValue(V value)
        {
            bool returnValue = false;

            foreach (var item in this)
            {
                if (item.Value.Equals(value))
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }
        
    }
}
