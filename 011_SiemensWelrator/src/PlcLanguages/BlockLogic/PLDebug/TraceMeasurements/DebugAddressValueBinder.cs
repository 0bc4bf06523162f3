/*
 * Matches debug data addresses to trace values read through TIS. The constructor wraps each
 * ITisValue in an AddressValueTuple whose Cookie starts null. Bind then walks the tuples in order
 * and returns either the tuple already claimed by that same address object or the first unclaimed
 * tuple whose TIS address the comparer reports as type-equal.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.TisServer;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.TraceMeasurements
{
    internal class AddressValueBinder : IAddressValueBinder
    {
        /// <summary>
        /// Kept in the order the values were given, so with duplicate TIS addresses the earlier
        /// tuple is claimed first.
        /// </summary>
        private List<AddressValueTuple> m_items;
        private IDataAddressComparer m_comparer;

        public AddressValueBinder(IEnumerable<ITisValue> values, IDataAddressComparer comparer)
        {
            m_comparer = comparer;
            m_items = new List<AddressValueTuple>();

            foreach (ITisValue value in values)
            {
                m_items.Add(new AddressValueTuple(value));
            }
        }

        /// <summary>
        /// Returns UnknownAddress with a null value for a null address or when nothing matches.
        /// Binding the same address object again finds its tuple through the Cookie reference
        /// check.
        /// </summary>
        public AppendJobResult Bind(IDebugDataAddress dataAddress, out IDebugTraceValue debugTraceValue)
        {
            debugTraceValue = null;
          
            if (dataAddress == null)
            {
                return AppendJobResult.UnknownAddress;
            }

            foreach (AddressValueTuple tuple in m_items)
            {
               if (tuple.Cookie == dataAddress)
                {
                    // Address already bound
                    debugTraceValue = tuple;
                    return AppendJobResult.Ok;
                }
                else if (tuple.Cookie == null && m_comparer.Compare(dataAddress, tuple.TisValue.DataAddress) == AddressCollision.AddressTypeEqual)
                {
                    debugTraceValue = tuple;
                    tuple.Cookie = dataAddress;
                    return AppendJobResult.Ok;
                }
            }
            return AppendJobResult.UnknownAddress;
        }
    }

    public class AddressValueTuple : IInternalDebugTraceValue, IDebugTraceValue
    {
        public ITisValue TisValue
        {
            get;
            private set;
        }
        public IDebugDataAddress Cookie
        {
            get;
            set;
        }

        /// <summary>
        /// A null Cookie marks the tuple as free for Bind to claim.
        /// </summary>
        public AddressValueTuple(ITisValue value)
        {
            TisValue = value;
            Cookie = null;
        }
    }
}
