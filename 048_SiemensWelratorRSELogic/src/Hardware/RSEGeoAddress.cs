/*
 * Wraps a hardware geographic address and exposes its identifiers. When no address was supplied,
 * each identifier falls back to zero or an invalid enum value. Two more values are derived from
 * the address and cached: a peripheral kind mapped from the station type and a hierarchy level
 * mapped from the DTI type. Both caches start as Undefined and are filled on the first read of
 * their property. ToString reads every property, so it triggers both derivations and can throw
 * whatever they throw.
 */
using System;
using System.Globalization;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.SystemDiagnosis.GraphDescription;

namespace Siemens.Welrator.Rse.Logic.Hardware
{
    /// <summary>
    /// Implements the IRSEGeoAddress interface.
    /// </summary>
    internal class RSEGeoAddress : IRSEGeoAddress
    {
        /// <summary>
        /// Cached peripheral kind; Undefined means it has not yet been derived from the station
        /// type.
        /// </summary>
        private Peripherie m_Peripherie;
        /// <summary>
        /// Cached hierarchy level; Undefined means it has not yet been derived from the DTI type.
        /// </summary>
        private HierarchyLevel m_HierarchyLevel;
        /// <summary>
        /// The wrapped address may be null, and every getter checks for that before reading it.
        /// </summary>
        private GeoAddress m_GeoAddress;

        /// <summary>
        /// Initializes a new instance of the <see cref="RSEGeoAddress" /> class. 
        /// </summary>
        /// <param name="geoAddress">GeoAddress that represent hardware component.</param>
        public RSEGeoAddress(GeoAddress geoAddress)
        {
            // A null address is accepted here; the getters then return zero, eInvalid or a fixed
            // default instead of throwing.
            m_GeoAddress = geoAddress;
            m_Peripherie = Peripherie.Undefined;
            m_HierarchyLevel = HierarchyLevel.Undefined;
        }

        /// <summary>
        /// Gets the DTI type.
        /// </summary>
        public RSEDtiType DtiType
        {
            get
            {
                // With no address the DTI type reads as eInvalid, so callers can test for that
                // value instead of catching an exception.
                if (m_GeoAddress != null)
                    return m_GeoAddress.DtiType;
                return RSEDtiType.eInvalid;
            }
        }

        /// <summary>
        /// Gets the rack identifier.
        /// </summary>
        public UInt16 RackId
        {
            get
            {
                // With no address every numeric identifier reads as 0, which callers cannot tell
                // apart from a real identifier of 0.
                if (m_GeoAddress != null)
                    return m_GeoAddress.RackId;
                return 0;
            }
        }

        /// <summary>
        /// Gets the slot identifier.
        /// </summary>
        public UInt16 SlotId
        {
            get
            {
                if (m_GeoAddress != null)
                    return m_GeoAddress.SlotId;
                return 0;
            }
        }

        /// <summary>
        /// Gets the station identifier.
        /// </summary>
        public UInt16 StationId
        {
            get
            {
                if (m_GeoAddress != null)
                    return m_GeoAddress.StationId;
                return 0;
            }
        }


        /// <summary>
        /// Gets the sub slot identifier.
        /// </summary>
        public UInt16 SubSlotId
        {
            get
            {
                if (m_GeoAddress !=  null)
                    return m_GeoAddress.SubSlotId;
                return 0;
            }
        }

        /// <summary>
        /// Gets the sub system identifier.
        /// </summary>
        public UInt16 SubSystemId
        {
            get
            {
                if (m_GeoAddress != null)
                    return m_GeoAddress.SubSystemId;
                return 0;
            }
        }

        /// <summary>
        /// Gets the type of the station.
        /// </summary>
        public RSEStationType StationType
        {
            get
            {
                if (m_GeoAddress != null)
                    return m_GeoAddress.StationType;
                return RSEStationType.eInvalid;
            }
        }

        /// <summary>
        /// Gets the peripherie.
        /// </summary>
        public Peripherie Peripherie
        {
            get
            {
                // Derivation runs only while the cache is Undefined and an address exists. An
                // exception thrown from the switch leaves the cache Undefined, so each later read
                // runs the switch and throws again.
                if (m_Peripherie == Peripherie.Undefined && m_GeoAddress != null)
				{
					switch (m_GeoAddress.StationType)
					{
						case (RSEStationType.eCENTRAL):
						{
							// Central stations report the decentralized and central flags combined
							// by bitwise OR rather than a single value.
							m_Peripherie = (Peripherie.DezentralizedPeripherie | Peripherie.CentralPeripherie);
							break;
						}
						case (RSEStationType.eDEVICE):
						{
							m_Peripherie = default(Peripherie);
							break;
						}
						case (RSEStationType.eDP):
						{
							m_Peripherie = Peripherie.ProfibusPeripherie;
							break;
						}
						case (RSEStationType.eIRT):
						{
							m_Peripherie = Peripherie.IrtPeripherie;
							break;
						}
						case (RSEStationType.eRT):
						{
							m_Peripherie = Peripherie.RtPeripherie;
							break;
						}
						case (RSEStationType.eS5):
						{
							throw new NotImplementedException("Handling of S5 is not implemented.");
						}
						case (RSEStationType.eTSEND):
						{
							m_Peripherie = Peripherie.HMIPeripherie;
							break;
						}
						// Any station type not listed above, eInvalid included, raises
						// RseException.
						default:
						{
							throw new RseException("Unexpected Station Type.");
						}
					}
				}
				else if (m_GeoAddress == null)
				{
					// With no address the peripheral kind is set to the enum default on each read.
					m_Peripherie = default(Peripherie);
				}
				return m_Peripherie;
            }  
        }

        /// <summary>
        /// Gets the hierarchy level.
        /// </summary>
        public HierarchyLevel HierarchyLevel
        {
            get
            {
                // Unlike Peripherie, this getter handles the null-address case inside the cache
                // check, so the Module fallback is stored like any derived level.
                if (m_HierarchyLevel == HierarchyLevel.Undefined)
				{
					if (m_GeoAddress != null)
					{

						switch (m_GeoAddress.DtiType)
						{
							// Two DTI types map to FHCAddress, two to Adapter and two to Module;
							// only ePluggableECPlatform yields ECAddress.
							case (RSEDtiType.ePluggableHardwareComponentAbstraction):
							{
								m_HierarchyLevel = HierarchyLevel.FHCAddress;
								break;
							}

							case (RSEDtiType.ePluggableHardwareComponent):
							{	
								m_HierarchyLevel = HierarchyLevel.Adapter;
								break;
							}

							case (RSEDtiType.eSubModule):
							{
								m_HierarchyLevel = HierarchyLevel.Module;
								break;
							}

							case (RSEDtiType.eMasterCouplingDevice):
							{
								m_HierarchyLevel = HierarchyLevel.FHCAddress;
								break;
							}

							case (RSEDtiType.ePluggableECPlatform):
							{
								m_HierarchyLevel = HierarchyLevel.ECAddress;
								break;
							}

							case (RSEDtiType.eWaysideCoupler):
							{
								m_HierarchyLevel = HierarchyLevel.Module;
								break;
							}

							case (RSEDtiType.eCommutationECPlatform):
							{
								m_HierarchyLevel = HierarchyLevel.Adapter;	// + Add Adapter as HierarchyLevel   
								break;
							}

							default:
							{
								// Unsupported DTI types, eInvalid among them, throw with the type
								// name formatted in the invariant culture. The cache stays
								// Undefined, so the next read throws again.
								throw new RseException(string.Format(CultureInfo.InvariantCulture, "The ComponentType '{0}' is not a supported one.", m_GeoAddress.DtiType.ToString()));
							}

						}//end switch DTI TYPE
					}
					else
					{
						// Without an address the level falls back to Module.
						m_HierarchyLevel = HierarchyLevel.Module;
					}
				}

				return m_HierarchyLevel;
				
            }
        }

        /// <summary>
        /// Returns the <see cref="System.String" /> that represents the current 
        /// component.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents the current 
        /// component.</returns>
        public override string ToString()
        {
            // Builds nine comma-separated integers in parentheses: station, station type, rack,
            // subsystem, slot, subslot, peripheral kind, hierarchy level and DTI type, with enums
            // cast to int. For example, station 3, rack 1, slot 2 and subslot 0 appear as
            // (3,t,1,s,2,0,p,h,d), where s is the subsystem and the other letters are the enum
            // numbers. Reading Peripherie and HierarchyLevel here fills their caches or throws.
            string representation = "(" +
                  StationId.ToString() + "," +
                  ((int)StationType).ToString() + "," +
                  RackId.ToString() + "," +
                  SubSystemId.ToString() + "," +
                  SlotId.ToString() + "," +
                  SubSlotId.ToString() + "," +
                  ((int)Peripherie).ToString() + "," +
                  ((int)HierarchyLevel).ToString() + "," +
                  ((int)DtiType).ToString() +
                  ")";
        
            return representation;
        }
    }//end of class RSEGeoAddress
}// end of namespace Siemens.Simatic.Rse.Logic.Hardware
