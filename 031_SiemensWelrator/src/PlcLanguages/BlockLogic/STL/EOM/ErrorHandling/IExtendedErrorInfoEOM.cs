using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling
{
    /// <summary>
    /// Every member is optional. The nullable ints tell an unset UId apart from UId 0. Operation
    /// holds an STLOperatorEOM as int, so 0 means No_oprt, and reordering that enum changes how
    /// stored values read.
    /// </summary>
    interface IExtendedErrorInfoEOM
    {
        /// <summary>
        /// Optional. The UID of the faulty statement.
        /// </summary>
        int? StatementUId { get; set; }

        /// <summary>
        /// Optional. The enum STLOperatorEOM of the faulty statement.
        /// </summary>
        int? Operation { get; set; }

        /// <summary>
        /// Optional. The UID of the faulty operand.
        /// </summary>
        int? OperandUId { get; set; }

        /// <summary>
        /// Optional. The name of the object that caused this error.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Optional. The type of the object that caused this error.
        /// </summary>
        string Type { get; set; }

        /// <summary>
        /// Optional. The UID of the call info that caused this error.
        /// </summary>
        int? CallInfoUId { get; set; }

        /// <summary>
        /// Template name for this operand.
        /// </summary>
        string TemplateName { get; set; }

        /// <summary>
        /// Template type for this operand.
        /// </summary>
        Ident.TemplateType? TemplateType { get; set; }

        /// <summary>
        /// Template value for this operand.
        /// </summary>
        string TemplateValue { get; set; }

        /// <summary>
        /// Optional. The factory result that may have been received while creating 
        /// data. See IIdentFactoryResult for further information.
        /// </summary>
        IIdentFactoryResult IdentFactoryResult { get; set; }

        /// <summary>
        /// Optional. The ident data of the object that encounterd the error.
        /// </summary>
        IIdentDataEOM IdentData { get; set; }
    }
}
