/*
 * Writes a block declaration's snapshot values to XML as one SnapshotValues element that holds a
 * Value element for each leaf member, giving its access path, type name and snapshot text. Export
 * builds an instance around the caller's writer and calls WalkDeclaration. WalkDeclaration opens
 * the root element and closes it at once when the storage has no snapshot. Otherwise it builds a
 * data view, and WalkChildren recurses through arrays and structured members, handing each leaf to
 * WalkMember. The writer belongs to the caller and is neither flushed nor closed here.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.BlockInterface.BlockCompare;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.Common.Exceptions;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    internal sealed class SnapshotExport
    {
        /// <summary>
        /// Exports a snapshot from an existing declaration to an xml document
        /// </summary>
        /// <param name="decl">Declaration to export</param>
        /// <param name="wr">xml writer to use for export</param>
        public static bool Export(IDeclaration decl, XmlWriter wr)
        {
            var export = new SnapshotExport(wr);
            try
            {
                export.WalkDeclaration(decl);
            }
            catch (ExportImportException) // suppresses bubbling of exceptions related to export issues
            {
                // Export-specific failures are reported as false rather than thrown, and any XML
                // already written to the writer is left in place.
                return false;
            }
            catch (Exception ex)
            {
                // Any other failure is rethrown wrapped in ExportImportException with the
                // declaration's text; a null writer is not covered, because the constructor throws
                // before the try block.
                throw new ExportImportException("Failed to export block: " + decl, ex);
            }

            return true;
        }

        internal SnapshotExport(XmlWriter wr)
        {
            if (wr == null) throw new ArgumentNullException("wr");

            m_XW = wr;
        }

        private readonly XmlWriter m_XW;


        internal void WalkDeclaration(IDeclaration decl)
        {
            if (decl == null) throw new ArgumentNullException("decl");

            m_XW.WriteStartElement("SnapshotValues", "http://www.siemens.com/automation/Openness/SW/Interface/Snapshot/v1");
            ISnapshotDataProvider snapshotValues = decl.StorageManager.GetSnapshotValueProvider();
            // Without a snapshot the root is still closed, so the output is an empty
            // SnapshotValues element rather than nothing.
            if (!snapshotValues.HasSnapshot())
            {
                m_XW.WriteEndElement();
                return;
            }

            var view = Utilities.CreateDataView(decl, ViewElements.SectionElements | ViewElements.AccessPath | ViewElements.AttributeList | ViewElements.Comments | ViewElements.Remanence);
            // For an instance DB the members sit under the THIS child, and the view name is passed
            // down so WalkMember can put it in place of THIS, e.g. a path THIS.a in a view named
            // Inst becomes Inst.a.
            if (decl.BlockTypeFamily == BlockTypeFamily.InstanceDb)
            {
                WalkChildren(view.Children["THIS"], view.Name);
            }
            else
            {
                WalkChildren(view);
            }
            m_XW.WriteEndElement(); // </SnapshotValues>
        }

        private void WalkChildren(IMemberContainer parent, string arrayDbName = null)
        {
            foreach (IMember member in parent)
            {
                ITypeData typeData = member.TypeData;
                // The condition binds as IsArray || (not a string && has children), so arrays and
                // structures are descended, while a string is written as one value even if it
                // reports children.
                if (typeData.IsArray || typeData.OperandType != TypeClass.String && member.ChildrenCount > 0)
                {
                    WalkChildren(member, arrayDbName);
                    continue;
                }

                WalkMember(member, arrayDbName);
            }
        }

        private void WalkMember(IMember member, string arrayDbName = null)
        {
            string path = member.AccessPath.ToString();
            if (arrayDbName != null)
            {
                // update the full path for array elements
                path = path.Replace("THIS", arrayDbName);
            }
            m_XW.WriteStartElement("Value");
            m_XW.WriteAttributeString("Path", path);
            m_XW.WriteAttributeString("Type", member.TypeName);

            string snapshotValue = member.SnapshotValue;
            // Null, empty and "---" values leave the Value element without text, but the element
            // with its Path and Type is still written.
            if (!StringExtensions.IsNullOrEmpty(snapshotValue) && snapshotValue != "---")
            {
                m_XW.WriteValue(member.SnapshotValue);
            }
            m_XW.WriteEndElement(); // </Value>
        }
    }
}
