/*
 * Bundles into one object the dependencies that simple tag ident creation needs: persistent and
 * temporary reference id providers, the tag subsystem and tag repository, the ident repository,
 * and block, safety, unit, tag-feature and tag data extraction services. Eventing state, Munich
 * mode, MDD tag info and the notification handler are delegates, so each value is obtained when
 * the delegate is invoked.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    using System;
    using DOL.Administration.Interfaces;
    using DOL.DependencyAbstraction;
    using DOL.DependencyAbstraction.Block.Interfaces;
    using static DOL.DependencyAbstraction.Safety.SafetySubsystem;
    using DOL.DependencyAbstraction.Tag;
    using DOL.DependencyAbstraction.Tag.Interfaces;
    using static DOL.DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
    using DOL.DependencyAbstraction.Unit.Interfaces;
    using DOL.IdentBl.Interfaces;
    using DOL.Notification.Manager.Interfaces;


    internal interface IRequiredServicesForSimpleTagCreation
    {
        /// <summary>
        /// There are two separate providers, so persistent and temporary idents can take their
        /// reference ids from different sources.
        /// </summary>
        IRefIdProvider PersRefIdProvider { get; }
        IRefIdProvider TempRefIdProvider { get; }
        IIMTagServiceSubsystem TagSystem { get; }
        IEamtzTagRepository TagRepository { get; }
        Action<IIdentPrivate> AnnounceIdentCreation { get; }
        Func<bool> IsEventingActive { get; }
        IBlockInfo BlockInfo { get; }
        IIdentRepository IdentRepository { get; }
        Func<MddTagInfo> GetMddTagInfo { get; }
        Func<bool> GetMunichMode { get; }
        ISafetySubsystem SafetySubsystem { get; }
        ITagDataExtractor TagDataExtractor { get; }
        IEamtzTagFeatureSet TagFeatures { get; }
        IImUnitService UnitService { get; }
        Func<IIdentNotificationHandler> GetNotificationHandler { get; }
    }
}
