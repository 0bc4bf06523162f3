using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.IO;
using System.Threading;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// ----------------------------------------------------------------------------
	/// <summary>
	/// Implementation of IOptionsManager.
	/// The class triggers the options dialog and is able to add root- und childnodes.  Also there 
	/// is an option that is more internal for reorder the root nodes by an int... 
	/// </summary>
	/// ----------------------------------------------------------------------------
	[UtahGlobal]
    [UtahSnapInService]
	public class OptionsManager : ILoadable, IOptionsManager
	{
		/// <summary>
		/// Assigned in Attach; the machine-settings calls pass it through, so those are expected to
		/// run only after Attach.
		/// </summary>
		private IContext context = null;
		/// <summary>
		/// Property descriptors of OptionsTreeNode. CreateOptionsNode maps each stored XML element
		/// name onto one of these properties. RestoreCached fetches them again before every
		/// restore.
		/// </summary>
		private PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(OptionsTreeNode));
        private OptionsTree managersTree = null;
		private bool formAlreadyLoaded = false;
		private Hashtable cachedRoots = null;
		private Hashtable cachedChildren = null;
		private string customizationSetName = "CachedToolsOptions";
		private string parentRootName = "ToolsOptionsRoot";
        private string optionsNodeTagString = "OptionsNode";
        private bool thisSessionCachedRestored = false;
		/// <summary>
		/// Shared writer for all the Write* and SaveTree helpers. It is set only inside
		/// XmlWriteLayout, so those helpers must not be called outside it.
		/// </summary>
		private XmlTextWriter tw;
		private string toolsOptionsCachedLanguage = "ToolsOptionsCachedLanguage";
		//ECR 161408 Germany, Jun 03
		private bool done = false;
																					
		/// <summary>
        /// Constructor of options manager.
        /// </summary>
		public OptionsManager()
		{
			cachedRoots = new Hashtable();
			cachedChildren = new Hashtable();
		}

		#region ILoadable
		/// ------------------------------------------------------------------------
		/// <summary>
		/// To activate the current form.
		/// </summary>
		/// ------------------------------------------------------------------------
		public void LoadControl()
		{
			// This is set before anything else. Any AddRoot or AddChild call from here on goes
			// straight into the tree instead of the caches.
			formAlreadyLoaded = true;

			if (managersTree == null)
			{
                managersTree = new OptionsTree();
			}
            
			//copy the cached options for every call of ShowToolsOptions
			RestoreTreeFromCache();

			// restore this session changed options 
			RestoreThisSessionCached();

			using (ToolsOptionsForm oForm = new ToolsOptionsForm(this))
			{
				oForm.AssignTree(this.Tree);
				oForm.ShowDialog();
			}
			// The changed-culture flag only matters while the dialog is open. The current UI
			// culture is stored as the new baseline for the next comparison.
			SetCachedLanguageFlag(false);
			SaveCachedLanguage();
		}
		#endregion

		/// <summary>
		/// Fill the managerstree with the cached options.
		/// </summary>
		private void RestoreTreeFromCache()
		{
			RestoreCached();
		}

        /// <summary>
        /// Gets the tree.
        /// </summary>
        private OptionsTree Tree
        {
            get
            {
                // The dialog gets clones on every opening, so its edits and removals never touch
                // managersTree.
                OptionsTree newTree = new OptionsTree();
                newTree.BeginUpdate();
                foreach (OptionsTreeNode node in managersTree.Nodes)
                {
                    OptionsTreeNode newNode = node.Clone() as OptionsTreeNode;

                    // CheckTreeNode comes before the null test, so a failed Clone cast would fail
                    // inside CheckTreeNode rather than be skipped.
                    if (CheckTreeNode(newNode) && newNode != null)
                    {
                        newTree.Nodes.Add(newNode);

                        // Only direct children of each root are filtered. Deeper nodes are kept as
                        // they were cloned.
                        OptionsTreeNode childNode = (OptionsTreeNode)newNode.FirstNode;
                        while (childNode != null)
                        {
                            bool checkPassed = CheckTreeNode(childNode);
                            // The next sibling is read before Remove, because a removed node no
                            // longer links to its siblings.
                            OptionsTreeNode tmp = (OptionsTreeNode)childNode.NextNode;
                            if (!checkPassed)
                            {
                                childNode.Remove();
                            }
                            childNode = tmp;
                        }
                    }
                }
                newTree.EndUpdate();

                return newTree;
            }
        }

        /// <summary>
        /// Do the check, whether to add a treenode or not.
        /// </summary>
        /// <param name="treeNode">The tree node to be checked.</param>
        private static bool CheckTreeNode(OptionsTreeNode treeNode)
        {
            bool addToTree = true;

            // With no main project open, only nodes whose MultiLanguageTypeString resolves to a
            // type marked UtahGlobalAttribute are shown. With a project open, every node passes.
            if (UtahApplication.MainProjectContext == null)
            {
                addToTree = false; // only UtahGlobal customizations must be shown

                // get the UtahGlobalAttribute
                object[] attributes = TypeResolver.Resolve(treeNode.MultiLanguageTypeString).GetCustomAttributes(false);
                if (attributes != null)
                {
                    for (int i = 0; i < attributes.Length; i++)
                    {
                        if (attributes[i] is UtahGlobalAttribute)
                        {
                            addToTree = true;
                            break;
                        }
                    }
                }
            }

            return addToTree;
        }
		
		/// <summary>
		/// If the form is not loaded or the tree yet created! It stores all the rootnodes.
		/// </summary>
		/// <param name="rootNodeName">Node name with default text e.g. MultiLanguage("@@GeneralTool")</param>
		public void AddRoot(MultiLanguageString rootNodeName, int position)
		{
			if (formAlreadyLoaded)
			{
				AddRootInternalUnwrapped(rootNodeName, position);
				return;
			}

			// cached feature starts here 
			if (cachedRoots != null && !cachedRoots.Contains(((MultiLanguageStringData)rootNodeName).ResourceID))
			{
				cachedRoots.Add(((MultiLanguageStringData)rootNodeName).ResourceID, new object[] {rootNodeName, position});
			}
		}
		
		/// <summary>
		/// Add all root nodes!
		/// </summary>
		private void AddThisSessionCachedRoots()
		{
			if(cachedRoots != null)
			{
				IDictionaryEnumerator Hasher = cachedRoots.GetEnumerator();
				while(Hasher.MoveNext())
				{
					object[] oRootParameters = (object[]) Hasher.Value;
					if(oRootParameters != null)
					{
						AddRootInternal(oRootParameters);
					}
				}
				
				// The cache is emptied once its roots are in the tree. A later XmlWriteLayout then
				// writes only what the tree holds.
				cachedRoots.Clear();
			}
		}
	 
		/// <summary>
		/// Called from AddThisSessionCachedRoots.
		/// </summary>
		/// <param name="parameters">nessecary parameters to fill in tree.</param>
		private void AddRootInternal(object[] parameters)
		{
			// Expects exactly { MultiLanguageString, position } as built by AddRoot. A failure is
			// logged and only that root is skipped.
			if (managersTree != null && parameters != null && parameters.Length == 2)
			{
				try
				{
					MultiLanguageString rootNodeName = parameters[0] as MultiLanguageString;
					int position = Convert.ToInt32(parameters[1]);

					AddRootInternalUnwrapped(rootNodeName, position);
				}
				catch (Exception ex)
				{
					ErrorService.AddMessageToLogFile(this, ex);
				}
			}
		}
		
		/// <summary>
		/// Add real treenodes now!!
		/// </summary>
		/// <param name="mls">node name</param>
		/// <param name="position">position</param>
		private void AddRootInternalUnwrapped(MultiLanguageString mls, int position)
		{
			if(mls != null)
			{
				// create new root				
				managersTree.AddRoot(mls, position);
			}
		}

		#region IOptionsManager Members
		/// <summary>
		/// If the ToolsOptions-Form is not loaded or the tree yet created.
		/// Cache the child snap ins!
		/// </summary>
		/// <param name="parentNodeNameString">Name of the parent node as multi language string.</param>
		/// <param name="controlType">Control type.</param>
		/// <param name="snapInType">Binding type.</param>
		/// <param name="childNodeName">Child node name.</param>
		/// <param name="position">Position.</param>
        public void AddChild(string parentNodeNameString, Type controlType, Type snapInType, MultiLanguageString childNodeName, int position)
		{
			if (formAlreadyLoaded)
			{
                AddChildInternal(parentNodeNameString, controlType, snapInType, childNodeName, position);
			}
			// caching feature starts here
			else if (cachedChildren != null && !cachedChildren.ContainsKey(((MultiLanguageStringData)childNodeName).ResourceID))
			{
                cachedChildren.Add(((MultiLanguageStringData)childNodeName).ResourceID, new object[] {parentNodeNameString, controlType, snapInType, childNodeName, position});
			}

            // The snap-in type is registered on both paths, even when the entry is only cached or
            // is rejected later for a null argument.
            TypeResolver.RegisterType(snapInType);
		}
		#endregion
		/// <summary>
		/// Wrapper caller for AddChildInternal, populated through add child before
		/// the child could get resolved, because of missing snapin file or missing dll.
		/// </summary>
		/// <param name="parentNodeNameString"></param>
		/// <param name="controlType"></param>
		/// <param name="snapInType"></param>
		/// <param name="childNodeName"></param>
		/// <param name="position"></param>
		private void AddChildInternal(string parentNodeNameString, Type controlType, Type snapInType, MultiLanguageString childNodeName, int position)
		{
			// Any null or empty argument drops the child silently. Whether the parent exists is
			// decided by OptionsTree.AddChild.
			if (managersTree != null			&& 
				parentNodeNameString != null	&& !parentNodeNameString.Equals(string.Empty)	&& 
				controlType != null				&&
				snapInType != null				&& 
				childNodeName != null)
			{
				managersTree.AddChild(parentNodeNameString, childNodeName, 
					controlType, snapInType, position);
			}
		}

		private void AddThisSessionCachedChildren()
		{
			if(cachedChildren != null)
			{
				IDictionaryEnumerator Hasher = cachedChildren.GetEnumerator();
				while(Hasher.MoveNext())
				{
					object[] oChildParameters = (object[]) Hasher.Value;
					if(oChildParameters != null)
					{
						// wrapper for creating
						AddChildInternalWrapped(oChildParameters);
					}
				}
				
				cachedChildren.Clear();
			}
		}
		
		/// <summary>
		/// We've collected the child nodes system wide till now...
		/// Now its time to restore these session cached nodes.
		/// </summary>
		/// <param name="parameters"></param>
		private void AddChildInternalWrapped(object[] parameters)
		{
			// Expects the five-slot array built in AddChild: parent, control type, snap-in type,
			// name, position.
			if (parameters.Length == 5)
			{
				string parentNodeNameString = parameters[0] as string;
				Type controlType = parameters[1] as Type;
				Type snapInType = parameters[2] as Type;
				MultiLanguageString childNodeName = parameters[3] as MultiLanguageString;
				int position = Convert.ToInt32(parameters[4]);

                AddChildInternal(parentNodeNameString, controlType, snapInType, childNodeName, position);
			}
		}

		#region Restore this session cached
	    /// <summary>
		/// Restore root and child options from this session.
		/// </summary>
		private void RestoreThisSessionCached()
		{
			// Runs once per instance. The caches are cleared afterwards, and later additions go
			// directly to the tree because formAlreadyLoaded is set.
			if(!thisSessionCachedRestored)
			{
				AddThisSessionCachedRoots();
				AddThisSessionCachedChildren();
				thisSessionCachedRestored = true;
			}
		}
		#endregion

		#region Write in cache
		#region Write Session
	    /// <summary>
		/// Write the current session as xml in a string and save it in the customization.
		/// </summary>
		private void XmlWriteLayout()
		{
			string xmlResultString = string.Empty;
			
			StringBuilder sb = new StringBuilder();
			StringWriter strw = new StringWriter(sb);

			tw = new XmlTextWriter(strw);
			tw.Formatting = Formatting.Indented;
			tw.WriteStartDocument();
			
			tw.WriteStartElement("ToolsOptions");
			try
			{
				// If the dialog never opened, managersTree is null. The stored layout is then
				// merged with this session's caches, so entries stored earlier are not lost.
				if(managersTree != null)
				{
					SaveTree(managersTree.Nodes);
				}
				else
				{
					SaveTree();
				}
			}
			catch(Exception ex)
			{
				ErrorService.AddMessageToLogFile(this, ex);
			}
			finally
			{
				// This runs even after a logged failure, so the root element is closed and the
				// partial layout is still saved.
				tw.WriteEndElement();

				tw.Close();
			}

			xmlResultString = sb.ToString();
			SaveStringInCustomization(xmlResultString);
		}

		private void SaveTree(TreeNodeCollection nodes)
		{
			if(nodes != null)
			{
				// Children are written nested inside their parent's element and depth-first, so a
				// parent always comes before its children in document order.
				foreach(OptionsTreeNode node in nodes)
				{
					if(node != null)
					{
						tw.WriteStartElement(optionsNodeTagString);
						tw.WriteAttributeString("ID", node.Text);

						WriteNode(node);

						if(node.Nodes != null)
						{
							SaveTree(node.Nodes);
						}
						tw.WriteEndElement();
					}
				}
			}
			else
			{
				SaveTree();
			}
		}

		private void SaveTree()
		{
			XmlNodeList optionsNodeList = null;
			string cachedStr = GetStringFromCustomization();
			XmlDataSupplier xds = new XmlDataSupplier();

			if (cachedStr != null && cachedStr != string.Empty)
			{
				optionsNodeList = ((IXmlDataSupplier)xds).GetNodesWithTagNameFromString(cachedStr, optionsNodeTagString);
			}

			if (optionsNodeList != null && optionsNodeList.Count > 0)
			{
				// Entries already stored take priority. Matching IDs are removed from the caches
				// before the leftovers are written, so no ID is written twice.
				MergeSessionAndCached(optionsNodeList, xds);
			}
			else
			{
				SaveSession();
			}

			xds = null;
		}

		private void MergeSessionAndCached(XmlNodeList optionsNodeList, XmlDataSupplier xmlSupplier)
		{
			foreach (XmlNode optionsNode in optionsNodeList)
			{
				// Entries without a MultiLanguageIDString are dropped from the merged output.
				string multiLanguageString = xmlSupplier.ExtractInnerTexFromNode(optionsNode, "MultiLanguageIDString");

				if (multiLanguageString != null && !multiLanguageString.Equals(string.Empty))
				{
					if (cachedRoots != null && cachedRoots.ContainsKey(multiLanguageString))
					{
						cachedRoots.Remove(multiLanguageString);
					}

					if (cachedChildren != null && cachedChildren.ContainsKey(multiLanguageString))
					{
						cachedChildren.Remove(multiLanguageString);
					}

					WriteSessionEntry(optionsNode);
				}
			}

			SaveSession();
		}

		private void SaveSession()
		{
			if(cachedRoots != null)
			{
				IDictionaryEnumerator Hasher = cachedRoots.GetEnumerator();
				while(Hasher.MoveNext())
				{
					object[] oRootValues = (object[]) Hasher.Value;
					// No null check here, unlike the child loop. A null value throws inside
					// UnWrapSessionRootEntry and is swallowed there.
					UnWrapSessionRootEntry(oRootValues);
				}
			}

			if(cachedChildren != null)
			{
				IDictionaryEnumerator Hasher = cachedChildren.GetEnumerator();
				while(Hasher.MoveNext())
				{
					object[] oChildValues = (object[]) Hasher.Value;
					if(oChildValues != null)
					{
						UnWrapSessionEntry(oChildValues);
					}
				}
			}
		}

		private void UnWrapSessionEntry(object[] parameters)
		{
			if (parameters.Length == 5)
			{
				string parentNodeNameString = parameters[0] as string;
				Type controlType = parameters[1] as Type;
				Type snapInType = parameters[2] as Type;
				MultiLanguageString childNodeName = parameters[3] as MultiLanguageString;
				int position = Convert.ToInt32(parameters[4]);
				WriteSessionEntry(parentNodeNameString, controlType, snapInType, childNodeName, position);
			}
		}

		private void UnWrapSessionRootEntry(object[] parameters)
		{
			try
			{
				MultiLanguageString rootNodeName = parameters[0] as MultiLanguageString;
				int position = Convert.ToInt32(parameters[1]);

				WriteSessionEntry(rootNodeName, position);
			}
			catch (Exception)
			{
			}
		}
		
		private void WriteSessionEntry(
			string parentNodeNameString, 
			Type controlType, 
			Type snapInType, 
			MultiLanguageString childNodeName, 
			int position)
		{
			if (
				parentNodeNameString != null	&& !parentNodeNameString.Equals(string.Empty)	
				&& controlType != null			&&
				snapInType != null				
				&& childNodeName != null)
			{
				//write position to xml file!
				tw.WriteStartElement(optionsNodeTagString);
				// Text and ID hold the display text of the current language. MultiLanguageIDString
				// keeps the language-independent key used for matching.
				tw.WriteAttributeString("ID", childNodeName.ToString());
				tw.WriteElementString("Text", childNodeName.ToString());
				tw.WriteElementString("ControlTypeString", controlType.FullName);
				tw.WriteElementString("BindingTypeString", snapInType.FullName);
				tw.WriteElementString("MultiLanguageIDString", ((MultiLanguageStringData)childNodeName).ResourceID);
				tw.WriteElementString("MultiLanguageTypeString", ((MultiLanguageStringData)childNodeName).TypeFullName);
				tw.WriteElementString("ParentName", parentNodeNameString);
				tw.WriteElementString("Position", position.ToString());
				tw.WriteEndElement();
			}
		}
		
		private void WriteSessionEntry(MultiLanguageString mls, int position)
		{
			if (tw != null && mls != null)
			{
				//write position to xml file!
				tw.WriteStartElement(optionsNodeTagString);
				tw.WriteAttributeString("ID", mls.ToString());
				tw.WriteElementString("Text", mls.ToString());
				tw.WriteElementString("MultiLanguageIDString", ((MultiLanguageStringData)mls).ResourceID);
				tw.WriteElementString("MultiLanguageTypeString", ((MultiLanguageStringData)mls).TypeFullName);
				// Roots get this fixed parent name, which GetCollection maps back to the tree's
				// top level.
				tw.WriteElementString("ParentName", parentRootName);
				tw.WriteElementString("Position", position.ToString());
				tw.WriteEndElement();
			}
		}

		private void WriteSessionEntry(XmlNode node)
		{
			if (tw != null && node != null)
			{
				//write position to xml file!
				tw.WriteStartElement(optionsNodeTagString);

				if(node.Attributes != null && node.Attributes["ID"] != null)
				{
					tw.WriteAttributeString("ID", node.Attributes["ID"].Value);
				}

				foreach (XmlNode xn in node.ChildNodes)
				{
					// Nested option nodes are skipped, so the entry is written flat. Its children
					// are copied on their own, because the stored node list includes them
					// separately.
					if (!xn.Name.Equals(optionsNodeTagString))
					{
						tw.WriteElementString(xn.Name, xn.InnerText);
					}
				}
				tw.WriteEndElement();
			}
		}
		#endregion
		private void WriteNode(OptionsTreeNode treeNode)
		{
			//write position to xml file!
			tw.WriteElementString("Text", treeNode.Text);
			tw.WriteElementString("ControlTypeString", treeNode.ControlTypeString);
			tw.WriteElementString("BindingTypeString", treeNode.BindingTypeString);
			tw.WriteElementString("MultiLanguageIDString", treeNode.MultiLanguageIDString);
			tw.WriteElementString("MultiLanguageTypeString",  treeNode.MultiLanguageTypeString);
			tw.WriteElementString("ParentName", treeNode.ParentName);
			tw.WriteElementString("Position", treeNode.Position.ToString());
		}

		private void SaveStringInCustomization(string xmlResultString)
		{
			CachedSettingsHelper.SaveSetting(
				CustomizationTypes.Machine, 
				customizationSetName, 
				xmlResultString, 
				context);
		}

		private string GetStringFromCustomization()
		{
			return (string)CachedSettingsHelper.GetSetting(
				CustomizationTypes.Machine, 
				customizationSetName, 
				context,
				false); // no privilege check!!!
		}

	    private void SaveCachedLanguage()
		{
			CachedSettingsHelper.SaveSetting(CustomizationTypes.Machine, toolsOptionsCachedLanguage, Thread.CurrentThread.CurrentUICulture.Name, context);
		}

		private void RestoreCachedLanguage()
		{
			// The comparison ignores case. A missing setting also counts as different, so nodes
			// are flagged as having a changed culture.
			if(String.Compare(CachedSettingsHelper.GetSetting(
				CustomizationTypes.Machine, 
				toolsOptionsCachedLanguage, 
                context,
				false) as string, Thread.CurrentThread.CurrentUICulture.Name, true, System.Globalization.CultureInfo.InvariantCulture)!=0)
			{
				SetCachedLanguageFlag(true);
			}
		}
		
		private void SetCachedLanguageFlag(bool cultureChanged)
		{
			OptionsTreeNode.CultureChanged=cultureChanged;
		}
	    #endregion

		#region Restore from cache
		/// <summary>
	    /// Read the cached layout from the customization settings and use it for options dialog.
	    /// </summary>
	    private void RestoreCached()
	    {
			string xmlResultString = GetStringFromCustomization();

		    if (xmlResultString != null && xmlResultString != string.Empty)
		    {
				// restore the last language!
				RestoreCachedLanguage();

				XmlDataSupplier xmlSupplier = new XmlDataSupplier();
				XmlNodeList optionsNodeList = ((IXmlDataSupplier)xmlSupplier).GetNodesWithTagNameFromString(xmlResultString, optionsNodeTagString);

				if (optionsNodeList != null)
				{
					// Descriptors are fetched again on every restore; the field keeps the last
					// set.
					props = TypeDescriptor.GetProperties(typeof(OptionsTreeNode));
					
					// Parents must be placed before their children. This relies on the stored
					// document order, parent before child.
					foreach (XmlNode optionsNode in optionsNodeList)
					{
						OptionsTreeNode newOptionsNode = CreateOptionsNode(optionsNode);
						PlaceOptionsNode(newOptionsNode);
					}
				}
		    }
		}

		private OptionsTreeNode CreateOptionsNode(XmlNode node)
		{
			OptionsTreeNode newNode = null;
			if (node != null && props != null)
			{
				try
				{
					 newNode = new OptionsTreeNode();

					foreach (XmlNode xmlPropertyNode in node.ChildNodes)
					{
						// Nested option elements are skipped; each is handled as its own entry in
						// the node list.
						if (xmlPropertyNode.Name != optionsNodeTagString)
						{
							PropertyDescriptor pd = props.Find(xmlPropertyNode.Name, true);
							if (pd != null)
							{
								TypeConverter tc = pd.Converter;
								// A property whose converter cannot read a string is set to null,
								// not left at its default.
								bool applicable = tc.CanConvertFrom(typeof(string));

								object value = null;
								if (applicable == true)
								{
									value = tc.ConvertFromString(xmlPropertyNode.InnerText);
								}

								pd.SetValue(newNode, value);
							}
						}
					}
				}
				catch (Exception ex)
				{
					// After a failure the node is still returned with the properties set so far,
					// and it is placed with them.
					ErrorService.AddMessageToLogFile(this, ex);
				}
			}

			return newNode;
		}
		
		private void PlaceOptionsNode(OptionsTreeNode newNode)
		{
			if (newNode != null)
			{
				TreeNodeCollection collection = GetCollection(newNode.ParentName);

				// A node whose parent is not in the tree yet gets a null collection and is
				// dropped. A node whose MultiLanguageIDString is already in the target collection
				// is not added again.
				if (collection != null && !NodeAlreadyPlaced(newNode, collection))
				{
					// OptionsTree decides the index from the node's Position relative to its
					// siblings.
					int position = OptionsTree.GetRightPosition(collection, newNode);
					collection.Insert(position, newNode);
				}
			}
		}

		private TreeNodeCollection GetCollection(string parentName)
		{
			if (parentName != null && !parentName.Equals(string.Empty))
			{
				// The fixed root name selects the top level of the tree; any other name is
				// searched by ID.
				if (parentName.Equals(parentRootName))
				{
					return managersTree.Nodes;
				}
				else
				{
					//search tree for node
					if (managersTree != null)
					{
						if(managersTree.Nodes != null)
						{
							foreach(OptionsTreeNode node in managersTree.Nodes)
							{
								OptionsTreeNode searchNode = SearchNode(node, parentName);
								if(searchNode != null)
								{
									return searchNode.Nodes;
								}
							}
						}
					}
				}
			}
			return null;
		}

		private OptionsTreeNode SearchNode(OptionsTreeNode treeNode, string parentName)
		{
			string compare = treeNode.MultiLanguageIDString;
			// An empty ID falls back to the display text. A MultiLanguageString tag overrides both
			// with its ResourceID.
			if (compare == null || compare == string.Empty)
			{
				compare = treeNode.Text;
			}

			if (treeNode.Tag != null && treeNode.Tag is MultiLanguageString)
			{
				compare = ((MultiLanguageStringData)(MultiLanguageString)treeNode.Tag).ResourceID;
			}

			if (compare == parentName)
			{
				return treeNode;
			}
			else
			{
				foreach (OptionsTreeNode tn in treeNode.Nodes)
				{
					OptionsTreeNode found = SearchNode(tn, parentName);
					if (found != null)
					{
						return found;
					}
				}
			}
			return null;
		}
		
		private bool NodeAlreadyPlaced(OptionsTreeNode newNode, TreeNodeCollection collection)
		{
			bool retVal = false;
			foreach (object node in collection)
			{
				// Only siblings in the same collection are compared, so the same ID under
				// different parents counts as not placed.
				if (((OptionsTreeNode)node).MultiLanguageIDString == newNode.MultiLanguageIDString)
				{
					retVal = true;
					break;
				}
			}
			return retVal;
		}
		#endregion
		
		#region IService Members
		/// <summary>
		/// Gets the <see cref="Siemens.Welrator.Hmi.Utah.Common.Base.IContext"/> context.
		/// </summary>
		public IContext Context
		{
			get { return context; }
		}

		/// <summary>
		/// Connects a services instance to the common context.
		/// </summary>
		/// <param name="context">The common context to connect to.</param>
		/// <returns><b>true</b> attaching the service was successfull
		/// <b>false</b> otherwise</returns>
		public bool Attach(IContext context)
		{
			this.context = context;
			// Registers this instance as the IOptionsManager, so AddRoot and AddChild calls reach
			// it only after Attach.
			this.context.AddService(typeof(IOptionsManager), this); 
			return true;
		}		
		
		/// <summary>
		/// Notifies a service that Attach procedure has been finished.
		/// </summary>
		public void PostAttach()
		{
		}

		/// <summary>
		/// Notifies a service that it should cancel the Detach procedure.
		/// </summary>
		/// <param name="canCloseQuery">defines whether the from should ask the user,
		/// if it is ok to close.</param>
		/// <returns>
		/// <b>PreDetachResult.CancelDetach</b>, if detach should be canceled
		/// <b>PreDetachResult.OkToClose</b>, if the snap-in can be closed without breaking the application logic
		/// <b>PreDetachResult.SnapInBusy</b>, if the snap-in cannot close now.
		/// <b>PreDetachResult.SnapInPreventsClosing</b>, if the snap-in prevents shutting down
		/// </returns>
		public PreDetachResult PreDetach(bool canCloseQuery)
		{
			//ECR 161408 Germany, Jun 03
			//better in this place, because there is a chance that the framework is bypassed at
			//normal program client shut down 
			if(!done)
			{
				// The layout is written once per instance, even if PreDetach is called again after
				// a cancelled shutdown.
				XmlWriteLayout();
				done = true;
			}
			return PreDetachResult.OkToClose;
		}

		/// <summary>
		/// Disconnects this service from common context and other objects.
		/// </summary>
		public void Detach()
		{
		}
		#endregion
	}
}
