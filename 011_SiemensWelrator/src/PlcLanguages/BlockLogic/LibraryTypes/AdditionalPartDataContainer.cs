using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.DataContainer;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.ObjectHandling;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// A container which stores the reference name and the guid of a clone 
    /// linked to a part of a lib master copy.
    /// </summary>
    public class AdditionalPartDataContainer
    {
      private string m_ReferenceName;
      private string m_ClientGuid;

      /// <summary>
      /// Leaves both values null; callers set them through the properties.
      /// </summary>
      public AdditionalPartDataContainer()
      {
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="referenceName">Name of the reference to be created.</param>
      /// <param name="clientGuid">Client GUID cluster to be referenced.</param>
      public AdditionalPartDataContainer(string referenceName, string clientGuid)
        {
        // Both values are stored as given, with no null or format check on the GUID string.
        m_ReferenceName = referenceName;
        m_ClientGuid = clientGuid;
        }

      /// <summary>
      /// Property which specifies the reference name.
      /// </summary>
      public string ReferenceName
      {
        get
        {
          return m_ReferenceName;
        }
        set
        {
          m_ReferenceName = value;
        }
      }

      /// <summary>
      /// Property which specifies the client guid of refered object.
      /// </summary>
      public string ClientGuid
      {
        get
        {
          return m_ClientGuid;
        }
        set
        {
          m_ClientGuid = value;
        }
      }
    }
}
