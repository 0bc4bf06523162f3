using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Families;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.GateLib;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.GateMapper;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.FamilyLib;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// Provides access to all gates of the FLD.
    /// Also one can request the information if a gate exists from its name.
    /// </summary>
    /// <remarks>
    /// This factory is needed because the application or Plugin does not know what gates are
    /// defined in the FLD plugin. And things shall be possible to get from and to the FLD
    /// plugin without the application knowing about all FLD things.
    /// </remarks>
    internal sealed class GateLib : IFLDGateLib
    {
        public static readonly IFLDGateLib Instance;

        private static readonly IFLDFamilyLib s_FamilyLib = null;

        /// <summary>
        /// The gate lib is a static collection of all known gates.
        /// </summary>
        private static readonly IFLDGate[] s_GateArray = null;

        /// <summary>
        /// The name to gate array allows a case insensitive mapping of a
        /// gate name to the pre-allocated gate type.
        /// </summary>
        private static readonly PEDictionary<string, GateTypeInternal> s_GateNamesToGates = null;

        /// <summary>
        /// The gates array allows to store for each pre-defined gate type the gate name.
        /// </summary>
        private static readonly PEDictionary<GateTypeInternal, string> s_GatesToGateNames = null;

        private GateLib()
        {
        }

        /// <summary>
        /// Runs once, before the first use of Instance. It builds the family lib and all three
        /// lookup tables, which are only read afterwards.
        /// </summary>
        static GateLib()
        {
            Instance = new GateLib();

            InternalFamilyLib internalFamilyLib = new InternalFamilyLib();
            s_FamilyLib = new FamilyLib(internalFamilyLib);

            // Each gate is stored at the index of its enum value, so every GateTypeInternal value
            // must lie in 0 to 197.
            int iGateCount = 198;
            IFLDGate[] gateArray = new Gate[iGateCount];
            s_GateArray = gateArray;
            s_GateNamesToGates = new PEDictionary<string, GateTypeInternal>(iGateCount, StringComparer.InvariantCultureIgnoreCase);
            s_GatesToGateNames = new PEDictionary<GateTypeInternal, string>(iGateCount);

            InternalGateLib internalGateLib = new InternalGateLib(internalFamilyLib);
            // Needs s_FamilyLib to be assigned above; otherwise it would receive null.
            InternalGateToGate internalGateToGate = new InternalGateToGate(s_FamilyLib);
            foreach (GateTypeInternal type in Enum.GetValues(typeof(GateTypeInternal)))
            {
                IFLDInternalGate internalGate = internalGateLib.GetFLDInternalGate(type);
                // Types without an internal gate get no entry. Their array slot stays null, and
                // both name lookups miss for them.
                if (internalGate != null)
                {
                    IFLDGate gate = internalGateToGate.GetGateFromInternalGate(internalGate);
                    AddGateToDictionaries(type, internalGate.Name, gate);
                }
            }
        }
        #region Parts from outside ot the FLD

        public IFLDFamilyLib FamilyLib
        {
            get { return s_FamilyLib; }
        }

        #endregion Parts from outside ot the FLD

        #region Fld plugin interface
        /// <summary>
        /// Maps a gate name to the FLD gate.
        /// </summary>
        /// <param name="strGate">name of gate</param>
        /// <returns>FLD internal gate type, or the default value if the name is unknown</returns>
        public GateTypeInternal Type(string strGate)
        {
            // An unknown name leaves result at default(GateTypeInternal), which cannot be told
            // apart from a gate type whose value is zero.
            GateTypeInternal result;
            s_GateNamesToGates.TryGetValue(strGate, out result);
            return result;
        }

        /// <summary>
        /// Returns the default instance for the stored gate.
        /// </summary>
        /// <param name="gate">FLD internal gate type</param>
        /// <returns>The default instance</returns>
        public IFLDGate Get(GateTypeInternal gate)
        {
            // There is no range check, so a value of 198 or more throws IndexOutOfRangeException.
            return s_GateArray[(int)gate];
        }

        /// <summary>
        /// Returns the default instance for the stored gate.
        /// </summary>
        /// <param name="strGate">gate name</param>
        /// <returns>The default instance, or null</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Performed elsewhere")]
        public IFLDGate Get(string strGate)
        {
            // Null, empty and whitespace-only names return null before any dictionary lookup.
            if (string.IsNullOrWhiteSpace(strGate))
            {
                return null;
            }
            GateTypeInternal type;
            if (!s_GateNamesToGates.TryGetValue(strGate, out type))
            {
                return null;
            }
            return s_GateArray[(int)type];
        }

        /// <summary>
        /// Retrieves the name of a gate.
        /// </summary>
        /// <param name="gateType">gate type to retrieve name for</param>
        /// <returns>The name of a gate</returns>
        public string GetXmlString(GateTypeInternal gateType)
        {
            string name;
            // A type with no stored name yields null.
            s_GatesToGateNames.TryGetValue(gateType, out name);
            return name;
        }
        #endregion Fld plugin interface

        private static void AddGateToDictionaries(GateTypeInternal gateType, string strName, IFLDGate gate)
        {
            s_GateArray[(int)gateType] = gate;
            // Names are compared case-insensitively, so two names that differ only in case share
            // one entry, and the later enum value wins.
            s_GateNamesToGates[strName] = gateType;
            s_GatesToGateNames[gateType] = strName;
        }
    }
}
