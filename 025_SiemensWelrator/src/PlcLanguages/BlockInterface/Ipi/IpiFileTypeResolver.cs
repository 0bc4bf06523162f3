/*
 * Looks up external types by name among the types that one interface type uses, and returns the
 * member view of the type it finds. The name table is built lazily on the first lookup and matches
 * names case-insensitively.
 */
using System;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IPI.File.BL;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
   /// <summary>
   /// Resolves external types by the types used by an interface file type.
   /// </summary>
   internal sealed class IpiFileTypeResolver : IIpiTypeResolver
   {
      private readonly IIpiTypeProxy m_IpiType;
      /// <summary>
      /// Stays null until ExternalTypes first runs; after that the same map is reused, so later
      /// changes to UsedTypes are not picked up.
      /// </summary>
      private PEDictionary<string, IIpiTypeProxy> m_ExternalTypes;

      private PEDictionary<string, IIpiTypeProxy> ExternalTypes
      {
         get
         {
            if (m_ExternalTypes == null)
            {
               m_ExternalTypes = new PEDictionary<string, IIpiTypeProxy>(StringComparer.InvariantCultureIgnoreCase);
               if (m_IpiType.UsedTypes != null)
               {
                  foreach (IIpiTypeProxy ipiType in m_IpiType.UsedTypes)
                  {
                     // Indexer assignment rather than Add, so if two used types share a name, the
                     // last one wins instead of throwing.
                     m_ExternalTypes[ipiType.Name] = ipiType;
                  }
               }
            }

            return m_ExternalTypes;
         }
      }

      public IpiFileTypeResolver(IIpiTypeProxy ipiType)
      {
         if (ipiType == null)
         {
            throw new ArgumentNullException("ipiType");
         }
         m_IpiType = ipiType;
      }

      #region IIpiTypeResolver implementation

      public IpiMemberView GetExternalType(string typename)
      {
         // typename must be non-empty, since its first character is read. One pair of surrounding
         // quotes is stripped, so "\"Motor\"" is looked up as "Motor".
         if (typename[0] == '\"' && typename[typename.Length - 1] == '\"')
         {
            typename = typename.Substring(1, typename.Length - 2);
         }

         IIpiTypeProxy externalType;
         //just grabbing the type name, assuming it is a fully qualified name. ignore root/instance names and paths
         if (ExternalTypes.TryGetValue(typename, out externalType))
         {
            return (IpiMemberView) externalType.GetMemberView();
         }
         // Unknown names yield null rather than an exception.
         return null;
      }

      #endregion
   }
}
