using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// Helper class to support selecting the correct OB type.
    /// as a replacement for the constant string compare
    /// </summary>
    [PublicUse]
    public static class StringDefs
    {
        /// <summary>
        /// OBSubtypes Return OB's of specified Type
        /// </summary>
        public static class OBSubtypes
        {
            /// <summary>
            /// Native OB type
            /// </summary>
            public const string Native = "OB";


            /// <summary>
            /// ProgramCycle OB type
            /// </summary>
            public const string ProgramCycle = OBSubtypes.Native + ".ProgramCycle";
            /// <summary>
            /// Startup OB type
            /// </summary>
            public const string StartUp = OBSubtypes.Native + ".Startup";
            /// <summary>
            /// TimeDelayInterrupt OB type
            /// </summary>
            public const string TimeDelayInterrupt = OBSubtypes.Native + ".TimeDelayInterrupt";
            /// <summary>
            /// CyclicInterrupt OB type
            /// </summary>
            public const string CyclicInterrupt = OBSubtypes.Native + ".CyclicInterrupt";
            /// <summary>
            /// TimeErrorInterrupt OB type
            /// </summary>
            public const string TimeErrorInterrupt = OBSubtypes.Native + ".TimeErrorInterrupt";
            /// <summary>
            /// DiagnosticErrorInterrupt OB type
            /// </summary>
            public const string DiagnosticErrorInterrupt = OBSubtypes.Native + ".DiagnosticErrorInterrupt";

            /// <summary>
            /// HardwareProcessInterrupt OB type
            /// </summary>
            public const string HardwareProcessInterrupt = OBSubtypes.Native + ".HWProcessInterrupt";
            /// <summary>
            /// HardwareProcessInterruptExtended OB type
            /// </summary>
            public const string HardwareProcessInterruptExtended = OBSubtypes.Native + ".HWProcessInterruptExtended";
            /// <summary>
            /// PullPlug OB type
            /// </summary>
            public const string PullPlug = OBSubtypes.Native + ".PullPlug";
            /// <summary>
            /// PeripheralAccessError OB type
            /// </summary>
            public const string PeripheralAccessError = OBSubtypes.Native + ".PeripheralAccessError";
            /// <summary>
            /// RackStationFailure OB type
            /// </summary>
            public const string RackStationFailure = OBSubtypes.Native + ".RackStationFailure";
            /// <summary>
            /// ProgrammingError OB type
            /// </summary>
            public const string ProgrammingError = OBSubtypes.Native + ".ProgrammingError";
            /// <summary>
            /// IOAccessError OB type
            /// </summary>
            public const string IOAccessError = OBSubtypes.Native + ".IOAccessError";
            /// <summary>
            /// TimeOfDay OB type
            /// </summary>
            public const string TimeOfDay = OBSubtypes.Native + ".TimeOfDay";
            /// <summary>
            /// SynchronousCycle OB type
            /// </summary>
            public const string SynchronousCycle = OBSubtypes.Native + ".SynchronousCycle";
            /// <summary>
            /// Profile OB type
            /// </summary>
            public const string Profile = OBSubtypes.Native + ".Profile";
            /// <summary>
            /// Update OB type
            /// </summary>
            public const string Update = OBSubtypes.Native + ".Update";
            /// <summary>
            /// Status OB type
            /// </summary>
            public const string Status = OBSubtypes.Native + ".Status";
            /// <summary>
            /// Servo OB type
            /// </summary>
            public const string Servo = OBSubtypes.Native + ".SMC.Servo";
            /// <summary>
            /// Ipo OB type
            /// </summary>
            public const string Ipo = OBSubtypes.Native + ".SMC.Ipo";
            /// <summary>
            /// PreServo OB type
            /// </summary>
            public const string PreServo = OBSubtypes.Native + ".PreServo";
            /// <summary>
            /// PostServo OB type
            /// </summary>
            public const string PostServo = OBSubtypes.Native + ".PostServo";
            /// <summary>
            /// Transformation OB type
            /// </summary>
            public const string Transformation = OBSubtypes.Native + ".Transformation";
            /// <summary>
            /// MCTransformation OB type
            /// </summary>
            public const string MCTransformation = OBSubtypes.Native + ".MCTransformation";

            /// <summary>
            /// IORedundancyError OB type
            /// </summary>
            public const string IORedundancyError = OBSubtypes.Native + ".IORedundancyError";
            /// <summary>
            /// CPURedundancyError OB type
            /// </summary>
            public const string CPURedundancyError = OBSubtypes.Native + ".CPURedundancyError";
            /// <summary>
            /// LookAhead OB type
            /// </summary>
            public const string LookAhead = OBSubtypes.Native + ".LookAhead";
            /// <summary>
            /// PreInterpolator OB type
            /// </summary>
            public const string PreInterpolator = OBSubtypes.Native + ".PreInterpolator";

            /// <summary>
            /// check if string is native OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is native OB type</returns>
            public static bool EqualsNative(string subType)
            {
                // Only an exact match counts here, because every other subtype also starts with
                // "OB" and a prefix test would accept all of them.
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.Equals(Native, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is ProgramCycle OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is ProgramCycle OB type</returns>
            public static bool EqualsProgramCycle(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                // A prefix test, so a subtype with extra text after the constant, such as
                // "OB.ProgramCycle" followed by a suffix, still counts as ProgramCycle; the same
                // holds for the other StartsWith helpers below.
                if (subType.StartsWith(ProgramCycle, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is StartUp OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is StartUp OB type</returns>
            public static bool EqualsStartUp(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(StartUp, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is TimeDelayInterrupt OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is TimeDelayInterrupt OB type</returns>
            public static bool EqualsTimeDelayInterrupt(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(TimeDelayInterrupt, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is CyclicInterrupt OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is CyclicInterrupt OB type</returns>
            public static bool EqualsCyclicInterrupt(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(CyclicInterrupt, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is TimeErrorInterrupt OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is TimeErrorInterrupt OB type</returns>
            public static bool EqualsTimeErrorInterrupt(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(TimeErrorInterrupt, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is DiagnosticErrorInterrupt OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is DiagnosticErrorInterrupt OB type</returns>
            public static bool EqualsDiagnosticErrorInterrupt(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(DiagnosticErrorInterrupt, StringComparison.InvariantCulture)) { return true; }
                return false;
            }

            /// <summary>
            /// check if string is HardwareProcessInterrupt OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is HardwareProcessInterrupt OB type</returns>
            public static bool EqualsHardwareProcessInterrupt(string subType)
            {
                // An exact match is needed here: "OB.HWProcessInterruptExtended" starts with
                // "OB.HWProcessInterrupt", so a prefix test would also accept the extended
                // subtype.
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.Equals(HardwareProcessInterrupt, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is HardwareProcessInterruptExtended OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is HardwareProcessInterruptExtended OB type</returns>
            public static bool EqualsHardwareProcessInterruptExtended(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                // Without a StringComparison argument, string.Equals compares ordinally, so case
                // and culture both matter.
                if (subType.Equals(HardwareProcessInterruptExtended)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is PullPlug OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is PullPlug OB type</returns>
            public static bool EqualsPullPlug(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(PullPlug, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is PeripheralAccessError OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is PeripheralAccessError OB type</returns>
            public static bool EqualsPeripheralAccessError(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(PeripheralAccessError, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is RackStationFailure OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is RackStationFailure OB type</returns>
            public static bool EqualsRackStationFailure(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(RackStationFailure, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is ProgrammingError OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is ProgrammingError OB type</returns>
            public static bool EqualsProgrammingError(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(ProgrammingError, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is IOAccessError OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is IOAccessError OB type</returns>
            public static bool EqualsIOAccessError(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(IOAccessError, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is TimeOfDay OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is TimeOfDay OB type</returns>
            public static bool EqualsTimeOfDay(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(TimeOfDay, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is SynchronousCycle OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is SynchronousCycle OB type</returns>
            public static bool EqualsSynchronousCycle(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(SynchronousCycle, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is Profile OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is Profile OB type</returns>
            public static bool EqualsProfile(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(Profile, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is Update OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is Update OB type</returns>
            public static bool EqualsUpdate(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(Update, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is Status OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is Status OB type</returns>
            public static bool EqualsStatus(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(Status, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is Servo OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is Servo OB type</returns>
            public static bool EqualsServo(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                // Servo holds "OB.SMC.Servo", so a plain "OB.Servo" does not match; Ipo below is
                // handled the same way with "OB.SMC.Ipo".
                if (subType.StartsWith(Servo, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is Ipo OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is Ipo OB type</returns>
            public static bool EqualsIpo(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(Ipo, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is PreServo OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is PreServo OB type</returns>
            public static bool EqualsPreServo(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(PreServo, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is PostServo OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is PostServo OB type</returns>
            public static bool EqualsPostServo(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(PostServo, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is Transformation OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is Transformation OB type</returns>
            public static bool EqualsTransformation(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(Transformation, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is MCTransformation OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is MCTransformation OB type</returns>
            public static bool EqualsMCTransformation(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                // "OB.MCTransformation" does not start with "OB.Transformation", so the
                // Transformation and MCTransformation tests never accept each other's exact value.
                if (subType.StartsWith(MCTransformation, StringComparison.InvariantCulture)) { return true; }
                return false;
            }

            /// <summary>
            /// check if string is IORedundancyError OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is IORedundancyError OB type</returns>
            public static bool EqualsIORedundancyError(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(IORedundancyError, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is CPURedundancyError OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is CPURedundancyError OB type</returns>
            public static bool EqualsCPURedundancyError(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(CPURedundancyError, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is LookAhead OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is LookAhead OB type</returns>
            public static bool EqualsLookAhead(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(LookAhead, StringComparison.InvariantCulture)) { return true; }
                return false;
            }
            /// <summary>
            /// check if string is PreInterpolator OB type
            /// </summary>
            /// <param name="subType"></param>
            /// <returns>true if <paramref name="subType"/> is PreInterpolator OB type</returns>
            public static bool EqualsPreInterpolator(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                if (subType.StartsWith(PreInterpolator, StringComparison.InvariantCulture)) { return true; }
                return false;
            }

            /// <summary>
            /// Returns all known OB Subtypes
            /// </summary>
            /// <returns>all OB subtypes as string array</returns>
            public static string[] GetAllKnownOBSubtypes()
            {
                // A new array is built on every call, so a caller may change its copy without
                // affecting anyone else. HardwareProcessInterruptExtended comes before
                // HardwareProcessInterrupt so that a caller running prefix tests in this order
                // sees the longer constant first.
                return new[] { ProgramCycle, StartUp, TimeDelayInterrupt, CyclicInterrupt, TimeErrorInterrupt, DiagnosticErrorInterrupt, HardwareProcessInterruptExtended, HardwareProcessInterrupt, PullPlug, PeripheralAccessError, RackStationFailure, ProgrammingError, IOAccessError, TimeOfDay, SynchronousCycle, Profile, Update, Status, Servo, Ipo, PreServo, PostServo, Transformation, IORedundancyError, CPURedundancyError, LookAhead };
            }


            /// <summary>
            /// Return Eventclass name for the Subtype,
            /// Empty String is return if Eventclass is unknown
            /// </summary>
            /// <param name="subType">subtype of obblock</param>
            /// <returns>Eventclass name as string or empty string if not available</returns>
            public static string GetEventClassName(string subType)
            {
                // If nothing matches, the empty string is returned; a null subType also falls
                // through the switch and yields the empty string.
                var eventClassName = string.Empty;
                // A switch on strings matches exactly and ordinally, so a subtype with a suffix,
                // such as "OB.ProgramCycle" followed by more text, gets no class name here, even
                // though the prefix helpers would accept it.
                switch (subType)
                {
                    case CyclicInterrupt:
                        eventClassName = "Cyclic interrupt";
                        break;
                    case DiagnosticErrorInterrupt:
                        eventClassName = "Diagnostic interrupt";
                        break;
                    // The base and extended hardware interrupt subtypes share one display name.
                    case HardwareProcessInterrupt:
                    case HardwareProcessInterruptExtended:
                        eventClassName = "Hardware interrupt";
                        break;
                    case ProgramCycle:
                        eventClassName = "Program cycle";
                        break;
                    case StartUp:
                        eventClassName = "Startup";
                        break;
                    case TimeDelayInterrupt:
                        eventClassName = "Time delay interrupt";
                        break;
                    case TimeErrorInterrupt:
                        eventClassName = "Time error interrupt";
                        break;
                    case PullPlug:
                        eventClassName = "Pull or Plug of devices";
                        break;
                    case PeripheralAccessError:
                        eventClassName = "Peripheral access error";
                        break;
                    case RackStationFailure:
                        eventClassName = "Rack or station failure";
                        break;
                    case ProgrammingError:
                        eventClassName = "Programming error";
                        break;
                    case IOAccessError:
                        eventClassName = "IO access error";
                        break;
                    case TimeOfDay:
                        eventClassName = "Time of day";
                        break;
                    case SynchronousCycle:
                        eventClassName = "Synchronous Cycle";
                        break;
                    case Status:
                        eventClassName = "Status";
                        break;
                    case Profile:
                        eventClassName = "Profile";
                        break;
                    case Update:
                        eventClassName = "Update";
                        break;
                    // All three servo-related subtypes map to the same "Servo" class name.
                    case PreServo:
                    case Servo:
                    case PostServo:
                        eventClassName = "Servo";
                        break;
                    // PreInterpolator and Ipo both map to "Ipo".
                    case PreInterpolator:
                    case Ipo:
                        eventClassName = "Ipo";
                        break;
                    case Transformation:
                        eventClassName = "Transformation";
                        break;
                    case IORedundancyError:
                        eventClassName = "IORedundancyError";
                        break;
                    case CPURedundancyError:
                        eventClassName = "CPURedundancyError";
                        break;
                    case LookAhead:
                        eventClassName = "LookAhead";
                        break;                        
                }
                return eventClassName;
            }

            /// <summary>
            /// Returns true when subType starts with any one of the prefixes listed below, and
            /// false for null, empty or unmatched input. Only the prefixes written in this chain
            /// count.
            /// </summary>
            public static bool Equals(string subType)
            {
                if (string.IsNullOrEmpty(subType)) { return false; }
                // The extended hardware interrupt prefix is tested before the base prefix. Because
                // the terms are joined by ||, the order does not change the result.
                if (subType.StartsWith(ProgramCycle, StringComparison.InvariantCulture) ||
                    subType.StartsWith(StartUp, StringComparison.InvariantCulture) ||
                    subType.StartsWith(TimeDelayInterrupt, StringComparison.InvariantCulture) ||
                    subType.StartsWith(CyclicInterrupt, StringComparison.InvariantCulture) ||
                    subType.StartsWith(TimeErrorInterrupt, StringComparison.InvariantCulture) ||
                    subType.StartsWith(DiagnosticErrorInterrupt, StringComparison.InvariantCulture) ||
                    subType.StartsWith(HardwareProcessInterruptExtended, StringComparison.InvariantCulture) ||
                    subType.StartsWith(HardwareProcessInterrupt, StringComparison.InvariantCulture) ||
                    subType.StartsWith(PullPlug, StringComparison.InvariantCulture) ||
                    subType.StartsWith(PeripheralAccessError, StringComparison.InvariantCulture) ||
                    subType.StartsWith(RackStationFailure, StringComparison.InvariantCulture) ||
                    subType.StartsWith(ProgrammingError, StringComparison.InvariantCulture) ||
                    subType.StartsWith(IOAccessError, StringComparison.InvariantCulture) ||
                    subType.StartsWith(TimeOfDay, StringComparison.InvariantCulture) ||
                    subType.StartsWith(SynchronousCycle, StringComparison.InvariantCulture) ||
                    subType.StartsWith(Profile, StringComparison.InvariantCulture) ||
                    subType.StartsWith(Update, StringComparison.InvariantCulture) ||
                    subType.StartsWith(Status, StringComparison.InvariantCulture) ||
                    subType.StartsWith(PreServo, StringComparison.InvariantCulture) ||
                    subType.StartsWith(PostServo, StringComparison.InvariantCulture) ||
                    subType.StartsWith(Transformation, StringComparison.InvariantCulture) ||
                    subType.StartsWith(IORedundancyError, StringComparison.InvariantCulture) ||
                    subType.StartsWith(CPURedundancyError, StringComparison.InvariantCulture) ||
                    subType.StartsWith(LookAhead, StringComparison.InvariantCulture)
                    )
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Removes the subtype-specific part from subType and keeps the rest. For example,
            /// "OB.ProgramCycle" becomes "OB", and "OB.ProgramCycle.X" becomes "OB.X". Input that
            /// is null, empty or matches no prefix below returns the empty string, not the input.
            /// </summary>
            public static string GetPostfix(string subType)
            {
                string postfix = string.Empty;
                // postfix starts out empty, so this early return gives callers the empty string
                // for null or empty input.
                if (string.IsNullOrEmpty(subType)) { return postfix; }
                // The first matching prefix wins, so the order of these branches matters wherever
                // one constant is a prefix of another.
                if (subType.StartsWith(ProgramCycle, StringComparison.InvariantCulture)) 
                {
                    postfix = ProgramCycle; 
                }
                else if (subType.StartsWith(StartUp, StringComparison.InvariantCulture)) 
                { 
                    postfix = StartUp;
                }
                else if (subType.StartsWith(TimeDelayInterrupt, StringComparison.InvariantCulture))
                {
                    postfix = TimeDelayInterrupt;
                }
                else if (subType.StartsWith(CyclicInterrupt, StringComparison.InvariantCulture)) 
                {
                    postfix = CyclicInterrupt; 
                }
                else if (subType.StartsWith(TimeErrorInterrupt, StringComparison.InvariantCulture))
                {
                    postfix = TimeErrorInterrupt;
                }
                else if (subType.StartsWith(DiagnosticErrorInterrupt, StringComparison.InvariantCulture)) 
                {
                    postfix = DiagnosticErrorInterrupt;
                }
                else if (subType.StartsWith(HardwareProcessInterruptExtended, StringComparison.InvariantCulture)) 
                {
                    // This branch must stay before the HardwareProcessInterrupt branch. Otherwise
                    // "OB.HWProcessInterruptExtended" would match the shorter prefix, and removing
                    // ".HWProcessInterrupt" would leave "OBExtended".
                    postfix = HardwareProcessInterruptExtended;
                }
                else if (subType.StartsWith(HardwareProcessInterrupt, StringComparison.InvariantCulture))
                {
                    postfix = HardwareProcessInterrupt;
                }
                else if (subType.StartsWith(PullPlug, StringComparison.InvariantCulture))
                {
                    postfix = PullPlug;
                }
                else if (subType.StartsWith(PeripheralAccessError, StringComparison.InvariantCulture))
                {
                    postfix = PeripheralAccessError;
                }
                else if (subType.StartsWith(RackStationFailure, StringComparison.InvariantCulture)) 
                {
                    postfix = RackStationFailure;
                }
                else if (subType.StartsWith(ProgrammingError, StringComparison.InvariantCulture))
                {
                    postfix = ProgrammingError;
                }
                else if (subType.StartsWith(IOAccessError, StringComparison.InvariantCulture)) 
                { 
                    postfix = IOAccessError;
                }
                else if (subType.StartsWith(TimeOfDay, StringComparison.InvariantCulture))
                {
                    postfix = TimeOfDay;
                }
                else if (subType.StartsWith(SynchronousCycle, StringComparison.InvariantCulture))
                {
                    postfix = SynchronousCycle;
                }
                else if (subType.StartsWith(Profile, StringComparison.InvariantCulture))
                {
                    postfix = Profile;
                }
                else if (subType.StartsWith(Update, StringComparison.InvariantCulture))
                {
                    postfix = Update;
                }
                else if (subType.StartsWith(Status, StringComparison.InvariantCulture))
                {
                    postfix = Status;
                }
                else if (subType.StartsWith(IORedundancyError, StringComparison.InvariantCulture))
                {
                    postfix = IORedundancyError;
                }
                else if (subType.StartsWith(CPURedundancyError, StringComparison.InvariantCulture))
                {
                    postfix = CPURedundancyError;
                }
                // A matched postfix always starts with "OB", so this test is false only when
                // nothing matched, and in that case the empty string is returned.
                if (postfix.Length >= 2)
                {
                    // Drops the leading "OB" (two characters), keeping the dot. For example,
                    // "OB.Startup" becomes ".Startup".
                    postfix = postfix.Substring(2, postfix.Length - 2);
                    // Replace removes every occurrence, not just the leading one. For example,
                    // "OB.Startup" with ".Startup" removed gives "OB".
                    postfix = subType.Replace(postfix, "");
                }
                return postfix;
            }

        }

        /// <summary>
        /// BusinessLogic Service Ids
        /// </summary>
        public static class BusinessLogicServiceId
        {
            /// <summary>
            /// BlockLogic.BlockService
            /// </summary>
            public const string BlockLogic = "PlcLanguages.BlockLogic.BlockService";

            /// <summary>
            /// BlockLogic.OOP.OOpService
            /// </summary>
            public const string OOPService = "PlcLanguages.BlockLogic.OOPService";

            /// <summary>
            /// These are const fields, so their values are compiled into every calling assembly.
            /// After a value changes, the callers must be rebuilt to see it.
            /// </summary>
            public const string VatService = "PlcLanguages.VatService";

            /// <summary>
            /// Service Id for the structure service
            /// </summary>
            public const string StructureService = "Siemens.Automation.DomainServices.CommonTypeSystem.StructureService";

            /// <summary>
            /// The same string is declared as DlcServiceId.BRIVOBEXNavigatorService, so the two
            /// constants resolve to one id.
            /// </summary>
            public const string BRIVOBEXNavigatorService = "PlcLanguages.BRIVOBEXBusinessLogic.BRIVOBEXNavigatorService";
            /// <summary>
            /// Id for the global mmc service.
            /// </summary>
            public const string GlobalOnlineNotificationBroker = "Siemens.Simatic.PlcLanguages.GlobalOnlineNotificationBroker";

            /// <summary>
            /// Id of the Instruction Profile business logic factory
            /// </summary>
            public const string InstructionProfileBusinessLogicFactory = "Siemens.Simatic.PlcLanguages.BlockLogic.InstructionProfileBusinessLogicFactory";

            /// <summary>
            /// Service ID for the business logic service for the memory layout signature
            /// </summary>
            public const string MemoryLayoutSignatureBLFactory = "Siemens.Simatic.Lang.BlockInterface.MemoryLayoutSignatureBLFactory";
        }

        /// <summary>
        /// Dlc Service Ids
        /// </summary>
        public static class DlcServiceId
        {
            /// <summary>
            /// provides state of Openness. Other components, e.g. Backup/Restore, have to stop their work during the openness export of project or library. Failsafe context factory must return empty providers if true.
            /// </summary>
            public const string OpennessStateService = "Siemens.Automation.Openness.State";

            /// <summary>
            /// FeatureSetProvider of PlcLanguages service Id
            /// </summary>
            public const string FeatureSetProvider = "PlcLanguages.BlockLogic.FeatureSetProvider";

            /// <summary>
            /// ReleaseManagementService of PlcLanguages service Id
            /// </summary>
            public const string ReleaseManagementService = "Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService";
            /// <summary>
            /// PackageContainerService of PlcLanguages service Id
            /// </summary>
            public const string PackageContainerService = "Siemens.Automation.CommonServices.ReleaseManagement.PackageContainerService";

            /// <summary>
            /// ProductVersionService of PlcLanguages service Id
            /// </summary>
            public const string ProductVersionService = "Siemens.Automation.CommonServices.ReleaseManagement.ProductVersionService";

            public const string FindReplaceService = "Siemens.Automation.FrameApplication.FindReplace.FindReplaceService";

            /// <summary>
            /// IconService of PlcLanguages service Id
            /// </summary>
            public const string IconService = "Siemens.Automation.CommonServices.IconService";

            /// <summary>
            /// DependencyFactory service Id
            /// </summary>
            public const string DependencyFactory = "Siemens.Simatic.PlcLanguages.PLCrossRef.DependencyFactory";

            /// <summary>
            /// Using this member gives a compile warning pointing to the replacement id; the string
            /// itself still resolves.
            /// </summary>
            [Obsolete("use BlockLogicServiceFactory.BlockLogicXRefDomainLogicId instead")]
            public const string XRefDomainLogic = "BlockLogic.XRefDomainLogic";

            public const string XRefService = "Siemens.Automation.DomainServices.XRefService";

            public const string XRefInformation = "Siemens.Simatic.PlcLanguages.PLCrossRef.XRefInformation";

            public const string LocationTextService = "Simatic.Lang.CrossReference.LocationTextService";

            /// <summary>
            /// ViewManager of PlcLanguages service Id
            /// </summary>
            public const string ViewManager = "Siemens.Automation.FrameApplication.ViewManager";
           
            /// <summary>
            /// Service for opening a project via URI.
            /// </summary>
            public const string ProjectManager = "Siemens.Automation.CommonServices.ProjectManager";

            public const string GenericBrowserService = "Siemens.Automation.CommonServices.GenericBrowser";

            /// <summary>
            /// ResourcesFactory service Id
            /// </summary>
            public const string ResourcesFactory = "Siemens.Simatic.PlcLanguages.PLCrossRef.ResourcesFactory";


            /// <summary>
            /// service id the RangeCheck service
            /// </summary>
            public const string RangeCheck = "Siemens.Simatic.PlcLanguages.BlockLogic.RangeCheck";

            public const string MakeService = "Siemens.Simatic.PlcLanguages.PLCrossRef.MakeService";

            /// <summary>
            /// service id for the PLCrossRef service for the consistency check
            /// </summary>
            public const string ConsistencyService = "Siemens.Simatic.PlcLanguages.PLCrossRef.XRefConsistencyService";

             /// <summary>
            /// service id for the VAT syntax check 
            /// </summary>
            public const string VatSyntaxCheck = "PlcLanguages.BlockLogic.VatSyntaxCheck";

            /// <summary>
            /// [S7DCID] PlcLanguages.BlockService.S7CodeBlockComparer: S7 Codeblock comparer service Guid.
            /// </summary>
            public const string BlockCompareService = "PlcLanguages.BlockLogic.S7CodeBlockComparer";

            /// <summary>
            /// FeedbackService service Id given to the FeedbackService
            /// </summary>
            public const string FeedbackService = "Siemens.Automation.CommonServices.FeedbackService";

            /// <summary>
            /// Command processor service Guid.
            /// </summary>
            public const string CommandProcessor = "Siemens.Automation.CommonServices.CommandProcessor";

            public const string UndoManager = "Siemens.Automation.CommonServices.UndoManager";

            public const string CoreContext = "Siemens.Automation.ObjectFrame.CoreContext";

            public const string NameService = "Siemens.Automation.ObjectFrame.NameService";

            /// <summary>
            /// Settings service Guid.
            /// </summary>
            public const string SettingsService = "Siemens.Automation.CommonServices.SettingsService";

            /// <summary>
            /// The block service id.
            /// </summary>
            public const string BlockService = "PlcLanguages.BlockLogic.BlockService";

            /// <summary>
            /// Online block functions service identifier.
            /// </summary>
            public const string OnlineBlockService = "PlcLanguages.BlockLogic.OnlineBlockService";

            /// <summary>
            /// Online browser service identifier.
            /// </summary>
            public const string OnlineObjectBrowser = "PlcLanguages.BlockLogic.OnlineObjectBrowser";

            /// <summary>
            /// ONSEP related
            /// </summary>
            public const string OnlineObjectProvider = "Siemens.Simatic.Lang.Online.OfferedServices.PEOnlineObjectProvider";

            /// <summary>
            /// Online culture service identifier.
            /// </summary>
            public const string OnlineCultureService = "PlcLanguages.BlockLogic.OnlineCultureService";

            /// <summary>
            /// Online tag table service identifier.
            /// </summary>
            public const string OnlineTagTableService = "PlcLanguages.BlockLogic.OnlineTagTableService";

            /// <summary>
            /// Online document service identifier.
            /// </summary>
            public const string OnlineDocumentService = "PlcLanguages.BlockLogic.OnlineDocumentService";

            /// <summary>
            /// Service id for the target information cache service.
            /// </summary>
            public const string TargetInfoCache = "Siemens.Simatic.PlcLanguages.BlockLogic.TargetInfoCache";

            /// <summary>
            /// SPL online service identifier.
            /// </summary>
            public const string OnlineFeedbackContextService = "PlcLanguages.BlockLogic.Online.OnlineFeedbackContextService";

            /// <summary>
            /// Batch service identifier
            /// </summary>
            public const string Batch = "BlockLogic.Batch";

            /// <summary>
            /// Id for the compiler description business service.
            /// </summary>
            public const string CompilerDescriptionService = "PlcLanguages.BlockLogic.CompilerDescriptionService";

            public const string FolderService = "Siemens.Automation.DomainServices.FolderService";

            /// <summary>
            /// Online shared service, e.g. for LoadControl.
            /// </summary>
            public const string OnlineService = "Siemens.Automation.DomainServices.OnlineService";

            /// <summary>
            /// Online invoke service identifier.
            /// </summary>
            public const string OnlineCommandInvoke = "Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke";

            /// <summary>
            /// Online connection service identifier. Provides routing views.
            /// </summary>
            public const string ConnectionService = "Siemens.Automation.DomainServices.ConnectionService";

            /// <summary>
            /// Online tag service identifier.
            /// </summary>
            public const string TagService = "Siemens.Automation.DomainServices.TagService";

            /// <summary>
            /// Service for creating and access to SPL tags / online variables.
            /// </summary>
            public const string SplTagService = "Siemens.Simatic.PlcLanguages.SplTagService";

            /// <summary>
            /// Block comand service identifier.
            /// </summary>
            public const string BlockCommand = "BlockLogic.BlockCommand";

            /// <summary>
            /// Simatic tag address service identifier.
            /// </summary>
            public const string TagAddressService = "Siemens.Automation.DomainServices.AddressService";

            /// <summary>
            /// PLC context service for TIS / TIS+
            /// </summary>
            public const string TisServer = "Siemens.Simatic.PlcLanguages.TisServer";

            /// <summary>
            /// PLC context service for TIS+
            /// </summary>
            public const string TisPlusServer = "Siemens.Simatic.PlcLanguages.TisPlusServer";

            /// <summary>
            /// For debugging purposes.
            /// </summary>
            public const string DebugService = "PlcLanguages.BlockLogic.DebugService";

            /// <summary>
            /// Synchronizer service for PLC connection threading.
            /// </summary>
            public const string SynchronizerService = "Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer";

            /// <summary>
            /// Legitimation service for checking user rights.
            /// </summary>
            public const string LegitimationService = "Siemens.Automation.DomainServices.LegitimationService";

            /// <summary>
            /// AlaramServices for access to the outside world
            /// </summary>
            public const string AlarmServices = "Siemens.Simatic.AlarmServices";

            /// <summary>
            /// Awl regenerator service identifier.
            /// </summary>
            public const string AwlRegenerator = "Siemens.Simatic.Lang.CodeGenClassic.DOL.AwlRegenerator";

            /// <summary>
            /// MC7 Generator service identifier.
            /// </summary>
            public const string MC7Generator = "Siemens.Simatic.Lang.CodeGenClassic.DOL.MC7Generator";

            /// <summary>
            /// Classic code refine service identifier.
            /// </summary>
            public const string ClassicCodeRefineService = "Siemens.Simatic.Lang.CodeGenClassic.DOL.ClassicCodeRefineService";

            public const string BlockLogicSyntaxService = "BlockLogic.SyntaxCheck";

            public const string BlockLogicBlockSyntaxService = "BlockLogic.BlockSyntaxCheck";

            public const string BlockLogicFLGSyntaxService = "BlockLogic.FLGSyntaxCheck";

            public const string BlockLogicSTXSyntaxService = "BlockLogic.STXSyntaxCheck";

            public const string PLCLibraryService = "BlockLogic.PLCLibraryService";

            /// <summary>
            /// business logic service to support debugging
            /// </summary>
            public const string BreakpointService = "PlcLanguages.BlockLogic.BreakpointService";

            public const string TisOnlineData = "PlcLanguages.BlockLogic.TisOnlineData";

            /// <summary>
            /// service of the code generator
            /// </summary>
            public const string PlusCodegenerator = "Siemens.Simatic.PlcLanguages.PlusCodeGenerator.PlusCodeGenerator";
            /// <summary>
            /// key keeper service providing keys for offline symbol names
            /// </summary>
            public const string KeyKeeper = "Siemens.Simatic.PlcLanguages.PlusCodeGenerator.KeyKeeper";

            /// <summary>
            /// GraphBISBuilder service id
            /// </summary>
            public const string GraphBISBuilder = "GraphBlockLogic.GraphBISBuilder";

            /// <summary>
            /// GraphInitService service id
            /// </summary>
            public const string GraphInitService = "GraphBlockLogic.GraphInitService";

            /// <summary>
            /// GraphSyntaxCheck service id
            /// </summary>
            public const string GraphSyntaxCheck = "GraphBlockLogic.GraphSyntaxCheck";

            /// <summary>
            /// Service id for DOL online stuff
            /// </summary>
            public const string GraphOnlineService = "GraphBlockLogic.GraphOnlineService";

            /// <summary>
            /// GraphTextListManagerFactory service id
            /// </summary>
            public const string GraphTextListManagerFactory = "GraphBlockLogic.GraphTextListManagerFactory";

            /// <summary>
            /// GraphRenumberer service id
            /// </summary>
            public const string GraphRenumberer = "GraphBlockLogic.GraphRenumberer";

            /// <summary>
            /// GraphXRefLocationProvider service id
            /// </summary>
            public const string GraphXRefLocationProvider = "GraphBlockLogic.GraphXRefLocationProvider";

            /// <summary>
            /// GraphXMLAdapter service id
            /// </summary>
            public const string GraphXMLAdapter = "GraphBlockLogic.GraphXMLAdapter";

            /// <summary>
            /// GraphActionChecker service id
            /// </summary>
            public const string GraphActionChecker = "Siemens.Simatic.PlcLanguages.GraphBlockLogic.GraphActionChecker.GraphActionChecker";

            /// <summary>
            /// Code generation application for FBD and for LAD
            /// </summary>
            public const string IECPL_FBD_UnitCompiler = "IECPL.FLD.UnitCompiler";

            /// <summary>
            /// Code generation application for FBD and for LAD
            /// </summary>
            public const string IECPL_LAD_UnitCompiler = "IECPL.FLD.UnitCompiler";

            /// <summary>
            /// Code generation application for STL
            /// </summary>
            public const string IECPL_STL_UnitCompiler = "IECPL.STL.UnitCompiler";

            /// <summary>
            /// ID service for the classic code block special compiler
            /// </summary>
            public const string IECPL_Classic_CodeBlockCompiler = "IECPL.Classic.CodeBlockCompiler";

            /// <summary>
            /// ID service for the classic data block special compiler
            /// </summary>
            public const string IECPL_Classic_DataBlockCompiler = "IECPL.Classic.DataBlockCompiler";

            /// <summary>
            /// ID service for the plus code block special compiler
            /// </summary>
            public const string IECPL_Plus_CodeBlockCompiler = "IECPL.Plus.CodeBlockCompiler";

            /// <summary>
            /// ID service for the plus data block special compiler
            /// </summary>
            public const string IECPL_Plus_DataBlockCompiler = "IECPL.Plus.DataBlockCompiler";

            /// <summary>
            /// Service to initialize the symbol fragment for expressions and syntax colorization
            /// </summary>
            public const string BRIVOBEXInitService = "Siemens.Simatic.PlcLanguages.BrivobexPLL.BRIVOBEXInitService";

            public const string LibraryContentService = "Siemens.Simatic.PlcLanguages.BlockLogic.LibraryContentService";

            public const string InstructionProfileService = "Siemens.Simatic.PlcLanguages.BlockLogic.InstructionProfileService";

            /// <summary>
            /// Instruction profile view logic service.
            /// </summary>
            public const string InstructionProfileViewLogic = "Siemens.Simatic.PlcLanguages.BlockEditorFrame.InstructionProfileEditor.InstructionProfileViewLogic";

            /// <summary>
            /// service for the systemfolder service to synchronize with project
            /// </summary>
            public const string IECPLSystemfolderService = "PlcLanguages.Blocklogic.SystemfolderService";

            /// <summary>
            /// Access control service for online blocks (UI part).
            /// </summary>
            public const string IecplAccessControlProviderUI = "Siemens.Simatic.PlcLanguages.BlockLogic.IecplAccessControlProviderUI";

            /// <summary>
            /// Business logic part.
            /// </summary>
            public const string IecplAccessControlProvider = "Siemens.Simatic.PlcLanguages.BlockLogic.IecplAccessControlProvider";

            /// <summary>
            /// service for debugging of failsafe programs
            /// </summary>
            public const string FailsafeDebugFacade = "Siemens.Simatic.Safety.Tia.DebugService.FailsafeDebugFacade";

            /// <summary>
            /// key for the MDD Select feature component service for s7-plus and safety
            /// </summary>
            public const string MDDServiceFactory = "Siemens.Simatic.PlcLanguages.BlockLogic.MDDServiceFactory";

            /// <summary>
            /// key for the MDD cache service for s7-plus and safety
            /// </summary>
            public const string MddPersistentCache = "Siemens.Simatic.PlcLanguages.BlockLogic.MddPersistentCache";

            public const string MenuService = "Siemens.Automation.FrameApplication.Menu.MenuService";

            public const string PortalVersionInfoProvider = "Siemens.Simatic.PlcLanguages.BlockLogic.PortalVersionInfoProvider"; 

            public const string SplSwTargetProvider = "Siemens.Simatic.Lang.SwTarget.SplSwTargetProvider";

            public const string PrintStandardTO = "Siemens.Simatic.PlcLanguages.Printing.PrintingPLBlock";

            public const string IecplObjectNotificationService = "Siemens.Simatic.PlcLanguages.BlockLogic.IecplObjectNotificationService";

            public const string IecplObjectNotificationServiceNT = "Siemens.Simatic.Lang.Notification.IecplObjectNotificationService";

            public const string ElementaryDataTypeService = "Siemens.Automation.DomainServices.ElementaryDataTypeService";

            /// <summary>
            /// The same string is declared as BusinessLogicServiceId.BRIVOBEXNavigatorService.
            /// </summary>
            public const string BRIVOBEXNavigatorService = "PlcLanguages.BRIVOBEXBusinessLogic.BRIVOBEXNavigatorService";

            public const string LibraryVersionService = "Siemens.Simatic.PlcLanguages.BlockLogic.LibraryVersionService";

            public const string MakeConsistencyInfoService = "Siemens.Simatic.PlcLanguages.PLCrossRef.MakeConsistencyInfoService";

            public const string OnlineBlockModificationService = "PlcLanguages.BlockLogic.OnlineBlockModificationService";

            /// <summary>
            /// ID service for transient general load service
            /// </summary>
            public const string LoadFactory = "Siemens.Simatic.AlarmServices.LangConnector.LoadFactory";

            public const string WorkingContext = "Siemens.Automation.Basics.IWorkingContext";

            public const string IECPLCompareManager = "Siemens.Simatic.PlcLanguages.BlockLogic.BlockCompare.IECPLCompareManager";

            /// <summary>
            /// Service ID to load failsafe program. The service verifies the Fsignatures.
            /// </summary>
            public const string FailsafeLoadService = "Siemens.Simatic.Safety.Tia.LoadService.FailsafeLoadService";

            /// <summary>
            /// Service ID to offer actions to F-Classifier Feature component.
            /// </summary>
            public const string FailsafeCompilerDescriptionExtensions = "Siemens.Simatic.Safety.Tia.BlockLogic.FailsafeCompilerDescriptionExtensions";

            /// <summary>
            /// Service ID to give failsafe userfeedback
            /// </summary>
            public const string FailsafeUserFeedback = "Siemens.Simatic.Safety.Tia.FailsafeUserFeedback";

            /// <summary>
            /// Service ID to to check if blocks are still failsafe or if the fsignatures have to removed (cleanup)
            /// </summary>
            public const string FailsafeClassifier = "Siemens.Simatic.Safety.Tia.FClassifier.FailsafeClassifierService";

            /// <summary>
            /// Service to make PlcLanguage usable in OMCommGridSearchView as global search provider
            /// </summary>
            public const string GlobalSearchProvider = "Siemens.Simatic.PlcLanguages.GlobalSearch.SPLSearchDataProvider";

            /// <summary>
            /// Service to Check and Repair CrossReferences
            /// </summary>
            public const string XRefCheckAndRepairConvert = "PlcLanguages.Consistency.XRef.XRefCheckAndRepairConvert";

            /// <summary>
            /// Service to extract block logic part of a plc content
            /// </summary>
            public const string BlockLogicExtraction = "BlockLogic.BlockLogicExtraction";

            /// <summary>
            /// Service to identify ident managers based on contexts.
            /// </summary>
            public const string IdentManagerContextProviderBlock = "Siemens.Simatic.Lang.Blocklogic.IdentManagerContextProvider";

            /// <summary>
            /// Service to identify vat ident managers based on contexts.
            /// </summary>
            public const string IdentManagerContextProviderVat = "Siemens.Simatic.Lang.Vat.IdentManagerContextProvider";

            /// <summary>
            /// Service to create view container business logic for the global supervision container
            /// </summary>
            public const string ProDiagGlobalSupervisionContainerBLFactory = "ProDiag.OperandSupervision.BL.GlobalSupervisionContainerFactory";

            /// <summary>
            /// Service to create view container business logic for the block type supervision container
            /// </summary>
            public const string ProDiagBlockTypeSupervisionContainerBLFactory = "ProDiag.OperandSupervision.BL.BlockTypeSupervisionContainerFactory";

            /// <summary>
            /// Service Id for printing a DeclEditorBlock
            /// </summary>
            public const string DeclEditorPrint = "Siemens.Simatic.PlcLanguages.TextualInterfaceEditor.PrintingDeclEditorBlock";
            /// <summary>
            /// Service Id of the ProDiagImportExportService
            /// </summary>
            public const string ProDiagImportExportService = "Siemens.Simatic.Lang.ProDiagSv.DOL.ImportExport.ImportExportService";
            /// <summary>
            /// Service Id of the SupervisionInfoService
            /// </summary>
            public const string ProDiagSupervisionInfoService = "Siemens.Simatic.Lang.ProDiagSv.UI.Services.SupervisionInfoService";
            
            /// <summary>
            /// Service Id of the SupervisionManager
            /// </summary>
            public const string ProDiagSupervisionManager = "Siemens.Simatic.Lang.ProDiagSv.DOL.Services.SupervisionManager";

            /// <summary>
            /// Id of the Code Generation Application to overload the program behavior
            /// </summary>
            public const string ProDiagSetSupervisionFbForAllSvInIDb = "IECPL.ProDiag.SetSupervisionFbForAllSvInIDb";

            /// <summary>
            /// Factory for the assigned ProDiag FB control facade.
            /// </summary>
            public const string AssignedProDiagFbControlFacadeFactory = "Siemens.Simatic.Lang.ProDiagSv.UI.AssignedProDiagFbExtension.AssignedProDiagFbControlFacadeFactory";

            /// <summary>
            /// <para>For creation of an instance of <see cref="BlockLogic.Fingerprints.FingerprintBLFactory"/></para>
            /// </summary>
            public const string FingerprintBLFactory = "BlockLogic.FingerprintBLFactory";

            /// <summary>
            /// <para>For creation of ValueProducer for <see cref="BlockLogic.Fingerprints.FingerprintDataSinkFactory"/></para>
            /// </summary>
            public const string FingerprintDataSinkFactory = "BlockLogic.FingerprintDataSinkFactory";

            /// <summary>
            /// <para>For creation of ValueProducer for <see cref="BlockLogic.Fingerprints.Fingerprint8ByteDataSinkFactory"/></para>
            /// </summary>
            public const string Fingerprint8ByteDataSinkFactory = "BlockLogic.Fingerprint8ByteDataSinkFactory";

            /// <summary>
            /// <para>Collecting service className for access to some services, which are required for calculation of fingerprints</para>
            /// </summary>
            public const string FingerprintInfrastructureServices = "BlockLogic.FingerprintInfrastructureServices";

            /// <summary>
            /// ServiceProvider for supporting user-defined deferred upgrade. Service needed for deferredUpgrade in onlinemodus only
            /// </summary>
            /// <remarks>Only used in kdbPlus but not plc dependent so the definition should be part in kdbPlus but there is no possibility to distinguish between intergraph and kdbPlus while creating business logic services</remarks>
            public const string DeferredUpgradeService = "Siemens.Simatic.Lang.Upgrade.DeferredUpgradeService";

            public const string UMACAccessControl = "Siemens.Automation.Security.AccessControl.AccessCheck";

            /// <summary>
            /// Service Id for the ident manager programm xref service
            /// </summary>
            public const string IdentManagerProgramXRef = "PlcLanguages.IdentManager.ProgramXRefService";

            /// <summary>
            /// Service Id for the ident manager factory
            /// </summary>
            public const string IdentManagerFactory = "PlcLanguages.BlockLogic.IdentManager";

            /// <summary>
            /// Service Id for the ident manager global notification service
            /// </summary>
            public const string GlobalIdentManagerNotificationService = "PlcLanguages.IdentManager.GlobalNotificationService";

            /// <summary>
            /// Service Id for the IecplMethodProvider service
            /// </summary>
            public const string IecplMethodProvider = "Siemens.Simatic.HwConfiguration.BusinessLogic.IECPL.IECPLMethodProvider";

            /// <summary>
            /// Service Id for the PlcContentFactory service
            /// </summary>
            public const string PlcContentFactory = "Siemens.Simatic.PlcLanguages.BlockLogic.Online.Plus.PlcContentInfo.PlcContentFactory";

            /// <summary>
            /// Service Id for the generate blocks informer
            /// </summary>
            public const string GenerateBlocksNotificationBroker = "Siemens.Simatic.PlcLanguages.GenerateBlocksNotificationBroker";

            /// <summary>
            /// Service Id for the value formatter factory.
            /// </summary>
            public const string ValueFormatterFactory = "Siemens.Simatic.Lang.ValueFormatting.ValueFormatter";

            /// <summary>
            /// Provides a service for folder structure export and import
            /// </summary>
            public const string FolderStructureExchange = "Siemens.Simatic.PlcLanguages.BlockLogic.FolderStructureExchange";

            /// <summary>
            /// Provides a service for getting the current attribute security. Needed for synchronisation before compile (within proDiag service)
            /// </summary>
            public const string AttributeSecurity = "PlcLanguages.BlockLogic.AttributeSecurity";

            /// <summary>
            /// DL for Protection Wizzard
            /// </summary>
            public const string ProtectionWorkflows = "Siemens.Automation.AdvancedProtection.ProtectionWorkflows";

            /// <summary>
            /// business logic service for know-how protection DOL
            /// </summary>
            public const string KnowHowProtectionService = "Siemens.Simatic.Lang.Blocks.DOLInternal.KnowHowProtectionService";

            public const string DownloadSetServiceFactory = "Simatic.PlcLanguages.BlockLogic.Online.Plus.DownloadSetServiceFactory";

            /// <summary>
            /// business logic factory for BL services for program units
            /// </summary>
            public const string ProgramUnitServiceFactory = "Siemens.Simatic.Lang.ProgUnit.BusinessLogicFactories.ServiceFactory";
            
            /// <summary>
            /// Service Id for global notification broker.
            /// Note: Should be shared with Lang. This service is business logic that is needed on library layer.
            /// </summary>
            public const string InstructionProxyNotificationService = "Siemens.Simatic.Lang.Notification.InstructionProxyNotificationService";

            /// <summary>
            /// Service ID for access to the SPL online service provider
            /// </summary>
            public const string SplOnlineServiceProvider = "Siemens.Simatic.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider";

            /// <summary>
            /// Service ID for access to the SPL online state changed provider
            /// </summary>
            public const string SplOnlineStateChangedProvider = "Siemens.Simatic.Lang.Online.Adapters.OfferedServices.SplOnlineStateChangedProvider";

            /// <summary>
            /// Service ID for Mc7plusFactory
            /// </summary>
            public const string Mc7plusFactory = "Siemens.Simatic.PlcLanguages.MC7plus.Factory";

            /// <summary>
            /// Service ID for access to the license manager
            /// </summary>
            public const string LicenseManager = "Siemens.Automation.Basics.LicenseManager";

            /// <summary>
            /// Service ID for Parser features
            /// </summary>
            public const string ParserFactory = "Siemens.Simatic.Lang.Infrastructure.Parser.ParserFactory";

            /// <summary>
            /// Service ID for access to the SPL Make state provider
            /// </summary>
            public const string SplMakeStateProvider = "Siemens.Simatic.Lang.Build.DOL.SplMakeStateProviderDlc";

            /// <summary>
            /// Service ID for access to the SPL Make dependency provider
            /// </summary>
            public const string SplMakeDependencyProvider = "Siemens.Simatic.Lang.Build.DOL.SplMakeDependencyProviderDlc";

            /// <summary>
            /// Service ID for the make state propagation repairer
            /// </summary>
            public const string MakeStatePropagationRepairerDlc = "Siemens.Simatic.Lang.Build.DOL.MakeStatePropagationRepairerDlc";
        }

        /// <summary>
        /// IECPL Block Attributes ExpandoKeys for ExpandableObject 
        /// </summary>
        public static class ExpandoBlockAttributes
        {
            /// <summary>
            /// The block property that influences the symbolic representation of elements in the knowhow protected blocks.
            /// </summary>
            public const string KHP_BLOCK_MODEL_VERSION = "KHP_BLOCK_MODEL_VERSION";

            /// <summary>
            /// Indicates an unxpected online version. The object has been loaded from a new online state.
            /// </summary>
            public const string InvalidOnlineVersion = "InvalidOnlineVersion";

            /// <summary>
            /// Expando keys are looked up by the string value, not by the member name, so renaming
            /// a member leaves the key unchanged, while changing the string changes the key.
            /// </summary>
            public const string ESLanguageLevel = "ESLanguageLevel";

            public const string ESFunctionalityLevel = "ESFunctionalityLevel";

            public const string TargetFamily = "TargetFamily";

            public const string BlockLanguageLevel = "BlockLanguageLevel";

            public const string AdditionalMAC = "AdditionalMAC";

            public const string CompatibilityVersion = "CompatibilityVersion";
            public const string ClientExtensionData = "ClientExtensionData";
            public const string PreferablyRenumbered = "PreferablyRenumbered";
            /// <summary>
            /// Symbol information requested by the user. True if Symboltable namespace is requested or Symbol.
            /// Orthogonal to the existence of the namespace in the block.
            /// </summary>
            public const string SymbolInformationRequested = "SymbolInformationRequested";
            /// <summary>
            /// Symbol path requested by the user. True if Symboltable namespace and Path is requested.
            /// Orthogonal to the existence of the namespace in the block.
            /// </summary>
            public const string SymbolInformationPathRequested = "SymbolInformationPathRequested";
            public const string RecountSymbolInformation = "RecountSymbolInformation";

            public const string BlockNameOffset = "BlockNameOffset";

            public const string NeverRemoveFromSystemFolder = "NeverRemoveFromSystemFolder";

            public const string DownloadTime = "DownloadTime";
            public const string DownloadHistory = "DownloadHistory";
            public const string EnableVariableReadback = "EnableVariableReadback";

            public const string BlockAppearance = "BlockAppearance";

            /// <summary>
            /// service needed in order to detect erroneous initial values recognized by ESTL
            /// </summary>
            public const string InitialValuesChanged = "InitialValuesChanged";

            public const string ReleaseCount = "ReleaseCount";
            public const string FreezeInterface = "FreezeInterface";
            /// <summary>
            /// The interface as xmlstring together with Architecture information
            /// </summary>
            public const string FreezedInterfaceXml = "FreezedInterfaceXml";
            public const string PenaltyBytes = "PenaltyBytes";
            /// <summary>
            /// number of decrypted pseudo code byte in code block
            /// </summary>
            public const string UnencryptedCodeBinaryLength = "UnencryptedCodeBinaryLength";
            /// <summary>
            /// Use json cfg format like v.1 to download code 
            /// </summary>
            public const string CodeVersion1 = nameof(CodeVersion1);
            /// <summary>
            /// Marks whether the current interface view is the textual one
            /// </summary>
            public const string IsCurrentInterfaceViewTextual = "IsCurrentInterfaceViewTextual";
            /// <summary>
            /// Key for the textual view
            /// </summary>
            public const string TextualView = "TextualView";
            /// <summary>
            /// Key for the declaration tree data of the declaration editor
            /// </summary>
            public const string DeclarationTreeDataBag = "Siemens.Simatic.PlcLanguages.DeclarationEditor.DeclarationEditorView.DeclarationTreeExpando";
            /// <summary>
            /// Key for the library conformance
            /// </summary>
            public const string LibraryConformance = "LibraryConformance";
            /// <summary>
            /// The local data length if the block is compiled with Block Compatibility "NENA" set
            /// </summary>
            public const string LocalNenaDataLength = nameof(LocalNenaDataLength);
            /// <summary>
            /// The local data length if the block is compiled with Block Compatibility "PN/IO" set
            /// </summary>
            public const string LocalClassicDataLength = nameof(LocalClassicDataLength);
            /// <summary>
            /// Contains the value of the compile time represented as ticks
            /// </summary>
            public const string CompileTime = nameof(CompileTime);
            /// <summary>
            /// The key string "ConnPointGuid" differs from the member name.
            /// </summary>
            public const string ConnProgGuid = "ConnPointGuid";
            /// <summary>
            /// Key for retrieving the partner guid.
            /// The partner guid is used to mark calls to global libraries
            /// which provide own backup of connected blocks aside from original project
            /// </summary>
            public const string ConnProgPartnerGuid = ConnProgGuid + "Partner";

            /// <summary>
            /// Key for bracket group instance info which is set on VirtualHierarchyNodes.
            /// </summary>
            [Obsolete("Use BlockLanguageConstants.ExpandoBracketGroupInstanceInfo instead.", true)]
            public const string BracketGroupInstanceInfo = "BracketGroupInstanceInfo";

            /// <summary>
            /// Online state of ImportedEventValueEnable online value
            /// </summary>
            public const string ImportedEventValueEnableActual = "ImportedEventValueEnableActual";

            /// <summary>
            /// Initial value in project of ImportedEventValueEnable 
            /// </summary>
            public const string ImportedEventValueEnableInitial = "ImportedEventValueEnableInitial";

            /// <summary>
            /// Value ImportedEventValue of 'EventClassNumber'
            /// </summary>
            public const string ImportedEventValueEventClassNumber = "ImportedEventValueEventClassNumber";

            /// <summary>
            /// Value ImportedEventValue of 'EventNumber'
            /// </summary>
            public const string ImportedEventValueEventNumber = "ImportedEventValueEventNumber";

            /// <summary>
            /// Value ImportedEventValue of 'LastModified'
            /// </summary>
            public const string ImportedEventValueLastModified = "ImportedEventValueLastModified";

            /// <summary>
            /// Value ImportedEventValue of 'MaxBufferedEvents'
            /// </summary>
            public const string ImportedEventValueMaxBufferedEvents = "ImportedEventValueMaxBufferedEvents";

            /// <summary>
            /// Value ImportedEventValue of 'Priority'
            /// </summary>
            public const string ImportedEventValuePriority = "ImportedEventValuePriority";

            /// <summary>
            /// Value ImportedEventValue of 'ReactionWithoutOb'
            /// </summary>
            public const string ImportedEventValueReactionWithoutOb = "ImportedEventValueReactionWithoutOb";

            /// <summary>
            /// Value ImportedEventValue of 'Threshold'
            /// </summary>
            public const string ImportedEventValueThreshold = "ImportedEventValueThreshold";

            /// <summary>
            /// key in BlockProperties for downloadkeys for the download of hierarchy groups to OMSp
            /// </summary>
            public const string OMSpTypeInfoDownloadKeys = "OMSpTypeInfoDownloadKeys";

            /// <summary>
            /// marker for obsolete online block
            /// </summary>
            public const string NotSupportedAfterUpload = "NotSupportedAfterUpload";

            /// <summary>
            /// store Retentivity of instrdb node in expando attribute 
            /// </summary>
            public const string Retentivity = "Retentivity";

            /// <summary>
            /// store Classic Block checksum (XOR) of instrdb node in expando attribute 
            /// </summary>
            public const string ClassicBlockChecksum = "BlockChecksum";

            /// <summary>
            /// MultiInstanceCapability
            /// </summary>
            public const string MultiInstanceCapability = "MultiInstanceCapability";

            /// <summary>
            /// Renumberblocking idents extra property
            /// </summary>
            public const string RenumberBlockingIdents = "RenumberBlockingIdents";
            /// <summary>
            /// Renane blocking idents extra property;
            /// </summary>
            public const string RenameBlockingIdents = "RenameBlockingIdents";
            /// <summary>
            /// Event Modified time stamp extra property;
            /// </summary>
            public const string EventModifiedTimeStamp = "EventModifiedTimeStamp";
            /// <summary>
            /// Set InterfaceTagsWithoutData explicitly for download in RAM
            /// </summary>
            public const string ForceDownloadWithReInitID = "ForceDownloadWithReInitID";

            /// <summary>
            /// store the MemoryLayoutSignatureConfiguration for non-optimized blocks
            /// stored in expando when leaving the Editor, not saved for blocks with opti-bit set.
            /// </summary>
            public const string MemoryLayoutSignatureConfiguration = "MemorySignatureConfiguration";


            /// <summary>
            /// The external signature from compiled failsafeCPDs (CPS, CPU, CPF)
            /// </summary>
            public const string ExternalSignature = "ExternalSignature";

            /// <summary>
            /// The external additionl MAC for failsafe programs from compiled failsafeCPDs (CPS, CPU, CPF)
            /// </summary>
            public const string ExternalAdditionalMAC = "ExternalAdditionalMAC";

            public const string AxPatchInfo = "AxPatchInfo";
        }

        /// <summary>
        /// StructureTag BinaryProperties (LoadableBinaryProperties)
        /// </summary>
        public static class ExpandoLoadableBinaryAttributes
        {
            public const string MAC = "MAC";

            /// <summary>
            /// Names for fields within the name table of the ExportUnit. The fail safe code CRC uses the id 
            /// through serialization of the block interface to .
            /// 1. The crc of the executable code (unsecure)
            /// </summary>            
            public const string FailSafeCrcCode = "FailSafeCrcCode";

            /// <summary>
            /// 2. The crc of the opti interface (without clearing the ESInterface_Opti part)
            /// </summary>            
            public const string FailSafeCrcOpti = "FailSafeCrcOpti";

            /// <summary>
            /// Key for the closed immediate crc for failsafe blocks stored in LogicContainer in DocumentableEntry
            /// The closed code CRC has to be stored separately in the logic container,
            /// because all other informations, e.g. Interface are part of the document,
            /// also for the PlcLanguages root block. We have to store this CRC here.
            /// Using the ExportUnit is not possible, because this CRC is calculated
            /// only of the executable code, ignoring the CRCs calculate previously.
            /// </summary>
            public const string ClosedImmediateCrc = "ClosedImmediateCrc";
        }

        /// <summary>
        /// Ident Names of Systemfolders (and DL of Systemfolders)
        /// </summary>
        public static class IECPLSystemfolderIdentifiers
        {
            /// <summary>
            /// Identifiers of DLs for Application Resources roots
            /// </summary>
            public static class ApplicationResources
            {
                /// <summary>
                /// Holds the same string as Systemfolder.ProgramResourcesFolder, so the two
                /// identifiers compare equal.
                /// </summary>
                public const string ProgramResources = "ProgramResourcesFolder";
                /// <summary>
                /// Holds the same string as Systemfolder.SystemDataTypeFolder.
                /// </summary>
                public const string SystemDataTypeResources = "SystemDataTypeFolder";
                public const string SafetyResources = "SafetyResourcesFolder";
                public const string ReportSystemErrorResources = "ReportSystemErrorFolder";
                public const string WebServerResources = "WebServerFolder";
                /// <summary>
                /// for FC related resources
                /// </summary>
                public const string FunctionChartResources = "FunctionChartFolder";
                /// <summary>
                /// Contains all application resources identidfer includint em above
                /// </summary>
                public const string AllResources = "AllResources";
            }

            /// <summary>
            /// System folder identifiers. Several of the strings differ from the member names, for
            /// example PLCDatatypeFolder is "ControllerDataTypeFolder".
            /// </summary>
            public static class Systemfolder
            {
                public const string ProgramUnitsFolder = "ProgramUnitsFolder";

                public const string ProgramBlocksFolder = "ProgramBlocksFolder";

                /// <summary>
                /// A subfolder id is the parent folder id followed by ".Subfolder".
                /// </summary>
                public const string ProgramBlocksSubFolder = "ProgramBlocksFolder.Subfolder";

                public const string TechnologicalObjectsFolder = "TechnologicalParamFolder";

                public const string PLCDatatypeFolder = "ControllerDataTypeFolder";

                /// <summary>
                /// Concatenated at compile time to "ControllerDataTypeFolder.Subfolder".
                /// </summary>
                public const string PLCDatatypeSubFolder = "ControllerDataTypeFolder." + "Subfolder";

                public const string ExternalSourceFolder = "ExternalSourceFolder";
                public const string WatchtableFolder = "WatchtablesFolder";

                public const string PLCTagsFolder = "ControllerTagsFolder";

                public const string PLCTagsOnlineFolder = "ControllerTagsOnlineFolder";

                public const string LibraryTypeSystemFolder = "LibraryTypeSystemFolder";
                public const string LibraryMasterCopySystemFolder = "LibraryMasterCopySystemFolder";

                public const string ProgramResourcesFolder = "ProgramResourcesFolder";
                public const string SystemBlocksFolder = "SystemBlocksFolder";
                public const string SystemDataTypeFolder = "SystemDataTypeFolder";
                public const string DocumentsFolder = "DocumentsFolder";
            }
        }

        /// <summary>
        /// ExpandoKeys of DocumentableEntries related to Ident instances
        /// </summary>
        public static class IdentESNodes
        {
            /// <summary>
            /// Key for AdditionalLoadableBinaryData (Structure Tag LoadableBinaryProperties) data reference in Identmanager
            /// </summary>
            public const string AdditionalLoadableBinaryData = "AdditionalLoadableBinaryData";
        }

        /// <summary>
        /// IdentManagerContextProvideGuids
        /// </summary>
        public static class IdentManagerContextProviderGuids
        {
            /// <summary>
            /// Each value is in the standard hyphenated Guid format without braces, so Guid.Parse
            /// accepts it.
            /// </summary>
            public const string BodyIdentManager = "256E1960-4E24-4683-B45C-42199F207B31";
            public const string VatIdentManager = "5A17885B-96B9-4BED-89AA-0F1C3A209109";
            public const string SupervisionContainerIdentManager = "3AA1CF28-A6DA-4FCD-B4C9-6A23D97CAE4E";
            public const string TraceIdentManager = "FCC8DA9F-6DF9-4C7B-9CC2-842F8BE29B07";
        }

        /// <summary>
        /// LibraryUserTypeAttributes
        /// </summary>
        public static class LibraryUserTypeAttributes
        {
            /// <summary>
            /// Origin information in a library is stored to find the master copy (HWCN, UDT, ...)
            /// </summary>
            public const string LibraryUserTypeTypeGuid = "LibraryUserTypeTypeGuid";
            /// <summary>
            /// Origin information in a library is stored to find the correct version of a master copy (HWCN, UDT, ...)
            /// </summary>
            public const string LibraryUserTypeVersionGuid = "LibraryUserTypeVersionGuid";
            /// <summary>
            /// The version to be displayed for the user if a library user type is shown
            /// </summary>
            public const string LibraryUserTypeDisplayVersion = "LibraryUserTypeDisplayVersion";

            /// <summary>
            /// The version of a library user type
            /// </summary>
            public const string LibraryUserTypeVersion = "Version";
        }

        /// <summary>
        /// ids for data context properties in the PLFolderCompareResultsPropertyClasses plugin.
        /// </summary>
        public static class PropertyId
        {
            /// <summary>
            /// Unlike the fingerprint ids below, this id has no namespace prefix.
            /// </summary>
            public const string IECPLCompareResult = "IECPLCompareResult";
            public const string OwnCompareState = "Siemens.Automation.DomainModel.IOnlineObjectData.OwnCompareState";

            /// <summary>
            /// [S7DCID] PlcLanguages.Fingerprints.FingerprintProperty.-: property id's for fingerprintValue
            /// </summary>
            public const string FingerprintPropertyPrefix = "PlcLanguages.Fingerprints.FingerprintProperty.";

            /// <summary>
            /// [S7DCID] PlcLanguages.Fingerprints.FingerprintProperty.AlarmUserData: Fingerprint property AlarmUserData
            /// </summary>
            public const string FingerprintAlarmUserData = "PlcLanguages.Fingerprints.FingerprintProperty.AlarmUserData";
            /// <summary>
            /// [S7DCID] PlcLanguages.Fingerprints.FingerprintProperty.Code: Fingerprint property Code.
            /// </summary>
            public const string FingerprintCode = "PlcLanguages.Fingerprints.FingerprintProperty.Code";
            /// <summary>
            /// [S7DCID] PlcLanguages.Fingerprints.FingerprintProperty.ProgramCodeWithOutComments: Fingerprint property ProgramCodeWithOutComments
            /// </summary>
            public const string FingerprintProgramCodeWithOutComments = "PlcLanguages.Fingerprints.FingerprintProperty.ProgramCodeWithOutComments";
            /// <summary>
            /// [S7DCID] PlcLanguages.Fingerprints.FingerprintProperty.Comments: Fingerprint property Comments
            /// </summary>
            public const string FingerprintComments = "PlcLanguages.Fingerprints.FingerprintProperty.Comments";
            /// <summary>
            /// [S7DCID] PlcLanguages.Fingerprints.FingerprintProperty.General: Fingerprint property general
            /// </summary>
            public const string FingerprintGeneral = "PlcLanguages.Fingerprints.FingerprintProperty.General";
            /// <summary>
            /// [S7DCID] PlcLanguages.Fingerprints.FingerprintProperty.Event: Fingerprint property event
            /// </summary>
            public const string FingerprintEvent = "PlcLanguages.Fingerprints.FingerprintProperty.Event";
            /// <summary>
            /// [S7DCID] PlcLanguages.Fingerprints.FingerprintProperty.Interface: Fingerprint property interface
            /// </summary>
            public const string FingerprintInterface = "PlcLanguages.Fingerprints.FingerprintProperty.Interface";
            /// <summary>
            /// [S7DCID] PlcLanguages.Fingerprints.FingerprintProperty.LibraryType: Fingerprint property library type
            /// </summary>
            public const string FingerprintLibraryType = "PlcLanguages.Fingerprints.FingerprintProperty.LibraryType";
            /// <summary>
            /// [S7DCID] PlcLanguages.Fingerprints.FingerprintProperty.Runtime: Fingerprint property runtime
            /// </summary>
            public const string FingerprintRuntime = "PlcLanguages.Fingerprints.FingerprintProperty.Runtime";
            /// <summary>
            /// [S7DCID] PlcLanguages.Fingerprints.FingerprintProperty.Supervision: Fingerprint property supervision
            /// Comment: Supervision = DOL
            /// </summary>
            public const string FingerprintSupervision = "PlcLanguages.Fingerprints.FingerprintProperty.Supervision";
            /// <summary>
            /// [S7DCID] PlcLanguages.Fingerprints.FingerprintProperty.TO: Fingerprint property TO
            /// </summary>
            public const string FingerprintTO = "PlcLanguages.Fingerprints.FingerprintProperty.TO";

            /// <summary>
            /// Obsolete without the error flag, so using this member only gives a compile warning.
            /// </summary>
            [Obsolete("This Property is not used")]
            public const string MultiUserEditable = "Siemens.Simatic.PlcLanguages.MultiUserEditable";

            /// <summary>
            /// Extra property to show proDiagVersion
            /// </summary>
            public const string ProDiagVersion = "PlcLanguages.BlockLogic.ProDiagProperties.ProDiagVersion";
            /// <summary>
            /// Extra property to show UseCentralTimestamp
            /// </summary>
            public const string UseCentralTimestamp = "PlcLanguages.BlockLogic.ProDiagProperties.UseCentralTimeStamp";
            public const string InitialValueAcquisition = "PlcLanguages.BlockLogic.ProDiagProperties.InitialValueAcquisition";
            public const string UnitNameExtension = "Siemens.Simatic.Lang.ProgUnit.UnitNameExtension";
            public const string OldNamespace = "Siemens.Simatic.Lang.ProgUnit.OldNamespace"; 
        }        
    }
}
