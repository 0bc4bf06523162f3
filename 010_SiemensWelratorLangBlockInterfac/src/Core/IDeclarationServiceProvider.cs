/*
 * Central access point for declaration services. It creates storage managers and member data or
 * structural views for a declaration, resolves a working context for a core object and an
 * interface context for a declaration, and exposes the IECPL facade, the offset calculator
 * factory, the intellisense type info provider factory and the version element workflow handler.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding;
using Siemens.Welrator.Lang.IPI.DOLInternal.Services;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockInterface.Core
{
    internal interface IDeclarationServiceProvider
    {
        IIecplFacade IecplFacade { get; }

        IStorageManager CreateStorageManager(IDeclaration declaration);

        IWorkingContext GetWorkingContext(ICoreObject coreObject);

        InterfaceContext GetContext(IDeclaration declaration, bool withoutFeatures = false);

        IOffsetCalculatorFactory OffsetCalculator { get; }

        /// <summary>
        /// Both view factories include all view elements unless a narrower ViewElements value is
        /// passed.
        /// </summary>
        IMemberDataView CreateMemberDataView(IDeclaration declaration, ViewElements elements = ViewElements.All);

        IMemberStructuralView CreateStructuralView(IDeclaration declaration, ViewElements elements = ViewElements.All);

        IntellisenseTypeInfoProviderFactory IntellisenseTypeInfoProviderFactory { get; }

        IVersionElementWorkflowHandler VersionElementWorkflowHandler { get; }
    }
}
