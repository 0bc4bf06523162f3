using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Aid = Siemens.Automation.OMSPlus.Managed.Aid;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// This class represents a list of CultureInfo objects and can use them to create LCID arrays.
    /// </summary>
    public class TargetCultureList: List<CultureInfo>, ITargetCultureList
    {
        private TargetCultureList()
        {
        }

        private TargetCultureList(IEnumerable<CultureInfo> collection) : base(collection)
        {
        }

        /// <summary>
        /// Creates an empty culture list.
        /// </summary>
        /// <returns>The new list.</returns>
        public static ITargetCultureList Create()
        {
            return new TargetCultureList();
        }

        /// <summary>
        /// Creates an instance of TargetCultureList, populated with the target cultures from the specified program change.
        /// </summary>
        public static ITargetCultureList CreateFromOms(Object plcProgramChange)
        {
            // A null program change is a caller error, unlike a failed read of the culture
            // variable.
            if (plcProgramChange == null)
            {
                throw new ArgumentNullException("plcProgramChange");
            }

            var targetCultureList = new TargetCultureList();

            using (var value = new Value())
            {
                // Target cultures are read from this fixed attribute id of the program change.
                var aid = new Aid(8249u);
                Error err = plcProgramChange.GetVariable(aid, value);
                if (err.Failed)
                {
                    // A failed read returns an empty list instead of throwing; the caller reports
                    // the missing cultures.
                    return targetCultureList; // success, but with incomplete target cultures. message from caller.
                }

                uint elementNumber = value.ElementCount;
                for (uint i = 0; i < elementNumber; ++i)
                {
                    Value element = null;
                    try
                    {
                        // Elements that cannot be read, or that hold no 16-bit LCID, are skipped,
                        // so the list can be shorter than ElementCount.
                        err = value.GetValue(i, ref element);
                        if (err.Failed)
                        {
                            continue;
                        }

                        ushort lcidUshort = 0;
                        err = element.GetValue(ref lcidUshort);
                        if (err.Failed)
                        {
                            continue;
                        }

                        // GetCultureInfo throws for an LCID it does not know; that exception is
                        // not caught here.
                        CultureInfo newCultureInfo = CultureInfo.GetCultureInfo(lcidUshort);
                        targetCultureList.Add(newCultureInfo);
                    }
                    finally
                    {
                        // Each element is disposed even when it is skipped with continue.
                        element?.Dispose();
                    }
                }
            }

            return targetCultureList;
        }

        /// <summary>
        /// Creates list of target cultures from an hwcn object.
        /// </summary>
        public static ITargetCultureList CreateFromHwcn(IWorkingContext workingContext, ICoreObject target)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            IHwcnMethodFacade hwcMethodFacade = HwcnMethodFacade.Create(workingContext);
            IEnumerable<CultureInfo> cultures = hwcMethodFacade.GetTargetCultureList(target);

            return new TargetCultureList(cultures);
        }

        /// <inheritdoc />
        public bool Equals(ITargetCultureList otherCultureList)
        {
            if (otherCultureList == null)
            {
                return false;
            }

            if (Count != otherCultureList.Count)
            {
                return false; // size does not match -> lists are definitely not equal
            }

            // Comparison is by multiset: order is ignored but duplicates must occur equally often,
            // e.g. {de, de, en} differs from {de, en, en}.
            var remainingCultureInfoElements = new TargetCultureList(this);
            foreach (var cultureInfo in otherCultureList)
            {
                bool foundElement = remainingCultureInfoElements.Remove(cultureInfo);
                if (!foundElement)
                {
                    return false; // one of the elements from 'otherList' is not contained in 'this' list -> lists are definitely not equal
                }
            }
            return (remainingCultureInfoElements.Count == 0); // check if all elements from 'this' were present in 'otherList'
        }

        /// <summary>
        /// Creates a LCID Array from the containing CultureInfos
        /// </summary>
        public UInt16[] ToLCIDArray()
        {
            UInt16[] lcidArray = new UInt16[Count];

            for (int i = 0; i < Count; i++)
            {
                // LCIDs above 65535 would be cut off by this cast; values read from OMS always fit
                // since they came from a ushort.
                lcidArray[i] = (UInt16)this[i].LCID;
            }

            return lcidArray;
        }

        /// <summary>
        /// Generates a string representation of all culture names in the list, joined by comma.
        /// </summary>
        /// <returns>A string representation of all culture names in the list.</returns>
        public override string ToString()
        {
            // An empty list gives an empty string, so the joiner never adds a leading separator.
            if (Count == 0)
            {
                return String.Empty;
            }

            StringBuilder sb = new StringBuilder();
            string joinText = ", ";
            sb.Append(this[0].NativeName);

            for (int i = 1; i < Count; i++)
            {
                sb.Append(joinText);
                sb.Append(this[i].NativeName);
            }

            return sb.ToString();
        }
    }
}
