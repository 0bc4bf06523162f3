using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists
{
    /// <summary>
    /// Outer list whose slots each hold a sub-list of IGenerate items, grown on demand by index.
    /// </summary>
    class VectorOfVectors : TypedVector<IFLDList<IGenerate>>
    {
        internal VectorOfVectors()
        {
        }

        public void Add(Int32 index, IGenerate obj)
        {
            // Appends empty sub-lists until the index exists. For example, with Count 2 and index
            // 4, lists are added at 2, 3 and 4. An index below Count adds none.
            for (Int32 i = Count; i <= index; i++)
            {
                Add(TypedVector<IGenerate>.Create());
            }
            this[index].Add(obj);
        }

        /// <summary>
        /// Flattens every sub-list in outer order into one new list, keeping only items absent from
        /// list. An item held in several sub-lists appears once per occurrence.
        /// </summary>
        public IFLDList<IGenerate> Sub(IFLDList<IGenerate> list)
        {
            IFLDList<IGenerate> returnValue =
                TypedVector<IGenerate>.Create();
            foreach (IFLDList<IGenerate> nextList in this)
            {
                foreach (IGenerate nextGen in nextList)
                {
                    if (!list.Contains(nextGen))
                    {
                        returnValue.Add(nextGen);
                    }
                }//Next Gen.
            }//Next List
            return returnValue;
        }

    }
}
