/*
 * Derives an event name string for an event-source object. Objects whose type passes one of
 * fourteen fixed event-data type tests get a constant literal name. All other objects are resolved
 * through the reverse ControllerEventData link, and the name is the object's type name followed by
 * the number of the IEC PL object behind the first linked object. IsNativeFixed repeats the type
 * list of GetEventName's chain, so the two lists must be kept in step. A type added only to
 * IsNativeFixed would get an empty name, and a type added only to the chain would be sent to the
 * link lookup instead.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator
{
    internal class EventNameService
    {
        /// <summary>
        /// Returns an empty string, never null, for a null object, for a null or empty linked
        /// collection, or when the first linked object yields no IEC PL object.
        /// </summary>
        public static string GetEventName(ICoreObject esObject)
        {
            // This empty default is what every early exit returns, and also what a fixed-branch
            // object gets if it matches no test in the chain.
            string eventName = "";
            if (esObject == null)
            {
                return eventName;
            }

            // Fixed types get a constant name that does not depend on any number, so no link
            // lookup is done for them.
            if (IsNativeFixed(esObject))
            {
                // The first matching test wins, so a type that passed two of these tests would
                // take the earlier name.
                if (esObject.GetObjectType().IsTypeOf(typeof(ProgramCycleEventData)))
                {
                    // These literals are not built from the type names; callers receive exactly
                    // this spelling and casing.
                    eventName = "ProgramCycle";
                }
                else if (esObject.GetObjectType().IsTypeOf(typeof(DiagnosticErrorEventData)))
                {
                    eventName = "DiagnosticError";
                }
                else if (esObject.GetObjectType().IsTypeOf(typeof(IOAccessErrorEventData)))
                {
                    eventName = "IOaccessError";
                }
                else if (esObject.GetObjectType().IsTypeOf(typeof(PeripheralAccessErrorEventData)))
                {
                    eventName = "PeripheralAccessError";
                }
                else if (esObject.GetObjectType().IsTypeOf(typeof(ProgrammingErrorEventData)))
                {
                    eventName = "ProgrammingError";
                }
                else if (esObject.GetObjectType().IsTypeOf(typeof(PullPlugEventData)))
                {
                    eventName = "PullPlugEvent";
                }
                else if (esObject.GetObjectType().IsTypeOf(typeof(RackStationFailureEventData)))
                {
                    eventName = "RackStationFailure";
                }
                else if (esObject.GetObjectType().IsTypeOf(typeof(StartupEventData)))
                {
                    eventName = "StartupEvent";
                }
                else if (esObject.GetObjectType().IsTypeOf(typeof(TimeErrorEventData)))
                {
                    eventName = "TimeError";
                }
                else if (esObject.GetObjectType().IsTypeOf(typeof(ProfileEventData)))
                {
                    eventName = "ProfileEvent";
                }
                else if (esObject.GetObjectType().IsTypeOf(typeof(StatusEventData)))
                {
                    eventName = "StatusEvent";
                }
                else if (esObject.GetObjectType().IsTypeOf(typeof(UpdateEventData)))
                {
                    eventName = "UpdateEvent";
                }
                else if (esObject.GetObjectType().IsTypeOf(typeof(CPURedundancyErrorEventData)))
                {
                    eventName = "CPUredundancyError";
                }
                else if (esObject.GetObjectType().IsTypeOf(typeof(IORedundancyErrorEventData)))
                {
                    eventName = "IOredundancyError";
                }
            }
            else
            {
                // The link is followed in reverse from the event source. The using block disposes
                // the collection once the name has been built or an early return is taken.
                using (ICoreObjectCollection eventObject = esObject.GetLinkedObjects(ControllerEventData.Handler, GetLinkedObjectsFlags.Reverse))
                {
                    if (eventObject == null || eventObject.Count == 0)
                    {
                        return eventName;
                    }

                    // Only the first linked object is used; any further links are ignored.
                    IIECPLObject iecObject = IecplUtilities.GetIECPLObject(eventObject[0]);
                    if (iecObject == null)
                    {
                        return eventName;
                    }

                    // Type name and number are joined with no separator, so a type name "Ev" with
                    // number 30 gives "Ev30".
                    eventName = esObject.GetObjectType().Name + iecObject.Number;
                }
            }

            return eventName;
        }

        /// <summary>
        /// Returns false for null. Otherwise it returns true exactly when the type passes one of
        /// the same fourteen tests GetEventName uses to pick a fixed name.
        /// </summary>
        public static bool IsNativeFixed(ICoreObject esObject)
        {
            if (esObject == null)
            {
                return false;
            }

            // GetObjectType is called again for each test, and the short-circuit OR stops at the
            // first test that matches.
            return (esObject.GetObjectType().IsTypeOf(typeof(ProgramCycleEventData)) ||
                    esObject.GetObjectType().IsTypeOf(typeof(DiagnosticErrorEventData)) ||
                    esObject.GetObjectType().IsTypeOf(typeof(IOAccessErrorEventData)) ||
                    esObject.GetObjectType().IsTypeOf(typeof(PeripheralAccessErrorEventData)) ||
                    esObject.GetObjectType().IsTypeOf(typeof(ProgrammingErrorEventData)) ||
                    esObject.GetObjectType().IsTypeOf(typeof(PullPlugEventData)) ||
                    esObject.GetObjectType().IsTypeOf(typeof(RackStationFailureEventData)) ||
                    esObject.GetObjectType().IsTypeOf(typeof(StartupEventData)) ||
                    esObject.GetObjectType().IsTypeOf(typeof(TimeErrorEventData)) ||
                    esObject.GetObjectType().IsTypeOf(typeof(ProfileEventData)) ||
                    esObject.GetObjectType().IsTypeOf(typeof(StatusEventData)) ||
                    esObject.GetObjectType().IsTypeOf(typeof(UpdateEventData)) ||
                    esObject.GetObjectType().IsTypeOf(typeof(CPURedundancyErrorEventData)) ||
                    esObject.GetObjectType().IsTypeOf(typeof(IORedundancyErrorEventData)));
        }
    }
}
