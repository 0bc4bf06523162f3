using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.ASOM_SDB
{
  /// <summary>
  /// Holds the inactive MRP instance entries gathered per interface; entries stay in the order they
  /// were added, and nothing here checks for duplicates.
  /// </summary>
  class MultipleMrpInactiveInstanceData
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public MultipleMrpInactiveInstanceData()
    {
      m_InstanceDataList = new List<InstanceData>();
    }


    /// <summary>
    /// add instance data for one interface, if an instance number is less or same 
    /// than a redundant domain number, the device needs to be a inacitive MRPD instance, 
    /// this instance data will build the SDB data for the inactive instance
    /// </summary>
    /// <param name="domainName">Domain(ring) name (1 per ring, as defined in the IE project)</param>
    /// <param name="headName">name of the PNIO device (as defined in the IE project)</param>
    /// <param name="interfaceName">name of the PN interface (as defined in the IE project)</param>
    /// <param name="instanceNumber">instance number for the PN interface</param>
    public void AddInstanceData(string domainName, string headName, string interfaceName, int instanceNumber)
    {
      // Arguments are stored as given; null names and any instance number, including zero or
      // negative, are accepted without checks.
      InstanceData instanceData = new InstanceData(domainName, headName, interfaceName, instanceNumber);
      m_InstanceDataList.Add(instanceData);
    }


    /// <summary>
    /// struct for one interface with MRPD instance data
    /// </summary>
    internal struct InstanceData
    {
      private string m_DomainName;
      private string m_HeadName;
      private string m_InterfaceName;
      private int m_InstanceNumber;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="domainName">Domain(ring) name (1 per ring, as defined in the IE project)</param>
      /// <param name="headeName">name of the PNIO device (as defined in the IE project)</param>
      /// <param name="interfaceName">name of the PN interface (as defined in the IE project)</param>
      /// <param name="instanceNumber">instance number for the PN interface</param>
      internal InstanceData(string domainName, string headeName, string interfaceName, int instanceNumber)
      {
        m_DomainName = domainName;
        m_HeadName = headeName;
        m_InterfaceName = interfaceName;
        m_InstanceNumber = instanceNumber;
      }


      /// <summary>
      /// returns the domain name
      /// </summary>
      public string DomainName
      {
        get { return m_DomainName; }
      }


      /// <summary>
      /// returns the device name
      /// </summary>
      public string DeviceName
      {
        // Device name is the value passed as headName.
        get { return m_HeadName; }
      }

      /// <summary>
      /// returns the interface name
      /// </summary>
      public string InterfaceName
      {
        get { return m_InterfaceName; }
      }


      /// <summary>
      /// returns the instance number
      /// </summary>
      public int InstanceNumber
      {
        get { return m_InstanceNumber; }
      }
    }

    /// <summary>
    /// Public mutable field, so callers can add or remove entries without going through
    /// AddInstanceData; the constructor always sets it, so it is non-null unless a caller replaces
    /// it.
    /// </summary>
    public List<InstanceData> m_InstanceDataList; 
  }
}
