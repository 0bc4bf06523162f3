using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
    /// <summary>
    /// Base interface for both StructureItem branches created by IpiBlockBase elements and the CtsBlockBase elements.
    /// </summary>
    public interface IUnifiedStructureItemBase : IStructureItem, IStructMember, IAccessiblity
    {
        /// <summary>
        /// Member data behind this item, shared by the Ipi branch and the Cts branch.
        /// </summary>
        IMemberStructureDataBase BlockInterfaceItem { get; }
        /// <summary>
        /// Gets a value indicating whether a member of an DB derived from a classic FB or an IEC FB (instance).
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance of a libablock, otherwiese <c>false</c>.
        /// </value>
        bool IsDerivedFromLibraryType { get; }

        /// <summary>
        /// Function returns always true
        /// </summary>
        /// <returns>Always true</returns>
        bool HasTarget();
        ITypesafeAddressCRCContributor ArrayElement { get; }
        string Scope { get; }
        string Target { get; }
    }

    /// <summary>
    /// Base interface for a StructureRoot for both branches created by IpiBlockBase elements and the CtsBlockBase elements. 
    /// </summary>
    public interface IUnifiedStructureRoot : IUnifiedStructureItemBase, IStructureRoot
    {
        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <value>The structure target.</value>
        new IStructureTarget Target { get; }
    }

    /// <summary>
    /// Internal Base interface for a StructureRoot for both branches created by IpiBlockBase elements and the CtsBlockBase elements. 
    /// </summary>
    /// <seealso cref="Siemens.Automation.DomainServices.StructureProvider.IStructureItem" />
    internal interface IUnifiedStructureRootInternal : IUnifiedStructureRoot
    {
        /// <summary>
        /// Gets a value indicating whether this is an instance DB.
        /// </summary>
        /// <value><c>true</c> if an instance DB; otherwise, <c>false</c>.</value>
        bool IsInstanceDatablock { get; }

        /// <summary>
        /// Member data view of the root block.
        /// </summary>
        IMemberStructureDataView View { get; }

        /// <summary>
        /// The root's member data: its member view.
        /// </summary>
        new IMemberStructureDataView BlockInterfaceItem { get; }

        /// <summary>
        /// Name of the block that the root's members come from, which can differ from the root's
        /// own block, for example for an instance DB.
        /// </summary>
        string SourceBlockName { get; }
    }

}
