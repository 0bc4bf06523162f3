/*
 * Loads the gate definitions on first use and answers lookups by gate type and by name. The first
 * query reads every part-library data stream with GateLibXmlReader into a map keyed by parsed gate
 * type. It then builds a second map from lowercased gate name to gate type. Being initialized
 * simply means the gate map is non-null.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.GateLib
{
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Interfaces;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;

    internal class InternalGateLib : IInternalGateLib
    {
        /// <summary>
        /// Handed to every GateLibXmlReader created while loading.
        /// </summary>
        private IInternalFamilyLib m_InternalFamilyLib;
        /// <summary>
        /// Null until loading, and IsInitialized tests only this field.
        /// </summary>
        private IDictionary<GateTypeInternal, IFLDInternalGate> m_Gates;
        /// <summary>
        /// Filled only by InitGates, with keys lowercased using ToLowerInvariant.
        /// </summary>
        private IDictionary<string, GateTypeInternal> m_NameToGateType;
        /// <summary>
        /// Rejects a null family lib at once, so loading can always hand it on.
        /// </summary>
        public InternalGateLib(IInternalFamilyLib internalFamilyLib)
        {
            if (internalFamilyLib == null)
            {
                throw new ArgumentNullException("internalFamilyLib");
            }

            m_InternalFamilyLib = internalFamilyLib;
        }

        private void EnsureIsInitialized()
        {
            if (!this.IsInitialized())
            {
                InitGates();
            }
        }

        private bool IsInitialized()
        {
            return m_Gates != null;
        }

        /// <summary>
        /// Loads all gates and prepares this gate lib for use
        /// </summary>
        private void InitGates()
        {
            // The map is created before reading, so AddGatesToDictionary adds into this
            // PEDictionary instead of creating a plain Dictionary.
            m_Gates = new PEDictionary<GateTypeInternal, IFLDInternalGate>();
            foreach (Stream stream in PackageAccess.GetDataStreamsForPartLibProxy())
            {
                var gateXmlReader = new GateLibXmlReader(XmlReader.Create(stream, InternalLibXmlReaderSettings.GetNewFamilyLibXmlReaderSettings()), m_InternalFamilyLib);
                var gates = gateXmlReader.ReadGates();
                AddGatesToDictionary(gates);
            }

            // Gates whose names differ only in case collide here, and Add throws
            // ArgumentException.
            m_NameToGateType = new Dictionary<string, GateTypeInternal>(m_Gates.Count);
            foreach (KeyValuePair<GateTypeInternal, IFLDInternalGate> gate in m_Gates)
            {
                m_NameToGateType.Add(gate.Value.Name.ToLowerInvariant(), gate.Key);
            }
        }

        /// <summary>
        /// Returns all gates in GateLib
        /// </summary>
        public IEnumerable<IFLDInternalGate> GetGates()
        {
            EnsureIsInitialized();
            return m_Gates.Values;
        }

        /// <summary>
        /// Adds the given gates to the gate dictionary, keyed by their gate type.
        /// </summary>
        internal void AddGatesToDictionary(IList<IFLDInternalGate> newGates)
        {
            // Each gate's GateType string is parsed case-sensitively into GateTypeInternal. An
            // unknown name or a duplicate type throws ArgumentException. Called before loading, it
            // creates the map itself, which marks the lib as initialized, so the data streams are
            // then never read.
            if (newGates != null)
            {
                if (m_Gates == null)
                {
                    m_Gates = new Dictionary<GateTypeInternal, IFLDInternalGate>();
                }

                foreach (IFLDInternalGate gate in newGates)
                {
                    GateTypeInternal key = (GateTypeInternal)Enum.Parse(typeof(GateTypeInternal), gate.GateType);
                    m_Gates.Add(key, gate);
                }
            }
        }

        /// <summary>
        /// Returns FLDInternalGate with specified gate type or Null if no such exists.
        /// </summary>
        public IFLDInternalGate GetFLDInternalGate(GateTypeInternal gateType)
        {
            EnsureIsInitialized();
            IFLDInternalGate gate;
            // A missing gate type gives null instead of an exception.
            if (!m_Gates.TryGetValue(gateType, out gate))
            {
                gate = null;
            }

            return gate;
        }

        /// <summary>
        /// Returns the specified gate type by name of gate.
        /// </summary>
        public bool TryGetGateTypeFromName(string gateName, out GateTypeInternal gateTypeInternal)
        {
            EnsureIsInitialized();
            bool retVal = false;

            gateTypeInternal = GateTypeInternal.Undef;
            // Null, empty or whitespace names return false with Undef. Other names are lowercased,
            // so "Xyz" and "XYZ" find the same entry.
            if (!String.IsNullOrWhiteSpace(gateName))
            {
                if (m_NameToGateType.TryGetValue(gateName.ToLowerInvariant(), out gateTypeInternal))
                {
                    retVal = true;
                }
                else
                {
                    // A failed TryGetValue leaves the enum's zero value, which need not be Undef,
                    // so Undef is set again here.
                    gateTypeInternal = GateTypeInternal.Undef;
                }
            }

            return retVal;
        }
    }
}
