/*
 * Base for failsafe event data over an IOBEventBase supplied at construction. Subclasses define
 * phase shift and cycle time. Priority is read and written through the event's common data
 * interface, and EventBase stays fixed for the object's lifetime.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Tia.CompilerSettings;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Blocks.Cores;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CodeGeneration;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.DataTypes.DOLExternal;
using Siemens.Welrator.Lang.Utils;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal abstract class FEventDataBase : FailsafeObjectBase, IFEventData
    {
        public abstract int Phaseshift { get; set; }
        public abstract int Cycletime { get; set; }

        /// <summary>
        /// The priority the event's common data hold; -1 for an event without them (as the cycle values give -1).
        /// </summary>
        public int Priority
        {
            // A null EventBase also yields -1 through the null-conditional access.
            get { return (EventBase as Siemens.Welrator.Lang.Blocks.DOLExternal.IOBEventCommon)?.Priority ?? -1; }
            // The direct cast throws when EventBase does not implement IOBEventCommon. The value
            // is cast to byte, so in an unchecked context 300 would be stored as 44.
            set { ((Siemens.Welrator.Lang.Blocks.DOLExternal.IOBEventCommon)EventBase).Priority = (byte)value; }
        }

        protected IOBEventBase EventBase { get; }
        protected FEventDataBase(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IOBEventBase eventBase) :
            base(coreObject, failsafeObjectFactory)
        {
            EventBase = eventBase;
        }
    }
}
