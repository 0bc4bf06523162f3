/*
 * Serves as one shared service for the text LAD compiler: it removes an ident's cross-reference
 * locations (all of them, or those in one network), drops an instance element from an XML document
 * when the block interface is a function or program object, and passes call-part ident factory
 * requests on to the text FLD ident provider. The constructor is private, so callers reach it only
 * through Instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.UnitCompiler
{
    internal class TextLadCompilerServices : ITextLadCompilerServices
    {
        public static ITextLadCompilerServices Instance { get; } = new TextLadCompilerServices();

        private TextLadCompilerServices()
        {
        }

        public void RemoveInstanceIfBLockInterfaceTypeIsFC(IBlockInterfaceInfo blockInterfaceInfo, 
            XmlDocument xmlDocument, int instanceUID)
        {
            if (!IsBlockInterfaceTypeFC(blockInterfaceInfo))
            {
                return;
            }

            RemoveInstance(xmlDocument, instanceUID);
        }

        public void RemoveIdentXRefLocations(IIdent ident)
        {
            // ToList takes a snapshot, so the loop walks a fixed list while DeleteLocation runs.
            var locations = ident.Locations.ToList();

            for (int i = 0; i < locations.Count; i++)
            {
                ident.DeleteLocation(locations[i].NetId, locations[i].UId);
            }
        }

        public void RemoveIdentXRefLocation(IIdent ident, int relatedNetworkId)
        {
            List<CrossRefLocation> locations = ident.Locations.ToList();

            for (int i = 0; i < locations.Count; i++)
            {
                // Only locations in the given network are deleted; locations in other networks
                // stay on the ident.
                if (locations[i].NetId == relatedNetworkId)
                {
                    ident.DeleteLocation(locations[i].NetId, locations[i].UId);
                }
            }
        }

        public ICallPartIdentFactory GetCallPartIdentFactory(ICompileUnit compileUnit, IdentStates instanceIdentState)
        {
            return TextFldIdentProvider.Instance.GetCallPartIdentFactory(compileUnit, instanceIdentState);
        }

        private bool IsBlockInterfaceTypeFC(IBlockInterfaceInfo blockInterfaceInfo)
        {
            var biInternal = blockInterfaceInfo as IBlockInterfaceInfoInternal;

            // A null interface, or one that does not implement the internal interface, counts as
            // not FC, so no instance is removed.
            return biInternal != null && (biInternal.BlockType == BlockClass.Function ||
                                          biInternal.BlockType == BlockClass.ProgrammObject);
        }

        #region XML documant processing

        private void RemoveInstance(XmlDocument xmlDocument, int uid)
        {
            // A null document is a no-op.
            if (xmlDocument == null) return;
            const string uidAttribute = "UId";
            string query = string.Format(".//*[@{0}=\"{1}\"]", uidAttribute, uid);

            XmlNode instanceFbNode = xmlDocument.DocumentElement.SelectSingleNode(query);

            if (instanceFbNode != null)
                instanceFbNode.ParentNode.RemoveChild(instanceFbNode);
        }

        #endregion
    }
}
