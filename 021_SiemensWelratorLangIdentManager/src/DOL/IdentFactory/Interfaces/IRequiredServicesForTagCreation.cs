/*
 * Bundles the dependencies of general tag creation: the tag and constants subsystems, the tag
 * repository, target info, the ident repository, safety, the block, interface and constant ident
 * factories, tag data extraction, units and constant parsing. Unlike the simple and structured
 * bundles, it has no reference id providers and no announce callback.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    using System;
    using DOL.Administration.Interfaces;
    using static DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
    using static DOL.DependencyAbstraction.Safety.SafetySubsystem;
    using DOL.DependencyAbstraction.Tag.Interfaces;
    using static DOL.DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
    using DOL.DependencyAbstraction.Target.Interfaces;
    using DOL.DependencyAbstraction.Unit.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;


    internal interface IRequiredServicesForTagCreation
    {
        IIMTagServiceSubsystem TagSystem { get; }
        IEamtzTagRepository TagRepository { get; }
        IIMConstantsSubsystem ConstantsSystem { get; } 
        ITargetInfo TargetInfo { get; }
        IIdentRepository IdentRepository { get; }
        ISafetySubsystem SafetySubsystem { get; }
        IBlockIdentFactory BlockIdentFactory { get; }
        Func<IConstantIdentFactory> ConstantIdentFactory { get; }  
        IInterfaceIdentFactory InterfaceIdentFactory { get; }
        /// <summary>
        /// The structured and simple access factories come as delegates, so this bundle can be
        /// built before they exist, and each is fetched when invoked.
        /// </summary>
        Func<IStructuredTagIdentFactory> StructuredTagAccessIdentFactory { get; }
        Func<ISimpleTagIdentFactory> SimpleTagAccessIdentFactory { get; }
        ITagDataExtractor TagDataExtractor { get; }
        IImUnitService UnitService { get; }
        IParseConstants ParseConstants { get; }
    }
}
