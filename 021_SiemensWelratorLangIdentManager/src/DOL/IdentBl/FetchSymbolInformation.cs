namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.IdentManager;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Instruction;
    using Enums;

    /// <summary>
    /// contains logic to parse symbolInformation
    /// </summary>
    internal static class FetchSymbolInformation
    {
        /// <summary>
        /// decides which symbolInformation is requested
        /// </summary>
        /// <param name="libraryElement">instruction</param>
        /// <returns>symbolInformation for instruction</returns>
        internal static TypeOfSymbolInformation GetSymbolInformationFromIecplInstructionData(ICoreObject libraryElement)
        {
            // Elements that are not valid library instructions report TypeIsNotSet instead of
            // NoSymbolInformation.
            if (!PLCLibrarySymbolInformation.IsValidLibraryInstruction(libraryElement))
            {
                return TypeOfSymbolInformation.TypeIsNotSet;
            }

            IGenericAttributeSet expando = libraryElement.GetExpandoAttributes();
            if (expando == null)
            {
                // A valid instruction without an expando attribute set is treated as an error
                // rather than as needing no symbol information.
                throw new IdentManagerException(
                    "Error getting attributset IGenericAttributeSet from CoreObject of Type '" + libraryElement.GetType() + "'!");
            }

            bool expandoSymbolInformationRequired = GetExpandoAttribute("IecplSymbolInformationRequired", expando);

            return ExpandoAttributeToTypeOfSymbolInformation(
                GetExpandoAttribute("IecplSymbolInformationPathRequired", expando), 
                expandoSymbolInformationRequired);
        }

        /// <summary>
        /// decides which symboltype is needed
        /// </summary>
        /// <param name="someLibraryCoreObject">instruction</param>
        /// <param name="libService">pl interface</param>
        /// <param name="target">mc7p</param>
        /// <returns>needed symbol information type</returns>
        internal static TypeOfSymbolInformation GetSymbolInformation(ICoreObject someLibraryCoreObject, VELVOTROLibraryServiceInternal libService, ICoreObject target)
        {
            var libraryhelper = new LibraryHelper(libService, target);

            // The library element is first resolved to its instruction data, which holds the
            // expando attributes read below.
            return GetSymbolInformationFromIecplInstructionData(libraryhelper.GetIecplInstructionData(someLibraryCoreObject));
        }

        /// <summary>
        /// comprises both symbolInformation bits together
        /// </summary>
        /// <param name="isSymbolInformationPathRequired">bit for symbol path</param>
        /// <param name="isSymbolInformationRequired">bit for symbol information</param>
        /// <returns>symbolInformation of attribute values</returns>
        private static TypeOfSymbolInformation ExpandoAttributeToTypeOfSymbolInformation(bool isSymbolInformationPathRequired, bool isSymbolInformationRequired)
        {
            TypeOfSymbolInformation ret = TypeOfSymbolInformation.TypeIsNotSet;
            if (isSymbolInformationPathRequired)
            {
                ret |= TypeOfSymbolInformation.SymbolInformationPathRequested;
            }

            if (isSymbolInformationRequired)
            {
                ret |= TypeOfSymbolInformation.SymbolInformationRequested;
            }

            // When neither flag is set the result is NoSymbolInformation, so TypeIsNotSet is only
            // returned for invalid instructions.
            if (ret == TypeOfSymbolInformation.TypeIsNotSet)
            {
                ret = TypeOfSymbolInformation.NoSymbolInformation;
            }

            return ret;
        }

        /// <summary>
        /// gets the value for a symbolInformation bit out of an attribute set
        /// </summary>
        /// <param name="expandoAttributeString">string of the property</param>
        /// <param name="genericAttributeSet">attribute set</param>
        /// <returns>returns value</returns>
        private static bool GetExpandoAttribute(string expandoAttributeString, IGenericAttributeSet genericAttributeSet)
        {
            bool ret = false;
            
            object attributeValue = genericAttributeSet.GetAttribute(expandoAttributeString);
            if (attributeValue != null)
            {
                // A missing attribute reads as false; a present value that is not a bool makes
                // this cast throw InvalidCastException.
                ret = (bool)attributeValue;
            }

            return ret;
        }
    }
}
