using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.XRefSupport;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

///<summary>
/// Class handling the creation of XRefSupport classes
///</summary>
namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// Maps both cross-reference object types and browsable type names to the support object that
    /// handles them. Both lookup tables are filled lazily on the first lookup.
    /// </summary>
    internal class IECPL_XRefSupportFactory : AbstractDlc, IXRefSupportFactory
    {
        // We don't want to create new support objects each time, so keep a list of instantiated supports
        readonly IDictionary<string, IXRefSupport> m_XrefSupportCacheByBrowsableType = new Dictionary<string, IXRefSupport>();
        readonly IDictionary<XRefObjectType, IXRefSupport> m_XrefSupportCacheByObjectType = new Dictionary<XRefObjectType, IXRefSupport>();

        /// <summary>
        /// Create all XRefSupport objects
        /// There must at least be one object per functional area that needs support (e.g.: local Tag, global Tag, symbol table, constant, operand, data type, ...)
        /// Alternatively the support object can be a generic UI architecture object
        /// </summary>
        public IEnumerable<IXRefSupport> CreateXRefSupports()
        {
            // Providers for local variables and program blocks
            yield return new CodeBlockXRefSupport(WorkingContext);
            yield return new DataBlockXRefSupport(WorkingContext);
            yield return new InterfaceXRefSupport(WorkingContext);

            yield return new LabelXRefSupport(WorkingContext);
            yield return new UdtXRefSupport(WorkingContext);
            yield return new PlcConstantXRefSupport(WorkingContext);
            yield return new PlcTagXRefSupport(WorkingContext);
            yield return new TechnologyObjectXRefSupport(WorkingContext);

            yield return new PlcTagMemberXRefSupport();

            yield return new UdtVersionXRefSupport(WorkingContext);
            yield return new InstructionXRefSupport(WorkingContext);
        }

        void ValidateCachedXRefSupports()
        {
            // The tables are rebuilt only while one of them is still empty. If no support declares
            // any mapping of one kind, every lookup creates the supports again, and the
            // ContainsKey guards keep that repeat from adding duplicates.
            if ((m_XrefSupportCacheByBrowsableType.Count > 0) && (m_XrefSupportCacheByObjectType.Count > 0))
            {
                return;
            }

            // Every support from CreateXRefSupports is visited in the order it is yielded. Because
            // existing keys are never overwritten, the first support that maps a key keeps it.
            foreach (var xrefSupport in CreateXRefSupports())
            {
                // Get the TYPE mapping attributes
                foreach (XRefObjectTypeMappingAttribute mappingObjectTypeAttribute in xrefSupport.GetType().GetCustomAttributes(typeof(XRefObjectTypeMappingAttribute)))
                {
                    // If two supports declare the same object type, the later one is ignored
                    // instead of making Add throw.
                    if (!m_XrefSupportCacheByObjectType.ContainsKey(mappingObjectTypeAttribute.XRefObjectTypeInfo.XRefObjectType))
                    {
                        m_XrefSupportCacheByObjectType.Add(mappingObjectTypeAttribute.XRefObjectTypeInfo.XRefObjectType, xrefSupport);
                    }
                }

                // Get the UA mapping attributes
                foreach (BrowsableTypeMappingAttribute mapping in xrefSupport.GetType().GetCustomAttributes(typeof(BrowsableTypeMappingAttribute)))
                {
                    // One attribute can list several browsable type names, so a single support may
                    // be stored under many keys.
                    foreach (string browsableType in mapping.BrowsableTypes)
                    {
                        if (!m_XrefSupportCacheByBrowsableType.ContainsKey(browsableType))
                        {
                            m_XrefSupportCacheByBrowsableType.Add(browsableType, xrefSupport);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Given an browsable, find the most specific type mapping. 
        /// This implementation is different from the TIA implementation in that it does not 
        /// query for the Browsable Type first. This is because the IECPL mapping of XREF 
        /// object types does not solely use Browsable Type mappings.
        /// </summary>
        public IXRefSupport GetHandlingXRefSupport(IBrowsable browsable)
        {
            // The tables have to be filled before the lookup, because nothing else fills them.
            ValidateCachedXRefSupports();

            // findMostSpecificMapping: order for mapping type
            if (browsable.GetBrowsableType() == null)
            {
                throw new System.ArgumentException("No valid browsable type given to lookup the XRefSupport class!");
            }

            // The lookup is an exact match on TypeName only. Base types are not searched, so every
            // concrete browsable type must be mapped explicitly.
            string name = browsable.GetBrowsableType().TypeName;
            if (!m_XrefSupportCacheByBrowsableType.TryGetValue(name, out var xrefSupport))
            {
                throw new System.ArgumentException("No valid XRefSupport found for browsable type '" + name + "'");
            }

            return xrefSupport;
        }

        /// <summary>
        /// Given a object type, find the most specific type mapping
        /// </summary>
        public IXRefSupport GetHandlingXRefSupport(XRefObjectType xrefObjectType)
        {
            // The tables have to be filled before the lookup, because nothing else fills them.
            ValidateCachedXRefSupports();

            // findMostSpecificMapping: order for mapping type
            if (xrefObjectType == XRefObjectType.Unspecified)
            {
                throw new System.ArgumentException("No valid object type given to lookup the XRefSupport class!");
            }

            // An object type that no support attribute declares throws here. It does not fall back
            // to a default support.
            if (!m_XrefSupportCacheByObjectType.TryGetValue(xrefObjectType, out var xrefSupport))
            {
                throw new System.ArgumentException("No valid XRefSupport found for object type '" + xrefObjectType + "'");
            }

            return xrefSupport;
        }
    }
}
