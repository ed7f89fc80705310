/*
 * Dictionary subclass whose AddNoCheck inserts a missing key or overwrites an existing one, so
 * repeated keys never throw as Add would.
 */
using System.Collections.Generic;

namespace CommonTools.Model
{
    /// <summary>
    /// 如果key存在，就赋值，k不存在就添加
    /// </summary>
    /// <typeparam name="TKey">Key</typeparam>
    /// <typeparam name="TValue">value</typeparam>
    public class AddAndUpdateDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public AddAndUpdateDictionary(int capacity):base(capacity)
        {
        }

        public AddAndUpdateDictionary()
        {
        }

        /// <summary>
        /// Example: AddNoCheck("a","1") then AddNoCheck("a","2") leaves one entry, "a" = "2".
        /// </summary>
        public void AddNoCheck(TKey key, TValue value) 
        {
            if (base.ContainsKey(key))
            {
                base[key] = value;
            }
            else 
            {
                base.Add(key, value);
            }
        }
    }
}
