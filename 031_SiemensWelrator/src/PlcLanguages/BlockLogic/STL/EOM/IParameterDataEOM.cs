using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM
{
    /// <summary>
    /// Actual parameter of an STL call. Its fields match the arguments of
    /// ISTLCallInfoDataEOM.SetActPara, and only UId is writable.
    /// </summary>
    interface IParameterDataEOM
    {
        string PinName
        {
            get;
        }

        /// <summary>
        /// The section of the parameter (Input, Output ...).
        /// </summary>
        Section Section
        {
            get;
        }

        /// <summary>
        /// The type of the parameter as str.
        /// </summary>
        string Type
        {
            get;
        }

        /// <summary>
        /// The Id of the template which defines '@xx' of the pinname.
        /// </summary>
        string TemplateReference
        {
            get;
        }

        /// <summary>
        /// Unique Id for the data.
        /// </summary>
        int UId
        {
            get; set;
        }

        IIdentDataEOM OperandData
        {
            get;
        }

        IEnumerable<ICommentItemEOM> Comments
        {
            get;
        }
    }
}
