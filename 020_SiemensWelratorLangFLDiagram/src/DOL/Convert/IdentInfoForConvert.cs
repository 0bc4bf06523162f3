using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Convert
{
    /// <summary>
    /// Provides TopSection() implementation which is temporary copied here from current FLD.
    /// </summary>
    public static class IdentInfoForConvert
    {
        /// <summary>
        /// Gets declaration <see cref="Section"/> which contains the identInfo object.
        /// </summary>
        /// <param name="interfaceAccess">The identInfo object. </param>
        /// <returns>The section declaration.</returns>
        /// <exception cref="ArgumentNullException">If the ConcretTypeObject has been provided as <c> null</c>.</exception>
        public static Section TopSection(this IInterfaceAccess interfaceAccess)
        {
            // The argument is cast to IIdent to reach its ident manager, so it must also implement
            // IIdent or the cast throws.
            if(interfaceAccess == null)
            {
                throw new ArgumentNullException(nameof(interfaceAccess));
            }

            return ((IBaseIdentManagerInternal)interfaceAccess.IdentManager).WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().CreateIdentInfo().TopSection(interfaceAccess);
        }
    }
}
