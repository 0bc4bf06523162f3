/*
 * Works out which folders of a failsafe block tree hold content, so that only those folders are
 * printed. Two variants exist: one walks IFailsafeBlockListNode trees (folders are nodes with
 * IsFolder set), the other walks IFolder trees and skips system blocks folders. Create stores the
 * root, Init walks the tree depth first from that root and fills a folder-to-flag table,
 * IsFolderRelevant and ToString read that table, and Discard drops it. A folder is flagged when it
 * or any folder below it holds at least one block.
 */
namespace Siemens.Welrator.Safety.Printing.ContentFlagMapper
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Interface;

    using Siemens.Welrator.Safety.Interface.FOM;
    using System.Text;

    using Siemens.Welrator.Safety.Common.ExtensionMethods;
    using Siemens.Automation.CommonServices.GenericBrowser.Extensions;

    public class ContentFlagMapperClassic
    {
        /// <summary>
        /// True means this folder or a folder below it holds at least one block; every folder
        /// visited from the root has an entry, so false marks a visited folder without content.
        /// </summary>
        private Dictionary<IFailsafeBlockListNode, bool> m_ContentFlagTable;
        private IFailsafeBlockListNode m_RootFolder;
        private Automation.CommonServices.IGenericBrowser m_GenericBrowser;

        /// <summary>
        /// No table exists yet; Init must run before IsFolderRelevant or ToString, which otherwise
        /// hit a null table.
        /// </summary>
        public static ContentFlagMapperClassic Create(IFailsafeBlockListNode rootFolder, Automation.CommonServices.IGenericBrowser genericBrowser)
        {
            return new ContentFlagMapperClassic
            {
                m_RootFolder = rootFolder,
                m_GenericBrowser = genericBrowser
            };
        }

        public void Init()
        {
            InitContentFlagDictionary();
        }

        public void Discard()
        {
            DiscardContentFlagDictionary();
        }

        /// <summary>
        /// The table is rebuilt from scratch on each call, so changes to the tree after Init are
        /// not seen until Init is called again.
        /// </summary>
        private void InitContentFlagDictionary()
        {
            m_ContentFlagTable = new Dictionary<IFailsafeBlockListNode, bool>();
            SetContentFlagRecursive(m_RootFolder);
        }

        private void DiscardContentFlagDictionary()
        {
            if (m_ContentFlagTable != null)
            {
                m_ContentFlagTable.Clear();
                m_ContentFlagTable = null;
            }
        }

        /// <summary>
        /// Pre-order walk: each folder gets its entry before its subfolders are visited, so when a
        /// block is found every ancestor at or below the root already has an entry for the upward
        /// walk to read. The root must not be null, because a Dictionary rejects null keys.
        /// </summary>
        private void SetContentFlagRecursive(IFailsafeBlockListNode folder)
        {
            // A folder that is reached again keeps its current flag instead of making Add throw on
            // the duplicate key.
            if (m_ContentFlagTable.ContainsKey(folder) == false)
            {
                m_ContentFlagTable.Add(folder, false);
            }

            if (GetRelevantBlocks(folder).Any())
            {
                IFailsafeBlockListNode recursionFolder = folder;

                m_ContentFlagTable[recursionFolder] = true;

                // Marks the ancestors as relevant too. Example: root R holds A, A holds B, and B
                // holds a block, so B, A and R all become true; a later sibling C of B with a
                // block sets C, then finds A already true and stops.
                recursionFolder = folder.Parent;

                while (recursionFolder != null)
                {
                    // A true flag always has true flags above it, since marking always runs upward
                    // until it meets one, so the walk can stop here.
                    if (m_ContentFlagTable[recursionFolder])
                    {
                        break;
                    }
                    else
                    {
                        m_ContentFlagTable[recursionFolder] = true;
                        recursionFolder = recursionFolder.Parent;
                    }
                }
            }
            foreach (IFailsafeBlockListNode subfolder in GetRelevantSubfolders(folder))
            {
                SetContentFlagRecursive(subfolder);
            }
        }

        /// <summary>
        /// Only children with IsFolder set are walked; a null folder yields nothing.
        /// </summary>
        private IEnumerable<IFailsafeBlockListNode> GetRelevantSubfolders(IFailsafeBlockListNode folder)
        {
            if (folder != null)
            {
                foreach (var subFolder in folder.Children)
                {
                    if (subFolder.IsFolder == true)
                    {
                        yield return subFolder;
                    }
                }
            }
        }

        private IEnumerable<IFailsafeBlockListNode> GetRelevantBlocks(IFailsafeBlockListNode folder)
        {
            if (folder != null)
            {
                foreach (var node in folder.Children)
                {
                    if (node.IsFolder == false)
                    {
                        yield return node;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for null, for a folder not reached from the root and for a folder without
        /// content anywhere below it.
        /// </summary>
        public bool IsFolderRelevant(IFailsafeBlockListNode folder)
        {
            if (folder != null && m_ContentFlagTable.ContainsKey(folder) && m_ContentFlagTable[folder])
            {
                return true;
            }

            return false;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            foreach (KeyValuePair<IFailsafeBlockListNode, bool> tablePair in m_ContentFlagTable)
            {
                builder.Append("Folder = ");
                // Keys that are not an IFailsafeBlockList print as "??".
                builder.Append(GetFolderName(tablePair.Key as IFailsafeBlockList));
                builder.Append(", ContentFlag = ");
                builder.Append(tablePair.Value);
                builder.AppendLine();
            }

            return builder.ToString();
        }

        /// <summary>
        /// Returns "??" as soon as any step fails: no list, no name, no node, no generic browser, a
        /// core object that is not browsable, or an empty extended name. Otherwise the extended
        /// name from the generic browser is printed.
        /// </summary>
        private string GetFolderName(IFailsafeBlockList failsafeBlockList)
        {
            if (failsafeBlockList == null)
            {
                return "??";
            }

            if (failsafeBlockList.Name == null)
            {
                return "??";
            }

            IFailsafeBlockListNode failsafeBlockListNode = failsafeBlockList as IFailsafeBlockListNode;

            if (failsafeBlockListNode == null)
            {
                return "??";
            }

            if (m_GenericBrowser == null)
            {
                return "??";
            }
            var browsable = failsafeBlockListNode.CoreObject as Automation.Basics.Browsing.IBrowsable;

            if (browsable == null)
            {
                return "??";
            }

            Automation.Basics.MultiLanguageString multiLanguageString = browsable.ExtendedNameValue(m_GenericBrowser);

            if (multiLanguageString == null)
            {
                return "??";
            }
            string folderName = multiLanguageString.ToString();

            if (string.IsNullOrEmpty(folderName))
            {
                return "??";
            }

            return folderName;
        }
    }

    /// <summary>
    /// Same algorithm over IFolder trees, except that blocks come from FailsafeBlocks and system
    /// blocks folders are never visited, so neither they nor anything below them get an entry, and
    /// IsFolderRelevant returns false for them.
    /// </summary>
    public class ContentFlagMapper
    {
        private Dictionary<IFolder, bool> m_ContentFlagTable;
        private IFolder m_RootFolder;

        public static ContentFlagMapper Create(IFolder rootFolder)
        {
            return new ContentFlagMapper
            {
                m_RootFolder = rootFolder
            };
        }

        public void Init()
        {
            InitContentFlagDictionary();
        }

        public void Discard()
        {
            DiscardContentFlagDictionary();
        }

        private void InitContentFlagDictionary()
        {
            m_ContentFlagTable = new Dictionary<IFolder, bool>();
            SetContentFlagRecursive(m_RootFolder);
        }

        private void DiscardContentFlagDictionary()
        {
            if (m_ContentFlagTable != null)
            {
                m_ContentFlagTable.Clear();
                m_ContentFlagTable = null;
            }
        }

        private void SetContentFlagRecursive(IFolder folder)
        {
            if (m_ContentFlagTable.ContainsKey(folder) == false)
            {
                m_ContentFlagTable.Add(folder, false);
            }

            if (GetRelevantBlocks(folder).Any())
            {
                IFolder recursionFolder = folder;

                m_ContentFlagTable[recursionFolder] = true;

                // Here the upward walk goes by HasParentFolder instead of by a null parent;
                // marking and the early stop follow the same rule as in the node-based variant.
                while (recursionFolder.HasParentFolder)
                {
                    recursionFolder = recursionFolder.ParentFolder;

                    if (m_ContentFlagTable[recursionFolder])
                    {
                        break;
                    }

                    m_ContentFlagTable[recursionFolder] = true;
                }
            }

            foreach (IFolder subfolder in GetRelevantSubfolders(folder))
            {
                SetContentFlagRecursive(subfolder);
            }
        }

        /// <summary>
        /// A subfolder is left out only when it is valid and of the system blocks folder type.
        /// </summary>
        private IEnumerable<IFolder> GetRelevantSubfolders(IFolder folder)
        {
            if (folder != null)
            {
                foreach (IFolder subfolder in folder.Folders)
                {
                    if (IsFolderSystemBlocksFolder(subfolder) == false)
                    {
                        yield return subfolder;
                    }
                }
            }
        }

        /// <summary>
        /// A null folder counts as one without blocks.
        /// </summary>
        private IEnumerable<IFBlock> GetRelevantBlocks(IFolder folder)
        {
            if (folder != null)
            {
                return folder.FailsafeBlocks;
            }
            else
            {
                return Enumerable.Empty<IFBlock>();
            }
        }

        private bool IsFolderSystemBlocksFolder(IFolder folder)
        {
            if (folder != null && folder.IsValid && folder.IsOfType(FailsafeProgramFolderType.SystemBlocksFolder))
            {
                return true;
            }

            return false;
        }

        public bool IsFolderRelevant(IFolder folder)
        {
            if (folder != null && m_ContentFlagTable.ContainsKey(folder) && m_ContentFlagTable[folder])
            {
                return true;
            }

            return false;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            foreach (KeyValuePair<IFolder, bool> tablePair in m_ContentFlagTable)
            {
                builder.Append("Folder = ");
                builder.Append(this.GetFolderName(tablePair.Key));
                builder.Append(", ContentFlag = ");
                builder.Append(tablePair.Value);
                builder.AppendLine();
            }

            return builder.ToString();
        }

        /// <summary>
        /// The name is returned as it stands, even when it is null or empty.
        /// </summary>
        private string GetFolderName(IFolder folder)
        {
            if (folder == null)
            {
                return "??";
            }

            return folder.Name;
        }
    }

}
