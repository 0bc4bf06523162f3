using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy
{
    /// <summary>
    /// A part-library instruction as the diagram editor sees it; IFLDInternalGate is the gate that
    /// represents it inside a net.
    /// </summary>
    public interface IFLDInstruction
    {
        #region get#properties

        /// <summary>
        /// Two instructions with the same LibraryObjectId can still differ here, because this value
        /// tracks the library class version.
        /// </summary>
        Guid VersionId //based on class number from logic library
        {
            get;
        }
        Guid LibraryObjectId //UID of the instruction in the part library
        {
            get;
        }

        /// <summary>
        /// Read-only lists; callers should not add to or remove from them.
        /// </summary>
        IList<ILibraryParameterInfo> LibraryParameterInfo
        {
            get;
        }

        IList<TemplateParameter> TemplateParameterInfo
        {
            get;
        }

        #endregion

        #region get#set

        /// <summary>
        /// Can be set, unlike IFLDInternalGate.Name, so the instruction name may differ from its
        /// gate name.
        /// </summary>
        string Name
        {
            set;
            get;
        }

        // flag which decides whether this instruction uses the special enable and enable output pins(or not)
        bool EnEno
        {
            set;
            get;
        }

        #endregion

        #region methods

        //The string inserted in the box of the FLG
        string Display();

        //Returns true if autoMode is supported for the specified PLC and programming language
        bool IsAutoModeSupported(FLDTarget fldTarget, ProgrammingLanguage language);

        //Returns true if enabling/disabling of the enable output pin (ENO) is supported for the specified PLC and programming language
        bool IsEnoDeactivationSupported(FLDTarget fldTarget, ProgrammingLanguage language);

        //Returns true if the instruction supports element comments.
        bool IsElementCommentSupported();

        #endregion
    }
}
