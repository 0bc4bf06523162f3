/*
 * Builds a lookup from failsafe program data members to the OPC UA providers that map them,
 * together with the kind of mapping. The constructor takes each provider of the given CPU and
 * reads up to six mapping strings from its object mapping. Each string is resolved to a data
 * member through the failsafe program, and strings that do not resolve are skipped. The provider
 * and mapping type are recorded on that member and recursively on all its children. Callers then
 * query with TryGetProviderCache, and Clear empties the table.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.CPU.SPL.UserConfiguration;
using Siemens.Welrator.Safety.Compiler;
using Siemens.Welrator.Safety.Flx.ViewModels.CopySafetyBlocksBetweenFEs;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model.Cpu;
using Siemens.Welrator.Safety.OpcUa.Provider;


namespace Siemens.Welrator.Safety.OpcUa.Server
{
    public class MemberCache
    {
        public Dictionary<IFDataMember, ProviderCache> Cache { get; set; } = new Dictionary<IFDataMember, ProviderCache>();

        public MemberCache( IFCpu fCpu )
        {
            // A null CPU yields an empty sequence, so the cache stays empty and FailsafeProgram is
            // never read.
            foreach ( var provider in fCpu?.FOpcUaProviders() ?? Enumerable.Empty<IFOpcUaProvider>() )
            {
                foreach ( var mapping in GetMappingStrings( provider ) )
                {
                    if ( fCpu.FailsafeProgram.TryFindDataMember( mapping.MappingString, out var dataMember ) )
                    {
                        AddSingleMapping( dataMember, provider, mapping.MappingType );
                    }
                }
            }
        }
        public void Clear()
        {
            Cache?.Clear();
        }

        /// <summary>
        /// For a member that no mapping reached, this returns false and providerCache is null.
        /// </summary>
        public bool TryGetProviderCache( IFDataMember dataMember, out ProviderCache providerCache )
        {
            return Cache.TryGetValue( dataMember, out providerCache );
        }

        /// <summary>
        /// Only the parts whose Has flag is set are yielded, in this fixed order. The first item is
        /// a label that later tags each cache entry. A provider with every flag false contributes
        /// nothing.
        /// </summary>
        IEnumerable<( string MappingType, string MappingString )> GetMappingStrings( IFOpcUaProvider provider )
        {
            var om = provider.ObjectMapping;
            if ( om.HasSafetyData )
            {
                yield return ( "SafetyData", om.SafetyData );
            }
            if ( om.HasNonSafetyData )
            {
                yield return ( "NonSafetyData", om.NonSafetyData );
            }
            if ( om.HasInputSignals )
            {
                yield return ( "InputSignals", om.InputSignals );
            }
            if ( om.HasOutputSignals )
            {
                yield return ( "OutputSignals", om.OutputSignals );
            }
            if ( om.HasSafetyProviderId )
            {
                yield return ( "ProviderId", om.SafetyProviderId );
            }
            if ( om.HasSafetyBaseId )
            {
                yield return ( "BaseId", om.SafetyBaseId );
            }
        }

        /// <summary>
        /// The entry is created on first use, and later calls add to the existing ProviderCache.
        /// Recursing over Children gives every nested member the same provider and type as the
        /// mapped member. For example, if a struct is mapped as "InputSignals", a lookup on one of
        /// its fields also finds that provider.
        /// </summary>
        void AddSingleMapping( IFDataMember dataMember, IFOpcUaProvider provider, string mappingType )
        {
            if ( !Cache.ContainsKey( dataMember ) )
            {
                Cache.Add( dataMember, new ProviderCache() );
            }
            Cache[ dataMember ].Add( provider, mappingType );

            foreach ( var child in dataMember.Children )
            {
                AddSingleMapping( child, provider, mappingType );
            }
        }
    }
}
