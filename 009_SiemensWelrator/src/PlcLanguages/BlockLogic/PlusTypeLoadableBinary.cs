/*
 * Wraps the loadable binary of a user data type, using the LoadablePlusDataTypeData model type.
 * GetExistingLoadableBinary only looks the binary up and returns null when none is linked.
 * TryGetOrCreateLoadableBinary returns false with a null result for a null type, a library type or
 * a type on a classic PLC. Otherwise it gets or creates the binary and returns true.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    sealed class PlusTypeLoadableBinary : PlusLoadableBinaryBase, IPlusTypeLoadableBinary, IPlusTypeLoadableBinaryRead
    {
        #region static methods

        internal static IPlusTypeLoadableBinary GetExistingLoadableBinary(IUserDataType userDataTypeObject)
        {
            return GetOrCreateLoadableBinary<PlusTypeLoadableBinary>(userDataTypeObject, LoadablePlusDataTypeData.TypeId, create: false);
        }


        internal static bool TryGetOrCreateLoadableBinary(IUserDataType userDataTypeObject, out IPlusTypeLoadableBinary loadableBinary)
        {
            loadableBinary = null;

            if (userDataTypeObject == null)
            {
                return false;
            }

            if (userDataTypeObject.PlcLibraryInfo != null)
            {
                    return false;
            }

            if (userDataTypeObject.PLC.IsClassicPLC)
            {
                return false;
            }

            loadableBinary = GetOrCreateLoadableBinary<PlusTypeLoadableBinary>(userDataTypeObject, LoadablePlusDataTypeData.TypeId);

            return true;
        }

        /// <summary>
        /// GetOrCreateLoadableBinary calls this through its new() constraint and then calls Attach.
        /// </summary>
        public PlusTypeLoadableBinary()
        {
        }
        #endregion
    }
}
