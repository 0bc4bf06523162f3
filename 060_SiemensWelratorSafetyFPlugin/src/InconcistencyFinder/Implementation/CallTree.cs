using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Windows.Forms;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
    /// <summary cref="ICallTree">
    /// Implementation of a CallTree service
    /// </summary>
    internal class CallTree : ICallTree
    {
        /// <summary cref="ICallTree.Build">
        /// Implements <see cref="ICallTree.Build"/>.
        /// Check the interface documentation for further details
        /// </summary>
        public IEnumerable<IFBlock> Build(IDlc treeBuilder, ICodedTree codedTree, TreeView callerTree)
        {
            var codedDBs = new Dictionary<string, IFBlock>();
            List<TreeNode> DBNodes;
            foreach (IFRuntimegroup runtimeGroup in codedTree.RuntimeGroups)
            {
                IInstructionBlock mainBlock = codedTree.GetFob(runtimeGroup);
                // A runtime group without a main safety IDB is handled in F_PAR mode, where the
                // main safety block stands in for the IDB.
                bool isF_PAR = !runtimeGroup.MainBlocks.HasMainSafetyIDB;

                TreeNode fuBaTreeGroup = new TreeNode();
                fuBaTreeGroup.Text = runtimeGroup.RuntimegroupName;
                fuBaTreeGroup.Tag = null;
                // Image indexes used throughout: 0 runtime group, 1 FB/IDB call or library
                // instruction, 2 shared or UDT data block, 3 FC copy instance, 4 multi-instance.
                fuBaTreeGroup.SelectedImageIndex = fuBaTreeGroup.ImageIndex = 0;

                DBNodes = new List<TreeNode>();
                /* invoke recursive iteration over FBs */
                int CallIndex = IterateReferences(mainBlock, null, "", fuBaTreeGroup, DBNodes, isF_PAR ? runtimeGroup.MainBlocks.MainSafetyBlock : runtimeGroup.MainBlocks.MainSafetyIDB);
                
                /* Collect all IDBs */
                ListDBs(fuBaTreeGroup, codedDBs);

                string dbIDBName = isF_PAR ? "FC" + runtimeGroup.MainBlocks.MainSafetyBlock.BlockNumber + "_IDB_C" : runtimeGroup.MainBlocks.MainSafetyIDB.Name;
                // CallIndex is the index of the last node accepted as the check/copy call. It is 0
                // when there was none, so the first child gets relabelled then. In F_PAR mode the
                // label uses the FC copy IDB name, e.g. block number 5 gives "FC5_IDB_C".
                fuBaTreeGroup.Nodes[CallIndex].Text = runtimeGroup.MainBlocks.MainSafetyBlock.BlockName + " (" + dbIDBName + ")";
                // In F_PAR mode the lookup needs ListDBs to have collected this copy IDB
                // beforehand, so ListDBs must run first. If no node carried that name, the indexer
                // throws KeyNotFoundException.
                fuBaTreeGroup.Nodes[CallIndex].Tag = isF_PAR ? codedDBs[dbIDBName] : (IFBlock)runtimeGroup.MainBlocks.MainSafetyIDB;
                fuBaTreeGroup.Nodes[CallIndex].SelectedImageIndex = fuBaTreeGroup.Nodes[CallIndex].ImageIndex = isF_PAR ? 3 : 1;

                IPlainTree plainTree = ((ITreeBuilder)treeBuilder).GetPlainTree(runtimeGroup);
                // The plain-tree pass hangs beneath the relabelled main call node. It starts from
                // the main safety block and passes the copy IDB as the start DB only in F_PAR
                // mode.
                IterateReferences(plainTree, runtimeGroup.MainBlocks.MainSafetyBlock, isF_PAR ? codedDBs[dbIDBName] : null, "", fuBaTreeGroup.Nodes[CallIndex], DBNodes);

                // Graying of superseded DB calls runs last, once both passes have added their
                // nodes to DBNodes.
                LinkFBs(DBNodes.GetEnumerator(), fuBaTreeGroup);

                callerTree.Nodes.Add(fuBaTreeGroup);
            }

            // Each instance data block appears once across all runtime groups. The dictionary is
            // keyed by block name, and the first node found wins.
            return codedDBs.Values.ToArray<IFBlock>();
        }

        /// <summary>Naming conversion for copy instances in FC mode</summary>
        /// <param name="pNode">the current treenode we want to convert</param>
        /// <param name="fcInstance">the fc instance above {InstanceName}_C}</param>
        /// <returns>Calculates the correct instance name</returns>
        private string CorrectInstanceFCNode(TreeNode pNode, string fcInstance)
        {
            if (!fcInstance.Equals(@"."))
            {
                string lastInstance = null;
                if (pNode.Parent != null)
                {
                    TreeNode tnCurrent = pNode;
                    string sCheckInstance = null;
                    while (tnCurrent.Parent != null)
                    {
                        // IndexOf returns -1 when there is no " (", so sStart becomes 1 and the
                        // walk stops at the first node without an instance suffix.
                        var sStart = tnCurrent.Text.IndexOf(" (") + 2;
                        if (sStart == 1) break;
                        // This takes the text between " (" and the closing parenthesis. For
                        // example, "FB1 (DB1.a)" gives sStart 5 and length 11-1-5=5, which yields
                        // "DB1.a".
                        var sCurrentInstance = tnCurrent.Text.Substring(sStart, tnCurrent.Text.Length - 1 - sStart);
                        if (sCheckInstance != null)
                        {
                            // The child instance starts with the parent's instance, so cutting the
                            // parent length leaves the child's own member. For example, child
                            // "DB1.a.b" and parent "DB1.a" give ".b".
                            lastInstance = sCheckInstance.Substring(sCurrentInstance.Length);
                            // Each member segment gets the copy suffix, ".b." becoming ".b_C.".
                            // For a node directly under the group node an extra "_C" goes in
                            // front.
                            fcInstance = fcInstance.Replace((lastInstance + "."), ((tnCurrent.Parent.Parent == null ? "_C" : "") + lastInstance + "_C."));
                        }

                        sCheckInstance = sCurrentInstance;
                        tnCurrent = tnCurrent.Parent;
                    }
                }
                // With no nested instance found, only the last segment is suffixed, e.g. ".x."
                // becomes ".x_C.".
                if (lastInstance == null)
                    fcInstance = fcInstance.Substring(0, fcInstance.Length - 1) + "_C.";
            }
            return fcInstance;
        }

        /// <summary>Creates the IDBs subtree</summary>
        /// <param name="tNode">the node which may contain IDB calls</param>
        /// <param name="dbNodes">Contains all IDB nodes</param>
        private void ListDBs(TreeNode tNode, Dictionary<string, IFBlock> dbNodes)
        {
           
            // Only image-1 nodes with a tag are taken as IDB calls. The tag must then be an
            // IFInstanceDataBlock, or the cast throws.
            if (tNode.ImageIndex == 1 && tNode.Tag != null)
            {
                IFInstanceDataBlock iDBlock = (IFInstanceDataBlock)tNode.Tag;
                if (!dbNodes.ContainsKey(iDBlock.BlockName))
                    dbNodes.Add(iDBlock.BlockName, iDBlock);
            }

            foreach (TreeNode tNodeMember in tNode.Nodes)
            {
                ListDBs(tNodeMember, dbNodes);
            }

        }

        /// <summary>Link all db nodes with the caller there they are used</summary>
        private void LinkFBs(IEnumerator dbNodes, TreeNode cNode)
        {
            while (dbNodes.MoveNext())
            {
                IFBlock dblock = (IFBlock)((TreeNode)dbNodes.Current).Tag;
                TreeNode mCallNode = null;

                // mCallNode restarts for every DB node. Within one DB, the search spans the whole
                // group, so only the last matching node stays black.
                foreach (TreeNode tNode in cNode.Nodes)
                {
                    LinkFBs(dblock, tNode, ref mCallNode);
                }
            }
        }

        /// <summary>Links the instance DB node with the DB in the single and multi instance tree</summary>
        private void LinkFBs(IFBlock dblock, TreeNode tNode, ref TreeNode mCallNode)
        {
            if (tNode.Tag != null)
            {
                IFBlock block = (IFBlock)tNode.Tag;
                // Multi-instance nodes (image 4) are ignored because they share their parent's DB
                // and are not separate calls of it.
                if (block.BlockType == BlockClass.Db && block.BlockName == dblock.BlockName && tNode.ImageIndex != 4)
                {
                    if (mCallNode != null)
                    {
                        // An earlier call of the same DB is superseded by the later one, so the
                        // earlier subtree is grayed.
                        HideDBs(mCallNode);
                    }
                    mCallNode = tNode;
                }
            }

            foreach (TreeNode tNodeMember in tNode.Nodes)
            {
                LinkFBs(dblock, tNodeMember, ref mCallNode);
            }
        }

        /// <summary>Recursive function to go through all FBs</summary>
        /// <param name="iBlock">the parent intruction block</param>
        /// <param name="pDBlock">the parent IDB</param>
        /// <param name="iName">the instance name</param>
        /// <param name="pNode">The parent tree view node </param>
        /// <param name="safetyIDB">The safetyBlock in FC mode</param>
        /// <param name="dbNodes">Contains all IDB nodes</param>
        /// <returns>Returns the index of the node containing the IDB call</returns>
        private int IterateReferences(IInstructionBlock iBlock, IFInstanceDataBlock pDBlock, string iName, TreeNode pNode, List<TreeNode> dbNodes, IFBlock safetyIDB = null)
        {
            // iIDBCall holds the index the last F_ACK_OP node takes in pNode, or -1. It is used to
            // recognise the copy-instance call that follows it.
            int iIDBCall = -1;
            int currentCallIndex = 0;
            // Only call instructions produce nodes. They come in instruction order, so later logic
            // relies on F_ACK_OP preceding its copy-instance call.
            foreach (IGenericInstruction instr in from t in iBlock.Instructions.OfType<IGenericInstruction>()
                                                  where t.IsCall
                                                  select t)
            {
                TreeNode tNode = new TreeNode();
                int iTypeCall = 1;
                /* Call-> FC or FB */
                ICallValue callValue = instr.CallParameter.Value;

                /* Block name */
                tNode.Text = callValue.CalledCodeBlock.Block.BlockName;
                IFInstanceDataBlock blInstance;
                string instanceName;


                // A multi-instance uses the caller's DB. Its label is that DB name followed by the
                // dotted path of instance names, e.g. "DB1.a.b".
                if (callValue.HasCallable && callValue.Callable.HasMultiInstance)
                {

                    blInstance = pDBlock;
                    iTypeCall = 4;
                    // F_PAR mode
                    //otherwise instance select will be "1" instead of "#instanceName"
                    instanceName = iName + "." + callValue.Callable.InstanceName;
                    tNode.Text += " (" + blInstance.BlockName + instanceName + ")";
                }
                else
                {
                    /* comment safety fbs like F_ACK_OP and F_CMP etc. (Used in FC context or in standard-PB context)*/
                    blInstance = callValue.HasCallable ? callValue.Callable.DataBlock : null;
                    if (safetyIDB != null)
                    {
                        string name;
                        int number;
                        bool isCheck;
                        if (safetyIDB is IFInstanceDataBlock)
                        {
                            name = ((IFInstanceDataBlock)safetyIDB).BlockName;
                            number = ((IFInstanceDataBlock)safetyIDB).BlockNumber;

                            // if the block is already the bloc with the IDB in DB mode
                            if (blInstance.BlockName.Equals(name)) continue;

                            // In DB mode the check call is recognised by the copy DB name "DB" +
                            // number + "_C".
                            isCheck = blInstance.BlockName.Equals("DB" + number + "_C");
                        }
                        else
                        {
                            name = safetyIDB.BlockName;
                            number = safetyIDB.BlockNumber;

                            // In FC mode a direct call of the main safety FC itself is skipped.
                            if (!callValue.HasCallable && callValue.CalledCodeBlock.Block.BlockName.Equals(name))
                                continue;

                            isCheck = blInstance.BlockName.Equals("FC" + number + "_IDB_C");
                        }

                        bool isF_ACK_OP = callValue.CalledCodeBlock.Block.BlockName.Equals("F_ACK_OP");
                        //standard FCs are showing
                        if (isCheck)
                        {
                            // A check call gets a node without recursion into its callee. It is
                            // added at once, and its index becomes the return value.
                            tNode.SelectedImageIndex = tNode.ImageIndex = iTypeCall;
                            /* only add the DB nodes, but not on the IDB node itself */
                            if (!(safetyIDB is IFInstanceDataBlock))
                            {
                                tNode.Tag = blInstance;
                                dbNodes.Add(tNode);
                            }
                            pNode.Nodes.Add(tNode);
                            //marks the last added Node
                            currentCallIndex = pNode.Nodes.Count - 1;
                            continue;
                        }

                        // blInstance is the copy instance "DB<n>_C" of the IDB used by the
                        // preceding F_ACK_OP, so the call is dropped and the marker cleared. The
                        // node at iIDBCall must carry an IFInstanceDataBlock tag.
                        if (!isF_ACK_OP && iIDBCall != -1 && blInstance.BlockName.Equals("DB" + ((IFInstanceDataBlock)pNode.Nodes[iIDBCall].Tag).BlockNumber.ToString() + "_C"))
                        {
                            //skip the call on the copy instance of the preceding F_ACK_OP
                            iIDBCall = -1;
                            continue;
                        }

                        //Set the safety IDB call
                        if (isF_ACK_OP)
                            iIDBCall = pNode.Nodes.Count;

                    }

                    instanceName = "";
                    tNode.Text += " (" + blInstance.BlockName + ")";
                    // Every non-multi-instance call is recorded so that LinkFBs can gray earlier
                    // calls of the same DB.
                    dbNodes.Add(tNode);
                }

                /* save instance data block reference to the calleeNode*/
                tNode.Tag = blInstance;

                // Callees are expanded before the node is attached, with the DB and the instance
                // path passed down.
                IterateReferences(callValue.CalledCodeBlock, blInstance, instanceName, tNode, dbNodes);
                tNode.SelectedImageIndex = tNode.ImageIndex = iTypeCall;
                pNode.Nodes.Add(tNode);
            }
            // This returns 0 when no check call was found.
            return currentCallIndex;
        }

        /// <summary>Builds a tree of FB calls and FBs with DBs</summary>
        /// <param name="plainTree">(source) plain call tree</param>
        /// <param name="block">the parent Function block tree node</param>
        /// <param name="dbBlock">the predefined start DB block</param>
        /// <param name="iName">Instance name</param>
        /// <param name="pNode">calling function block tree node</param>
        /// <param name="dbNodes">Contains all IDB nodes</param>
        private void IterateReferences(IPlainTree plainTree, IFBlock block, IFBlock dbBlock, string iName, TreeNode pNode, List<TreeNode> dbNodes)
        {
            IFBlock originalDBBlock = null;
            bool hasFC = false;
            if (block.IsValid)
            {

                /* Original FC or FB */
                if (block.BlockType == BlockClass.Fb)
                {
                    // An FB with its own IDB restarts the instance path from that DB. An FB
                    // without one, or one reached as a multi-instance (parent image 4), continues
                    // in the DB passed in.
                    originalDBBlock = ((FFunctionBlock)block).InstanceDataBlocks.FirstOrDefault();
                    if (originalDBBlock == null || pNode.ImageIndex == 4)
                        originalDBBlock = dbBlock;
                    else
                        iName = "";
                }
                else if (block.BlockType == BlockClass.Fc)
                    originalDBBlock = dbBlock;


                foreach (IFBlock fBlock in from t in block.UsedReferences(BlockReferenceType.Uses, false).AllUserFBlocks
                                           select t)
                {

                    TreeNode tNode = new TreeNode();

                    /*save tag for mouse icon processing*/
                    tNode.Text = fBlock.BlockName;
                    tNode.Tag = fBlock;

                    /* db are checked seperatly see DB tree*/
                    if (!(fBlock is IFInstanceDataBlock))
                    {

                        int iTypeCall = 1;
                        string fcInstane = "";
                        
                        if (fBlock is IFSharedDataBlock || fBlock is IFUdtFDataBlock)
                        {
                            tNode.Text = "(" + fBlock.BlockName + ")";
                            iTypeCall = 2;
                        }
                        else if (fBlock.BlockType == BlockClass.Fc)
                        {
                            hasFC = true;
                            // For FC mode the copy DB name is reused as is when it already has the
                            // "FC…_IDB_C" form. Otherwise it is built as "DB" + number + "_C",
                            // e.g. "DB5_C".
                            string dbIDB = originalDBBlock.BlockName.StartsWith("FC") && originalDBBlock.BlockName.EndsWith("_IDB_C") ? originalDBBlock.BlockName : "DB" + originalDBBlock.BlockNumber + "_C";
                            /* correct naming conversion, since we are in FC mode with copy instances */
                            fcInstane = CorrectInstanceFCNode(pNode, iName + ".") + fBlock.AbsoluteName;
                            
                            tNode.Text += " (" + dbIDB + fcInstane + @"_C)";
                            iTypeCall = 3;
                        }
                        else if (fBlock.BlockType == BlockClass.Fb)
                        {
                            var isMultiDB = block.BlockInterface.Children.Any(d => d.IsMultiInstance && ((IInterfaceMember)d).MultiInstanceBlock.BlockName.Equals(fBlock.BlockName));
                            if (isMultiDB)
                                iTypeCall = 4;
                        }

                        tNode.SelectedImageIndex = tNode.ImageIndex = iTypeCall;
                        // Multi-instance FBs are not expanded here. MarkMultiInstances expands
                        // them after OrderCalls has set their member names.
                        if (iTypeCall != 4)
                            IterateReferences(plainTree, fBlock, originalDBBlock, iTypeCall == 3 ? fcInstane : iName, tNode, dbNodes);
                        pNode.Nodes.Add(tNode);
                    }
                    else
                        dbNodes.Add(tNode);
                }

                /* safety block */
                foreach (IFInstructionReference libInstr in block.UsedReferences(BlockReferenceType.Uses, false).AllLibraryInstructions.Where(l => !l.Name.Equals("SHR") && !l.Name.Equals("SHL") && !l.Name.Equals("BO_W") && !l.Name.Equals("W_BO")))
                {
                    TreeNode tNode = new TreeNode();
                    tNode.Text = "F_" + libInstr.Name;
                    tNode.Tag = libInstr.DerivedFBlocks.FirstOrDefault();
                    tNode.SelectedImageIndex = tNode.ImageIndex = 1;

                    pNode.Nodes.Add(tNode);
                }

                /* Order calls like in LAD/FBD */
                OrderCalls(plainTree, pNode, block.AbsoluteName);

                if (hasFC)
                    MarkOnlyOne(pNode, true);

                var hasMultiInstances = block.BlockInterface.Children.Any(d => d.IsMultiInstance);
                if (hasMultiInstances)
                {
                    
                    MarkMultiInstances(plainTree, block, originalDBBlock, iName, pNode, dbNodes);
                    // Duplicate multi-instances are only grayed at the start of an instance path.
                    if (iName.Length == 0)
                        MarkOnlyOne(pNode, false);
                }
            }
        }

        /// <summary>Appends the instance names to the multi instance calls and iterates their references</summary>
        /// <param name="plainTree">(source) plain call tree</param>
        /// <param name="block">the parent Function block tree node</param>
        /// <param name="dbBlock">the dbBlock which has multinstance blocks</param>
        /// <param name="pNode">calling function block tree node</param>
        /// <param name="dbNodes">Contains all IDB nodes</param>
        private void MarkMultiInstances(IPlainTree plainTree, IFBlock block, IFBlock dbBlock, string instanceName, TreeNode pNode, List<TreeNode> dbNodes)
        {
            /* iterate over the multi instance members of the block */
            foreach (var multInstanceBlock in block.BlockInterface.Children.Where(d => d.IsMultiInstance).OrderBy(d => ((IInterfaceMember)d).MultiInstanceBlock.BlockName))
            {
                foreach (TreeNode node in pNode.Nodes)
                {
                    IFBlock tagBlock = (IFBlock)node.Tag;
                    // Only image-4 nodes of the member's FB type are candidates. Several members
                    // of the same type are told apart by the label suffix.
                    if (node.ImageIndex == 4 && tagBlock.Name.Equals(multInstanceBlock.MultiInstanceBlock.BlockName))
                    {
                        // This accepts nodes still carrying the " (.member)" placeholder from
                        // OrderCalls, or bare nodes without any instance.
                        if (node.Text.Contains(" (.") || !node.Text.Contains(" ("))
                        {
                            var pos = node.Text.LastIndexOf(" (.");
                            /* avoid unneccessary string scans and assignments*/
                            if (pos > 0)
                            {
                                /* changed order*/
                                if (!node.Text.Substring(pos + 3).Equals(multInstanceBlock.Name + ")"))
                                    continue;
                                // The placeholder is removed so it can be replaced with the full
                                // DB-qualified instance path.
                                node.Text = node.Text.Substring(0, pos);
                            }
                            /* F_PAR mode*/
                            /* otherwise instance select will be "1" instead of "#instanceName" */
                            string instanceNameM = instanceName + "." + multInstanceBlock.Name;
                            node.Text += " (" + dbBlock.BlockName + instanceNameM + ")";

                            IterateReferences(plainTree, tagBlock, dbBlock, instanceNameM, node, dbNodes);
                        }
                    }
                }
            }
        }
        /// <summary>Marks all but the last of equally named calls as gray</summary>
        /// <param name="pNode">the parent node of the calls</param>
        /// <param name="bFCs">a mark if we change fbs or fcs</param>
        private void MarkOnlyOne(TreeNode pNode, bool bFCs)
        {
            // The map holds the latest node per label. Each repeat grays the earlier one, so only
            // the last equally named call stays black.
            Dictionary<string, TreeNode> dbNodes = new Dictionary<string, TreeNode>();
            foreach (TreeNode tNode in pNode.Nodes)
            {
                bool equals = tNode.ImageIndex == 4;
                if (bFCs)
                    equals = ((IFBlock)tNode.Tag).BlockType == BlockClass.Fc;

                if (equals)
                {
                    if (dbNodes.ContainsKey(tNode.Text))
                    {
                        dbNodes[tNode.Text].ForeColor = Color.Gray;
                        foreach (TreeNode tNodeMember in dbNodes[tNode.Text].Nodes)
                        {
                            HideDBs(tNodeMember);
                        }
                        // Removing before adding keeps Add from throwing on the duplicate key and
                        // stores the newer node.
                        dbNodes.Remove(tNode.Text);
                    }
                    dbNodes.Add(tNode.Text, tNode);
                }
            }
        }

        /// <summary>Marks the node and its subnodes gray, except shared data block nodes</summary>
        /// <param name="tNode">the node, which may contain DBs</param>
        private void HideDBs(TreeNode tNode)
        {
            // Shared data block nodes and everything beneath them keep their colour.
            if (tNode.ImageIndex == 2)
                return;

            tNode.ForeColor = Color.Gray;
            foreach (TreeNode tNodeMember in tNode.Nodes)
            {
                HideDBs(tNodeMember);
            }
        }

        /// <summary>Orders calls in the same order like the pou was written</summary>
        /// <param name="plainTree">(source) plain call tree</param>
        /// <param name="pNode">the parent node of the calls</param>
        /// <param name="absoluteName">the absolute name to found the correct block</param>
        private void OrderCalls(IPlainTree plainTree, TreeNode pNode, string absoluteName)
        {
            
            // If no plain block matches the absolute name, the node order is left unchanged.
            IPlainSourceBlockContent block = plainTree.GetAllCodeBlocks().FirstOrDefault(t => t.PlainName.Equals(absoluteName));
            if (block != null)
            {
                Dictionary<int, IFBlock> corrMultInstance = new Dictionary<int, IFBlock>();

                // nIndex is the next slot to fill in source order. Nodes beyond it are not yet
                // placed.
                int nIndex = 0;
                foreach (IFNode node in block.Nodes.Where(n => n.IsCall && (n.HasIdent || n.HasXRefLocation)))
                {
                    
                    string dbCallee = "";
                    string fbCallee = "";
                    if (node.HasXRefLocation)
                    {
                        if (node.XRefLocation.Name != null)
                            dbCallee = node.XRefLocation.Name.Replace("\"", "");
                    }

                    if (node.HasIdent)
                    {
                        if(node.Ident.IecplIdent != null)
                            fbCallee = node.Ident.IecplIdent.Name;
                    }

                    /* Find the correct call and import it*/
                    int nPos = -1;
                    foreach (TreeNode item in pNode.Nodes)
                    {
                        if (item.Tag is IFFunctionBlock fb)
                        {
                            // An FB call matches by one of three rules: one of its IDBs is the
                            // called DB, it is a multi-instance of the named FB, or it is a safety
                            // library instruction whose name maps via FEquals.
                            bool equals = fb.InstanceDataBlocks.Any(idb => idb.BlockName.Equals(dbCallee)) || 
                                /* multi instance in f_par mode */
                                (item.ImageIndex == 4 && fb.BlockName.Equals(fbCallee) ||
                                /* safety lib instruction*/
                                node.IsLibraryCall && FEquals(fb.BlockName, fbCallee));
                            if (equals)
                            {
                                nPos = item.Index;
                                break;
                            }

                        }
                        else
                        {
                            if (((IFBlock)item.Tag).BlockType == BlockClass.Fc && ((IFBlock)item.Tag).BlockName.Equals(fbCallee))
                            {
                                /* code palaces is instance palaces */
                                nPos = item.Index;
                                break;
                            }
                        }
                    }

                    if (nPos != -1)
                    {
                        /* Reorder the node*/
                        TreeNode nNode = pNode.Nodes[nPos];
                        // A node found after the current slot is moved up to it.
                        if (nIndex < nPos)
                        {
                            pNode.Nodes.RemoveAt(nPos);
                            pNode.Nodes.Insert(nIndex, nNode);
                        }
                        else if (nIndex > nPos){
                            // A node already placed earlier is called again. A clone is inserted
                            // so each source call has its own node.
                            pNode.Nodes.Insert(nIndex, (TreeNode)nNode.Clone());
                        }

                        if (node.Connections.HasCalledInstanceInfo)
                        {
                            /* Multi instances */
                            if (node.Connections.CalledInstanceInfo.IsMultiInstance)
                            {
                                /* Safety lib multi instance*/
                                if (node.IsLibraryCall)
                                {
                                    pNode.Nodes[nIndex].ImageIndex = 4;
                                    dbCallee = ((IMemberBase)((ISimaticStorage)node.Connections.CalledInstanceInfo.MultiInstanceAccess).GetMember()).Name;
                                    fbCallee = "F_" + fbCallee;
                                }
                                
                                /* Show multi instances for F_PAR mode*/
                                if (pNode.Nodes[nIndex].ImageIndex == 4)
                                {
                                    // The label gets the " (.member)" placeholder. A leading "#"
                                    // is stripped, e.g. "#inst" becomes ".inst".
                                    pNode.Nodes[nIndex].Text = fbCallee + " (." + dbCallee.Substring(dbCallee.StartsWith("#") ? 1 : 0) + ")";
                                }

                            }
                            else
                            {
                                /* Single instances */
                                pNode.Nodes[nIndex].Text = (node.IsLibraryCall ? "F_" : "") + fbCallee + " (" + node.Connections.CalledInstanceInfo.InstanceDataBlock.Name + ")";
                                // Tags are swapped only after the loop. Later inserts happen at
                                // higher indexes, so these keys still point to the same nodes.
                                corrMultInstance.Add(nIndex, node.Connections.CalledInstanceInfo.InstanceDataBlock);
                            }
                        }
                        // The slot only advances for calls that matched a node. Unmatched calls
                        // leave the order untouched.
                        nIndex++;
                    }

                }

                /* Exchange tags for multi instances in F_PAR */
                foreach (KeyValuePair<int, IFBlock> fDB in corrMultInstance)
                {
                    pNode.Nodes[fDB.Key].Tag = fDB.Value;
                }
            }
        }

        /// <summary>
        /// Maps plain-tree library names to their safety block names. Four names differ. Otherwise
        /// the name is prefixed with "F_", e.g. "ACK_OP" matches "F_ACK_OP".
        /// </summary>
        private bool FEquals(string tagName, string libName)
        {
            if (libName.Equals("TWO_H_EN"))
                return tagName.Equals("F_2H_EN");

            if (libName.Equals("EV1oo2DI"))
                return tagName.Equals("F_1oo2DI");

            if (libName.Equals("SCALE"))
                return tagName.Equals("F_SCA_I");

            if (libName.Equals("SCALE_D"))
                return tagName.Equals("F_SCA_D");

            return tagName.Equals("F_" + libName);
        }
    }
}
