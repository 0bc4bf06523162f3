/*
 * Bundles the dependencies for structured tag creation: the block and interface ident factories,
 * the safety subsystem, target and block information, both reference id providers, the ident
 * repository, MDD tag info, tag data extraction, units and constant parsing. A new ident can be
 * announced through the AnnounceIdentCreation callback.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    using System;
    using DOL.Administration.Interfaces;
    using DOL.DependencyAbstraction.Block.Interfaces;
    using static DOL.DependencyAbstraction.Safety.SafetySubsystem;
    using DOL.DependencyAbstraction.Tag;
    using DOL.DependencyAbstraction.Target.Interfaces;
    using DOL.DependencyAbstraction.Tag.Interfaces;
    using DOL.DependencyAbstraction.Unit.Interfaces;
    using DOL.IdentBl.Interfaces;
    using DOL.Notification.Manager.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;



    internal interface IRequiredServicesForStructuredTagCreation
    {
        ISafetySubsystem SafetySubsystem { get; }
        IBlockIdentFactory BlockIdentFactory { get; }  
        IInterfaceIdentFactory InterfaceIdentFactory { get; }
        /// <summary>
        /// This is a delegate, so the constant ident factory is fetched when invoked and need not
        /// exist when this bundle is built.
        /// </summary>
        Func<IConstantIdentFactory> ConstantIdentFactory { get; }
        Action<IIdentPrivate> AnnounceIdentCreation { get; }
        ITargetInfo TargetInfo { get; }
        IBlockInfo BlockInfo { get; }
        IRefIdProvider PersRefIdProvider { get; }
        IRefIdProvider TempRefIdProvider { get; }
        IIdentRepository IdentRepository { get; }
        Func<MddTagInfo> GetMddTagInfo { get; }
        ITagDataExtractor TagDataExtractor { get; }
        IImUnitService UnitService { get; }
        IParseConstants ParseConstants { get; }
    }
}
