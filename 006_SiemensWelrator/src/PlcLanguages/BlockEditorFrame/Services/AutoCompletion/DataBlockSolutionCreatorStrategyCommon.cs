/*
 * Decides whether a data block of a given kind may be referenced as a whole where a value of one
 * of the allowed pin types is expected. Each kind checks its own set of type classes.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal static class DataBlockSolutionCreatorStrategyCommon
    {
        /// <summary>
        /// Checks whether the <paramref name="allowedTypes"/> allows a structure access for a given <paramref name="type"/>
        /// </summary>
        internal static bool IsStructuralReference(IPinTypeCollection allowedTypes, DatablockType type)
        {
            // Each case returns true as soon as one listed type class is allowed. Otherwise it
            // breaks to the final false, as does any kind without a case.
            switch (type)
            {
                case DatablockType.DB_TIMER:
                {
                    if (allowedTypes.Contains(TypeClass.S5Timer)
                        || allowedTypes.Contains(TypeClass.CtTimer)
                        || allowedTypes.Contains(TypeClass.TMWord)
                        || allowedTypes.Contains(TypeClass.IEC_TMR)
                        || allowedTypes.Contains(TypeClass.IEC_TON)
                        || allowedTypes.Contains(TypeClass.IEC_TOF)
                        || allowedTypes.Contains(TypeClass.IEC_PULSE)
                        || allowedTypes.Contains(TypeClass.IEC_PWTON)
                        || allowedTypes.Contains(TypeClass.IEC_PWTOF)
                        || allowedTypes.Contains(TypeClass.IEC_STP)
                        || allowedTypes.Contains(TypeClass.FBTimer))
                    {
                        return true;
                    }

                    break;
                }

                // Unlike timers, counters also accept Struct and IncompleteType. With only Struct
                // allowed, DB_COUNTER returns true and DB_TIMER returns false.
                case DatablockType.DB_COUNTER:
                {
                    if (allowedTypes.Contains(TypeClass.CtCounter)
                        || allowedTypes.Contains(TypeClass.IEC_CTR)
                        || allowedTypes.Contains(TypeClass.Struct)
                        || allowedTypes.Contains(TypeClass.IncompleteType))
                    {
                        return true;
                    }

                    break;
                }
                // A pin container qualifies only where AnyPointer is allowed.
                case DatablockType.DB_PINCONTAINER:
                {
                    if (allowedTypes.Contains(TypeClass.AnyPointer))
                    {
                        return true;
                    }

                    break;
                }
                // These four kinds share one rule: Struct or IncompleteType must be allowed.
                case DatablockType.DB_INSTANCE:
                case DatablockType.DB_STRUCT:
                case DatablockType.DB_UDT:
                case DatablockType.DB_BRIVOBEX_INSTANCE:
                {
                    if (allowedTypes.Contains(TypeClass.Struct)
                        || allowedTypes.Contains(TypeClass.IncompleteType))
                    {
                        return true;
                    }

                    break;
                }
            }

            return false;
        }
    }
}
