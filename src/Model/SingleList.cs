/*
 * A List that adds an item only when Contains finds no equal item, so duplicates are judged by the
 * element type's Equals. A null range is ignored.
 */
using System;
using System.Collections.Generic;

namespace CommonTools.Model
{
    public class SingleList<T> : List<T>
    {
        public void SingleAdd(T objAdd)
        {
            if (!this.Contains(objAdd))
            {
                base.Add(objAdd);
            }
        }
        public void SingleAddRange(List<T> list)
        {
            if (list != null)
            {
                foreach (var item in list)
                {
                    this.SingleAdd(item);
                }
            }
        }
    }
}
