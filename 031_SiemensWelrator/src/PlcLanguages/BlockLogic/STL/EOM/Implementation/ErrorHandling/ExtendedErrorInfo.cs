/*
 * Property bag with optional details about an import error: the UIds of the statement, operand and
 * call info involved, a name and type, template data and ident information. ErrorLogger rewrites
 * its three UId properties in place.
 */
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.ErrorHandling
{
    internal class ExtendedErrorInfo : IExtendedErrorInfoEOM
    {
	    /// <summary>
	    /// The UIds are nullable, so null means the element is not involved; ErrorLogger skips null
	    /// UIds.
	    /// </summary>
	    public int? StatementUId { get; set; }

	    public int? Operation { get; set; }

	    public int? OperandUId { get; set; }

	    public string Name { get; set; }

	    public string Type { get; set; }

	    public int? CallInfoUId { get; set; }

	    public string TemplateName { get; set; }

	    public TemplateType? TemplateType { get; set; }

	    public string TemplateValue { get; set; }

	    public IIdentFactoryResult IdentFactoryResult { get; set; }

	    public IIdentDataEOM IdentData { get; set; }
    }
}
