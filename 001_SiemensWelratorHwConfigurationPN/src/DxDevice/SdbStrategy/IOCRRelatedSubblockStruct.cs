/*
 * Keeps two ordered lists of related blocks, one for IO data and one for IOCS, which subclasses
 * read when serializing.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SdbStrategy
{
  internal class IOCRRelatedSubblockStruct
  {
    private IList<RelatedIOBlockStruct> m_RelatedIODataList = ( IList<RelatedIOBlockStruct> ) new List<RelatedIOBlockStruct>();
    private IList<RelatedIOBlockStruct> m_RelatedIOCSList = ( IList<RelatedIOBlockStruct> ) new List<RelatedIOBlockStruct>();

    /// <summary>
    /// The protected setters let a subclass swap in a different list. The public append properties
    /// then add to whichever list is current.
    /// </summary>
    protected IList<RelatedIOBlockStruct> RelatedIODataList
    {
      get
      {
        return this.m_RelatedIODataList;
      }
      set
      {
        this.m_RelatedIODataList = value;
      }
    }

    protected IList<RelatedIOBlockStruct> RelatedIOCSList
    {
      get
      {
        return this.m_RelatedIOCSList;
      }
      set
      {
        this.m_RelatedIOCSList = value;
      }
    }

    public RelatedIOBlockStruct RelatedIOData
    {
      set
      {
        // Assigning this write-only property appends rather than replaces, so each assignment adds
        // another entry, including duplicates.
        this.m_RelatedIODataList.Add( value );
      }
    }

    public RelatedIOBlockStruct RelatedIOCS
    {
      set
      {
        this.m_RelatedIOCSList.Add( value );
      }
    }
  }
}
