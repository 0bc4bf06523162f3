/*
 * Maps a cross-reference position, given as a compile-unit number and a unit-local id, to location
 * information for one block. It finds the compile unit and hands it to the provider registered for
 * that unit's programming language. When no provider is registered, or the provider returns null,
 * it falls back to the one-based network number.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

using DOLExternal = Siemens.Welrator.Lang.Blocks.DOLExternal;
using DOLInternal = Siemens.Welrator.Lang.Blocks.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.DOL.CrossReference
{
    internal class LocationInformationProvider : DOLExternal.CrossReference.ILocationInformationProvider
    {
        private readonly IDictionary<ProgrammingLanguage, DOLInternal.CrossReference.ICompileUnitLocationInformationProvider> m_CompileUnitDataProvider;
        private readonly IIECPLObject m_IecplObject;

        public LocationInformationProvider(IIECPLObject iecplObject,
            IDictionary<ProgrammingLanguage, DOLInternal.CrossReference.ICompileUnitLocationInformationProvider> compileUnitDataProvider)
        {
            m_IecplObject = iecplObject ?? throw new ArgumentNullException(nameof(iecplObject));
            m_CompileUnitDataProvider = compileUnitDataProvider ?? throw new ArgumentNullException(nameof(compileUnitDataProvider));
        }

        public DOLExternal.CrossReference.ILocationInformation GetLocationInformation(int netId, int uId)
        {
            // Objects that are not code blocks have no compile units, so they get no location at
            // all.
            if (!(m_IecplObject is ICodeBlock block))
            {
                return null;
            }

            // A netId without a matching compile unit yields null, not the network-number
            // fallback.
            var compileUnit = block.CompileUnits.TryGetCompileUnit(netId);
            if (compileUnit is null)
            {
                return null;
            }

            DOLExternal.CrossReference.ILocationInformation result = null;
            // Languages with no registered provider go straight to the fallback.
            if (m_CompileUnitDataProvider.TryGetValue(compileUnit.ProgrammingLanguage, out var provider))
            {
                result = provider.GetLocationInformation(compileUnit, uId);
            }

            // Fallback position: a unit at index 2 in its parent's list becomes network 3.
            return result ?? new LocationInformation
            {
                NetworkNumber = compileUnit.Parent.CompileUnits.IndexOf(compileUnit) + 1
            };
        }

        internal class LocationInformation : DOLExternal.CrossReference.ILocationInformation
        {
            public int NetworkNumber { get; set; }
        }
    }
}
