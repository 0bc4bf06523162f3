using System;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    /// <summary>
    /// Filter that notifies any changes to a udt that may cause changes in the F-Testeditor.
    /// </summary>
    public class UdtBlockInterfaceEventFilter : BlockInterfaceEventFilterBase<IUdt>
    {
        /// <summary>
        /// Initializes a new instance of the UdtBlockInterfaceEventFilter class.
        /// </summary>
        public UdtBlockInterfaceEventFilter(bool checkUsedInFProgram) : base(checkUsedInFProgram)
        {
        }

        /// <summary>
        /// Checks whether the arguments meet the requirements of the event. Evaluation according to object type UDT
        /// </summary>
        /// <param name="eventContext">GlobalContainer.</param>
        /// <param name="eventArgs">The event args that need to be checked.</param>
        /// <returns>True, if the filter predicates matches. False, otherwise.</returns>
        protected override bool FilterPredicate(IEventFilterContext eventContext, IFailsafeBlockInterfaceChangedEventArgs eventArgs)
        {
            if (eventContext == null)
            {
                throw new ArgumentNullException(nameof(eventContext));
            }

            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            // Only user data type objects reach the checks of the base class.
            return eventArgs.CausingObject.HasValidCausingObject && eventArgs.ChangedRawObject.GetObjectType().Id == UserTypeData.TypeId;
        }

        /// <summary>
        /// A UDT counts as safety relevant exactly when it is failsafe compliant.
        /// </summary>
        protected override bool IsSafetyRelevantObject(IUdt fObject)
        {
            if(fObject == null)
            {
                throw new ArgumentNullException(nameof(fObject));
            }

            return fObject.IsFailsafeCompliant;
        }
        /// <summary>
        /// Reports whether the UDT is used in the F program, read straight from the object.
        /// </summary>
        protected override bool RelevantFObjectIsUsedInFProgram(IUdt fObject)
        {
            if (fObject == null)
            {
                throw new ArgumentNullException(nameof(fObject));
            }

            return fObject.UsedInFProgram;
        }
    }
}
