using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using TimestampType = Siemens.Welrator.PlcLanguages.BlockLogic.TimestampType;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// Shared helper methods used by both DataBlockCompilerFactory and CodeBlockCompilerFactory.
    /// </summary>
    internal static class CompilerUtilities
    {
        #region Public methods

        /// <summary>
        /// Updates the LastCompileTime timestamp on an IDataBlock or IFunction if the compile was successful.
        /// </summary>
        public static void UpdateLastCompileTimestamp(IBlockInternal block, bool compileSuccessful)
        {
            if (!compileSuccessful) return;

            // The stored value is DateTime.MinValue, not the current time; the property-changed
            // event below tells listeners the compile time changed.
            block.TimeStamps.Set(TimestampType.LastCompileTime, DateTime.MinValue);
            block.FirePropertyChangedEvent(typeof(IGeneralBlockResultData).FullName, "CompileTime");
        }

        /// <summary>
        /// Updates the LastCompileTime timestamp on an IUserDataType (PLC data type) if the compile was successful.
        /// </summary>
        public static void UpdateLastCompileTimestamp(IInternalUserDataType block, bool compileSuccessful)
        {
            // Same rule as the block overload: a failed compile leaves the timestamp and event
            // untouched.
            if (!compileSuccessful) return;

            block.TimeStamps.Set(TimestampType.LastCompileTime, DateTime.MinValue);
            block.FirePropertyChangedEvent(typeof(IGeneralBlockResultData).FullName, "CompileTime");
        }

        /// <summary>
        /// Updates the CurrentChangeState property on an object based on the compile result.
        /// </summary>
        public static void UpdateCurrentChangeState(IIECPLObject iecplObject, bool compileSuccessful)
        {
            // A successful compile clears the change state; any failure marks the object Changed
            // so it is picked up again.
            iecplObject.CurrentChangeState = compileSuccessful ? ChangeState.NoChange : ChangeState.Changed;
        }

        /// <summary>
        /// Checks if the block is a locked KHP block that requires special handling.
        /// </summary>
        public static bool IsLockedKhpBlock(IIECPLObject iecplObject)
        {
            // Objects without a protection language service are never treated as locked.
            var protection = iecplObject.GetLanguageService<IIecplObjectProtection>();
            if (protection == null)
                return false;
            if (protection.Protection == ProtectionMode.KnowHow
                && !protection.IsUnlocked
                && !iecplObject.CoreObject.IsLibElement())
            {
                // Know-how protection counts as locked only when not unlocked and not a library
                // element; instance DBs and UDT-kind DBs are excluded, every other object type is
                // locked.
                switch (iecplObject)
                {
                    case IDataBlock db:
                        if (!db.IsIDB && db.Kind != BlockKind.UDT)
                            return true;
                        break;
                    default:
                        return true;
                }
            }
            // Write protection counts as locked for any object kind and library elements too, as
            // long as it is not unlocked.
            if (protection.Protection == ProtectionMode.WriteProtection
                && !protection.IsUnlocked)
                return true;

            return false;
        }

        #endregion
    }
}
