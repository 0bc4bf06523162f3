/*
 * Declares the boundary of the constant ident subsystem, with two ways to obtain an IConstant:
 * from a display name, an init value and format flags, or from a constant object of the constants
 * subsystem.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentModel;
    using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
    using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Implementation;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    [BoundaryInterface(typeof(ConstantIdentFactory))]
    internal interface IConstantIdentFactory
    {
        /// <summary>
        /// The cross-reference location is nullable, so a constant can be created without a
        /// recorded use site.
        /// </summary>
        IConstant CreateConstant(CrossRefLocation? xref, string name, IInitInfo value, FormatFlags flags);

        /// <summary>
        /// IIMConstant is found through the static import of ConstantsSubsystem.
        /// </summary>
        IConstant CreateTagConstant(CrossRefLocation? xrefLocation, IIMConstant tag);
    }
}
