/*
 * Describes a tag of a tag table: its UDT check result, linked UDT and F-modules, target CPU,
 * address range, comment and owning table. It also offers a timestamp update and a revalidation
 * step.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents a tag of a tag table.
    /// </summary>
    public interface ITag : IFObject, IHasUnspecificCpu
    {
        UdtTagCheck ErrorReason { get; set; }

        void SetModifiedTimeToUtcNow();

        bool IsTagOfTypeUdt(bool isModifiableToCheck);

        bool TryGetUdtOfTag(out IUdt udt);

        bool TryGetTarget(out IFCpu fCpu);

        IEnumerable<IFModule> FModules { get; }

        bool HasValidAddress();

        IFailsafeAddressRange AddressRange { get; }

        string Comment { get; set; }

        /// <summary>
        /// The overall bit address range is given as a pair of ints.
        /// </summary>
        Tuple<int, int> OverallBitAddressRange { get; }

        ITagtable Tagtable { get; }

        /// <summary>
        /// exceptModules is a params array, so it can be left out or listed inline. updateTimestamp
        /// has no default and must always be passed.
        /// </summary>
        void RevalidateState(bool updateTimestamp, params IFModule[] exceptModules);
    }
}
