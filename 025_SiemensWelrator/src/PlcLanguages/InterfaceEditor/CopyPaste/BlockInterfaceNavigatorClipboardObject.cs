/*
 * Turns one interface member and its nested children into a MemberData tree and writes that tree
 * as an XML document under a Child root for the clipboard. The constructor builds the whole tree
 * at once through CollectDataAndChildren, which recurses through CollectChildren and
 * CollectArrayOfStructChildren and fills each node via MemberDataBuilder, reading ForCut and the
 * block context at every level. In an array of structs, each element after the first is built in
 * step with the first element's tree. Render later hands the finished tree to MemberDataRenderer.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste;
using Siemens.Welrator.Lang.BlockInterface.Internal.Rendering;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste
{
    public sealed class BlockInterfaceNavigatorClipboardObject : Siemens.Automation.CommonServices.ClipboardService.IClipboardFormattable
    {
        private MemberData m_MemberData;
        private readonly BlockContextInfo m_BlockContext;

        public BlockInterfaceNavigatorClipboardObject(IMemberCopyData memberCopyData, string commonObjectIDofSourceBlock, bool forCut, BlockContextInfo blockContext = null)
        {
            // ForCut and the block context must be set before the tree is built, because
            // CollectDataAndChildren reads both at every level.
            ForCut = forCut;
            m_BlockContext = blockContext;
            m_MemberData = CollectDataAndChildren(memberCopyData);
            Name = m_MemberData.Name;
            TypeName = m_MemberData.Type;
            if (memberCopyData == null)
            {
                throw new ArgumentNullException(nameof(memberCopyData));
            }
            if (memberCopyData.MemberId != null)
            {
                Path = memberCopyData.MemberId.ToString();
            }
            // MemberData returns the tree just built here, so the ID is stored on the root node
            // only.
            MemberData.CommonObjectID = commonObjectIDofSourceBlock;
            // Members of the Dynamic section mark the root and every node below it as HMI
            // relevant.
            if (memberCopyData.Section == "Dynamic")
            {
                MemberData.IsHMIRelevant = true;
                SetHMIRelevant(MemberData.Sublines);
            }
        }

        /// <summary>
        /// Parameterless form leaves m_MemberData null; MemberData then builds one lazily from Name
        /// and TypeName.
        /// </summary>
        public BlockInterfaceNavigatorClipboardObject()
        {

        }

        public string TypeName { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public MemberData MemberData
        {
            // Once created, the lazy instance is kept, so later changes to Name or TypeName do not
            // reach it.
            get { return m_MemberData ?? (m_MemberData = new MemberData(Name, TypeName)); }
        }

        public bool ForCut { get; set; }

        public string ObjectResolver => "InterfaceEditorClipboardFormattableResolverDlc";

        public void Render(System.Xml.XmlWriter objectDescription)
        {
            if (objectDescription == null)
            {
                throw new ArgumentNullException(nameof(objectDescription));
            }
            // WriteEndDocument in FinishXMLWriter also closes the Child element opened here, so
            // the renderer's elements end up inside it.
            PrepareXMLWriter(objectDescription);
            MemberDataRenderer.RenderElements(MemberData, objectDescription);
            FinishXMLWriter(objectDescription);
        }

        public string Type => GetType().Name;

        private static void FinishXMLWriter(System.Xml.XmlWriter objectDescription)
        {
            objectDescription.WriteEndDocument();
            objectDescription.Flush();
        }

        private static void PrepareXMLWriter(System.Xml.XmlWriter objectDescription)
        {
            objectDescription.WriteStartDocument();
            objectDescription.WriteStartElement("Child");
        }

        private MemberData CollectDataAndChildren(IMemberCopyData memberCopyData, MemberData firstArrayOfStructElement = null)
        {
            // A null input yields an empty MemberData instead of an exception.
            var memberData = new MemberData();
            if (memberCopyData == null)
                return memberData;

            // Sections collect their children before their own properties are set, while structs
            // and external types collect theirs afterwards.
            if (memberCopyData.IsSection)
                CollectChildren(memberData, memberCopyData.Children, firstArrayOfStructElement?.Sublines);

            MemberDataBuilder.SetGeneralProperties(memberData, memberCopyData, m_BlockContext);
            if (firstArrayOfStructElement != null)
            {
                // Later elements of an array of structs pass the first element's data along with
                // their own.
                MemberDataBuilder.SetForAosCachableProperties(memberData, memberCopyData, firstArrayOfStructElement);
            }
            else
            {
                MemberDataBuilder.SetForAosCachableProperties(memberData, memberCopyData);
            }

            if (ForCut)
            {
                MemberDataBuilder.SetPropertiesForCutOperation(memberData, memberCopyData);
            }

            if (memberCopyData.IsStruct)
            {
                // Only a top-level array of structs takes the pattern path; an array of structs
                // nested inside such an element is instead paired child by child with the first
                // element's matching array.
                if (firstArrayOfStructElement == null && memberCopyData.IsArray)
                    CollectArrayOfStructChildren(memberData, memberCopyData.Children);
                else
                    CollectChildren(memberData, memberCopyData.Children, firstArrayOfStructElement?.Sublines);
            }
            else if (memberCopyData.IsExternal)
            {
                MemberDataBuilder.SetPropertiesForExternalType(memberData, memberCopyData);
                CollectChildren(memberData, memberCopyData.Children, firstArrayOfStructElement?.Sublines);
            }
            else if (memberCopyData.IsArray)
            {
                MemberDataBuilder.SetPropertiesForArray(memberData, memberCopyData);
            }

            memberData.Constants = memberCopyData.Constants;

            return memberData;
        }

        private void CollectArrayOfStructChildren(MemberData memberData, IEnumerable<IMemberCopyData> children)
        {
            // The first element is built alone and then serves as the pattern for each following
            // element; an empty child list adds nothing.
            var enumerator = children.GetEnumerator();
            if (enumerator.MoveNext())
            {
                var firstStructElement = CollectDataAndChildren(enumerator.Current);
                memberData.AddSubline(firstStructElement);
                while (enumerator.MoveNext())
                {
                    var subline = CollectDataAndChildren(enumerator.Current, firstStructElement);
                    memberData.AddSubline(subline);
                }
            }
        }

        private void CollectChildren(MemberData memberData, IEnumerable<IMemberCopyData> children, IEnumerable<MemberData> childrenOfFirstArrayOfStructElement)
        {
            var enumerator = children.GetEnumerator();
            // The first element's Sublines is null when it had no children, which turns the
            // pairing off so that every child is collected.
            var arrayOfStructEnumerator = childrenOfFirstArrayOfStructElement?.GetEnumerator();
            // Children and pattern sublines advance together, and the loop ends at the shorter
            // list: with 4 children and 3 pattern sublines, 3 sublines are added.
            while (enumerator.MoveNext() && (arrayOfStructEnumerator == null || arrayOfStructEnumerator.MoveNext()))
            {
                var subline = CollectDataAndChildren(enumerator.Current, arrayOfStructEnumerator?.Current);
                memberData.AddSubline(subline);
            }
        }

        private static void SetHMIRelevant(IEnumerable<MemberData> sublines)
        {
            // Sublines is null for a node that never got a subline, which ends the recursion.
            if (sublines == null)
                return;

            foreach (var subline in sublines)
            {
                subline.IsHMIRelevant = true;
                SetHMIRelevant(subline.Sublines);
            }
        }
    }
}
