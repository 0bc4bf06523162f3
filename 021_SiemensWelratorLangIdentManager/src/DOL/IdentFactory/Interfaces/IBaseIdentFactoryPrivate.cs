/*
 * Gives each ident factory subsystem one shared object through which it reaches the others: the
 * specialised factories, the tag and constant service subsystems, the two ref-id providers, the
 * ident manager and the dictionary facade. Every member is read-only except DerefValidator, which
 * can be replaced after construction.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentModel;

    using Workflow.Interfaces;

    /// <summary>
    /// Noncommiting interface to solve circular depencies between factory subsystems
    /// </summary>
    internal interface IBaseIdentFactoryPrivate : DOLInternal.Factory.IBaseIdentFactoryInternal
    {
        /// <summary>
        /// The implementation object also exposes the ref-id providers, ident managers, dictionary
        /// facade and external xref location manager, so the same dependencies can be reached
        /// either here or through Impl.
        /// </summary>
        IIdentFactoryImplPrivate Impl { get; }

        IInterfaceIdentFactory InterfaceSubsystem { get; }
        ITagIdentFactory TagIdentSubsystem { get; }
        DependencyAbstraction.Tag.TagServiceEncapsulatingModule.IIMTagServiceSubsystem
            TagServiceSubsystem { get; }
        DependencyAbstraction.GlobalConstant.ConstantsSubsystem.IIMConstantsSubsystem
            ConstantServiceSubsystem { get; }
        /// <summary>
        /// Unlike its sibling subsystems, this is typed as the concrete BlockIdentFactoryImpl, so
        /// callers see the whole class and not only the IBlockIdentFactory boundary.
        /// </summary>
        BlockIdentFactoryImpl BlockSubsystem { get; }
        ILibraryIdentFactory LibrarySubsystem { get; }

        ReferenceOperandCreation ReferenceOperandCreation { get; }

        ISimpleTagIdentFactory SimpleTagIdentFactory { get; }

        IStructuredTagIdentFactory StructuredTagIdentSubsystem { get; }

        IConstantIdentFactory ConstantIdentFactory { get; }

        INamedValueIdentsFactory NamedValueIdentsSubsystem { get; }

        // dependencies to other subsystems
        Administration.Interfaces.IIdentAdministrationFacade IdentDictionaryFacade { get; }

        /// <summary>
        /// Both providers share the IRefIdProvider type, so only the name suffix tells the
        /// persistent one from the temporary one; the compiler will not catch a swap.
        /// </summary>
        IRefIdProvider RefIdProvider_PersIdents { get; }

        IRefIdProvider RefIdProvider_TempIdents { get; }

        // dependencies to Ident Manager
        IBaseIdentManagerPrivate MyBaseIdentManager { get; }

        IIdentManagerPrivate MyIdentManager { get;  }

        //dependencies to IdentBL
        /// <summary>
        /// identifier validator for validation identifiers during the dereferencing operation
        /// in proper IdentBl module. 
        /// </summary>
        DereferenceValidator DerefValidator { get; set; }

        Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi.IIdentCompatibleXRefLocationManager ExternalXRefLocationManager { get; }

    }
}
