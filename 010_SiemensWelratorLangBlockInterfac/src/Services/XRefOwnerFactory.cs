/*
 * Creates cross-reference owners for block interfaces. Each XRefProvider gathers, for one block's
 * declaration, the referenced ids the interface uses and the uids of the places that use them.
 * GetXRefLocations reads the values part first. Unless the block is an instance data block, it
 * then reads structural constants and named value type usages. All locations have external access
 * kind and are grouped into one list per reference id.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Consistency.XRef;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Services
{
    internal sealed class XRefOwnerFactory : DlcBase, IXRefOwnerFactory
    {
        IXRefOwner IXRefOwnerFactory.CreateXRefOwner(ICoreObject coreObject)
        {
            IXRefOwner xRefOwner = new XRefProvider(coreObject);
            return xRefOwner;
        }

        private sealed class XRefProvider : IXRefOwner
        {
            /// <summary>
            /// Fixed owner id reported for every interface; the net id is always 0.
            /// </summary>
            private const string s_XRefOwnerId = "BI";

            private readonly IDeclaration m_Declaration;

            public XRefProvider(ICoreObject block)
            {
                m_Declaration = Utilities.GetDeclaration(block);
            }

            string IXRefOwner.XRefOwnerId
            {
                get
                {
                    return s_XRefOwnerId;
                }
            }

            int IXRefOwner.NetId
            {
                get
                {
                    return 0;
                }
            }

            IDictionary<int, IList<CrossRefLocation>> IXRefOwner.GetXRefLocations()
            {
                Siemens.Automation.Basics.Collections.Generic.PEDictionary<int, IList<CrossRefLocation>> xRefLocations = new Siemens.Automation.Basics.Collections.Generic.PEDictionary<int, IList<CrossRefLocation>>();
                IStorageManager storageManager = m_Declaration.StorageManager;

                IXmlPartRoot root = storageManager.Root;
                // Without a storage root there is nothing to read, and an empty dictionary is
                // returned.
                if (null == root)
                {
                    return xRefLocations;
                }
                // Library-based roots are loaded before their parts are read.
                if (root.IsFromLib)
                {
                    root.Load(false);
                }
                var valuesPart = storageManager.ValuePartManager.GetPart(false);
                if (null != valuesPart)
                {
                    // In these mappings the key is the using uid and the value the reference id,
                    // so {10: 5, 11: 5} yields 5 → [uid 10, uid 11].
                    foreach (KeyValuePair<int, int> kvp in valuesPart.GetUsedXRefLocations())
                    {
                        AddXRefLocation(xRefLocations, kvp.Value, kvp.Key);
                    }
                }

                // Instance data blocks report only value-part references.
                if (m_Declaration.IsInstanceDB)
                {
                    return xRefLocations;
                }

                IDictionary<int, int> structConstXRefMapping = storageManager.StructuralConstantManager.GetUsedXRefLocations();
                if (null != structConstXRefMapping)
                {
                    foreach (KeyValuePair<int, int> kvp in structConstXRefMapping)
                    {
                        AddXRefLocation(xRefLocations, kvp.Value, kvp.Key);
                    }
                }

                INamedValueTypeManager namedValueTypeManager = storageManager.NamedValueTypeManager;
                foreach (INamedValueTypeInstance namedValueTypeInstance in namedValueTypeManager.NamedValueTypeInstances)
                {
                    foreach (var usageKvp in namedValueTypeInstance.Usages)
                    {
                        // Every usage of a named value type instance is filed under the instance's
                        // own IdentRefId.
                        AddXRefLocation(xRefLocations, namedValueTypeInstance.IdentRefId, usageKvp.Value);
                    }
                }

                return xRefLocations;
            }

            private static void AddXRefLocation(Siemens.Automation.Basics.Collections.Generic.PEDictionary<int, IList<CrossRefLocation>> xRefLocations, int refId, int uid)
            {
                // Only the uid and the external access kind are set; the other fields are zero,
                // empty or false.
                var xRefLocation = new CrossRefLocation(CrossRefAccessKind.External, 0, string.Empty, 0, 0, uid, false);
                AddXRefLocation(xRefLocations, refId, xRefLocation);
            }

            private static void AddXRefLocation(Siemens.Automation.Basics.Collections.Generic.PEDictionary<int, IList<CrossRefLocation>> xRefLocations, int refId, CrossRefLocation xRefLocation)
            {
                // The first location for an id creates its list and later ones append, so repeated
                // ids collect all their uids.
                if (!xRefLocations.ContainsKey(refId))
                {
                    xRefLocations.Add(refId, new List<CrossRefLocation>());
                }

                xRefLocations[refId].Add(xRefLocation);
            }
        }

    }
}
