namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class SectionExtensions
    {
        #region Public services

        /// <summary>
        /// Covers the class-local sections as well as the seven Local* sections.
        /// </summary>
        public static bool IsLocal(this Section newSymbolSection)
        {
            if(newSymbolSection.IsClassLocal())
            {
                return true;
            }

            switch (newSymbolSection)
            {
                case Section.LocalInput:
                case Section.LocalOutput:
                case Section.LocalInOut:
                case Section.LocalStatic:
                case Section.LocalTemp:
                case Section.LocalReturn:
                case Section.LocalConst:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsClassLocal(this Section newSymbolSection)
        {
            switch (newSymbolSection)
            {
                case Section.ClassStatic:
                case Section.ClassConstant:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Being the exact complement of IsLocal, a newly added Section value counts as global
        /// unless it is added to a list in IsLocal or IsClassLocal.
        /// </summary>
        public static bool IsGlobal(this Section newSymbolSection)
        {
            return !IsLocal(newSymbolSection);
        }

        /// <summary>
        /// Only the five global address sections have an address type. Every other section,
        /// including GlobalTimer's neighbours that are not listed, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static AddressType ToAddressType(this Section section)
        {
            switch (section)
            {
                case Section.GlobalInput:
                    return AddressType.InputAddress;
                case Section.GlobalOutput:
                    return AddressType.OutputAddress;
                case Section.GlobalMemory:
                    return AddressType.MemoryAddress;
                case Section.GlobalCounter:
                    return AddressType.CounterAddress;
                case Section.GlobalTimer:
                    return AddressType.TimerAddress;
                default:
                    throw new ArgumentOutOfRangeException("section");
            }
        }

        /// <summary>
        /// Static becomes ClassStatic only when the caller offers ClassStatic among
        /// possibleSections. Any other model section, such as a constant section, throws.
        /// </summary>
        public static Section ToNewSymbolSection(this Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section modelSection, IEnumerable<Section> possibleSections)
        {
            switch (modelSection)
            {
                case Lang.BlockInterface.DOLExternal.Section.Input:
                    return Section.LocalInput;
                case Lang.BlockInterface.DOLExternal.Section.Output:
                    return Section.LocalOutput;
                case Lang.BlockInterface.DOLExternal.Section.InOut:
                    return Section.LocalInOut;
                case Lang.BlockInterface.DOLExternal.Section.Static:
                    return possibleSections.Contains(Section.ClassStatic) ? Section.ClassStatic : Section.LocalStatic;
                case Lang.BlockInterface.DOLExternal.Section.Temp:
                    return Section.LocalTemp;
                case Lang.BlockInterface.DOLExternal.Section.Return:
                    return Section.LocalReturn;
                default:
                    throw new ArgumentOutOfRangeException("modelSection");
            }
        }

        /// <summary>
        /// ClassStatic and LocalStatic both map to Static, so converting Static to ClassStatic and
        /// back returns Static again.
        /// </summary>
        public static Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section ToBlockInterfaceSection(this Section newSymbolSection)
        {
            switch (newSymbolSection)
            {
                case Section.LocalInput:
                    return Lang.BlockInterface.DOLExternal.Section.Input;
                case Section.LocalOutput:
                    return Lang.BlockInterface.DOLExternal.Section.Output;
                case Section.LocalInOut:
                    return Lang.BlockInterface.DOLExternal.Section.InOut;
                case Section.LocalStatic:
                case Section.ClassStatic:
                    return Lang.BlockInterface.DOLExternal.Section.Static;
                case Section.LocalTemp:
                    return Lang.BlockInterface.DOLExternal.Section.Temp;
                case Section.LocalReturn:
                    return Lang.BlockInterface.DOLExternal.Section.Return;
                // LocalConst, ClassConstant and every global section end here, so this method
                // never throws.
                default:
                    return Lang.BlockInterface.DOLExternal.Section.NoSection;
            }
        }
        #endregion
    }
}
