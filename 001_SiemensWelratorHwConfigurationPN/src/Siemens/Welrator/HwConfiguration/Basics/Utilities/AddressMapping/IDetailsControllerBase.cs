/*
 * The details controller that the name, partner, length, IO type and process image controllers are
 * built with: its interface submodule, position, sides, control updates and address lookup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    public interface IDetailsControllerBase
    {
        IConfigBase InterfaceSubmodule { get; }

        void UpdateRefreshableControls();

        void UpdateAllControls();

        int PositionNumber { get; }

        bool HasReverse { get; }

        bool HasRemote { get; }

        bool HasLocal { get; }

        IConfigBase GetLocalSubmoduleByPositionnumber();

        int DetailsNodeIdSuffix { get; }

        /// <summary>
        /// Gives a list, so one adapter name can map to several address objects.
        /// </summary>
        IList<IPropertyContainer> GetAddressObjectsByPropertyAdapterNamePC(System.String adapterName);
    }
}
