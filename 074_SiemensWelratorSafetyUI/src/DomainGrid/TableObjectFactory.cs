/*
 * Base factory for block table grids: derived factories supply the root items by overriding
 * GetRootItems, while this class handles lookup by object id, text search over blocks,
 * double-click editing and a few column helpers. Search state is a per-controller record of the
 * block the next search starts after. That record exists only between OnPostAttach and OnDetach.
 * OnLookup finds the start, FindBlock scans forward or backward with wrap-around using IsMatch,
 * and a hit updates the record. UpdateCurrentCell moves the start when the user selects another
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.CommonServices.CommandProcessor;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Common.FailsafeBlockTable;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FBL;
using Siemens.Welrator.Safety.Interface.FIL;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.UI.Clipboard;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.WebUsers;

namespace Siemens.Welrator.Safety.UI.DomainGrid
{
	/// <summary>
	/// Creates <see cref="BlockTableObject"/>s for the DisplayView.
	/// </summary>
	internal abstract class TableObjectFactory : DomainGridObjectFactoryBase
	{
		/// <summary>
		/// Maps a controller id to the id of the last found or selected block of that controller.
		/// It is null outside the attached phase, so lookup by search token and UpdateCurrentCell
		/// need the factory attached.
		/// </summary>
		private Dictionary<ObjectId, ObjectId> m_FoundObjectDictionary;

		private ICommandProcessor m_CommandProcessor;

		private ICommandProcessor CommandProcessor
		{
			get
			{
				// Loaded on first access and cached; if the load yields no ICommandProcessor the
				// field stays null and the next access tries again.
				return m_CommandProcessor ?? (m_CommandProcessor = WorkingContext.DlcManager.Load(Dlcs.CommandProcessor, true) as ICommandProcessor);
			}
		}

		#region implements DomainGridObjectFactoryBase

		#region template-method calls

		/// <summary>See <see cref="DomainGridObjectFactoryBase.OnPostAttach"/></summary>
		protected override void OnPostAttach()
		{
			m_FoundObjectDictionary = new Dictionary<ObjectId, ObjectId>();
		}

		/// <summary>See <see cref="DomainGridObjectFactoryBase.OnDetach"/></summary>
		protected override void OnDetach()
		{
			// Search state is dropped before PreDetach lets derived factories release their own
			// resources.
			m_FoundObjectDictionary.Clear();
			m_FoundObjectDictionary = null;
			PreDetach();
		}

		/// <summary>
		/// Performs some specific pre detach actions 
		/// e.g. dispose the udt tables or others
		/// </summary>
		protected virtual void PreDetach()
		{
		}

		/// <summary>See <see cref="DomainGridObjectFactoryBase.OnGetRootItems"/></summary>
		protected override IDomainGridObjectCollection OnGetRootItems(object context)
		{
			return GetRootItems(context);
		}

		/// <summary>
		/// Should get the root items for the table view.
		/// So should return a <see cref="IDomainGridObjectCollection"/> containing <see cref="BlocksOnLinkHeaderWrapper"/> 
		/// and the <see cref="BlockTableObjectCollection"/> as children
		/// </summary>
		protected virtual IDomainGridObjectCollection GetRootItems(object context)
		{
			// The base supplies no root items; derived factories override this.
			return null;
		}

		protected override IDomainGridObject OnLookup(object context, object id)
		{
			// There are two lookup modes: a grid collection with an ObjectId finds the row of that
			// object, and any other context must be search options with a string token.
			var coll = context as IDomainGridObjectCollection;
			if ((coll != null) && id is ObjectId)
			{
				var objectId = (ObjectId)id;
				foreach (var domainGridObject in GetAllElements(coll, true))
				{
					// Only BlockTableObject rows are compared; the first whose core object id
					// equals the given id is returned.
					var dgo = domainGridObject as BlockTableObject;
					if (dgo != null)
					{
						if (dgo.WrappedNode.CoreObject.Id == objectId)
						{
							return dgo;
						}
					}
				}

				// A miss in id mode returns null and leaves the search state untouched.
				return null;
			}

			var searchOptions = context as SafetyViewSearchOptions;
			if (searchOptions == null)
			{
				throw new InvalidOperationException("The context object must be of type SafetyViewSearchOptions!");
			}

			if (!(id is string))
			{
				throw new InvalidOperationException("The object id must be of type string (search token)!");
			}

			var controller = searchOptions.BlockTableContext.ControllerTarget;
			// Without a remembered block, ObjectId.Null normally matches no row, so FindBlock sees
			// start index -1 and scans the whole list.
			var lastFoundBlock = ObjectId.Null;
			if (m_FoundObjectDictionary.ContainsKey(controller.Id))
			{
				lastFoundBlock = m_FoundObjectDictionary[controller.Id];
			}

			var result = FindBlock(
				GetAllElements(searchOptions.BlockTableContext.RootNodes, false),
				searchOptions,
				lastFoundBlock);

			// Only a hit moves the remembered block; after a miss, repeating the search scans the
			// same range again.
			if (result != null)
			{
				if (m_FoundObjectDictionary.ContainsKey(controller.Id))
				{
					m_FoundObjectDictionary.Remove(controller.Id);
				}

				// The result comes from FindBlock, which only returns BlockTableObject rows, so
				// this cast holds.
				m_FoundObjectDictionary.Add(controller.Id, ((BlockTableObject)result).WrappedNode.CoreObject.Id);
			}

			return result;
		}

		protected Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.ConnectionState EditorState2ConnectionState(EditorState editorState)
		{
			// The not-connected default also covers any editor state not listed; only
			// RunningOnTarget and RunningNormally map to connected.
			var state = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.ConnectionState.DEBUG_NOT_CONNECTED;
			switch (editorState)
			{
				case EditorState.Offline:
					state = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.ConnectionState.DEBUG_NOT_CONNECTED;
					break;
				case EditorState.RunningOnTarget:
				case EditorState.RunningNormally:
					state = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.ConnectionState.DEBUG_CONNECTED;
					break;
			}

			return state;
		}

		#endregion  template-method calls

		/// <summary>
		/// Every element is cast to BlockTableObject, so the list must contain only such rows or an
		/// InvalidCastException is thrown.
		/// </summary>
		private IDomainGridObject FindBlock(List<IDomainGridObject> elements, SafetyViewSearchOptions searchOptions, ObjectId lastFoundBlock)
		{
			// Stays -1 when the last found block is not in the list.
			var lastFoundIndex = -1;
			for (var i = 0; i < elements.Count; i++)
			{
				if (((BlockTableObject)elements[i]).WrappedNode.CoreObject.Id == lastFoundBlock)
				{
					lastFoundIndex = i;
					break;
				}
			}

			// search down
			if (searchOptions.SearchDown)
			{
				// Trace with 5 elements and the last hit at 2: a downward search checks 3 and 4,
				// then wraps to 0 and 1, and never rechecks 2 itself.
				for (var i = lastFoundIndex + 1; i < elements.Count; i++)
				{
					if (IsMatch((BlockTableObject)elements[i], searchOptions))
					{
						return elements[i];
					}
				}

				// don't start from beginning if no element lies before the start
				if (lastFoundIndex <= 0)
				{
					// Reached with -1, where the first loop already covered every element, or with
					// 0, where nothing lies before the start.
					return null;
				}

				for (var i = 0; i <= lastFoundIndex - 1; i++)
				{
					if (IsMatch((BlockTableObject)elements[i], searchOptions))
					{
						return elements[i];
					}
				}
			}
			// search up
			else
			{
				// Searching up scans the elements before the last hit, or all elements if there is
				// no last hit.
				for (var i = (lastFoundIndex < 0 ? elements.Count : lastFoundIndex) - 1; i >= 0; i--)
				{
					// Trace with 5 elements and the last hit at 2: an upward search checks 1 and
					// 0, then wraps to 4 and 3; with no last hit it checks 4 down to 0.
					if (IsMatch((BlockTableObject)elements[i], searchOptions))
					{
						return elements[i];
					}
				}

				if (lastFoundIndex < 0)
				{
					// Index 0 gives the wrap-around bounds below a valid start when there was no
					// last hit.
					lastFoundIndex = 0;
				}

				// don't start from end if no element lies after the start
				if (lastFoundIndex == elements.Count - 1)
				{
					// When the last hit is the final element, nothing lies after it to wrap to.
					return null;
				}

				for (var i = elements.Count - 1; i >= lastFoundIndex + 1; i--)
				{
					if (IsMatch((BlockTableObject)elements[i], searchOptions))
					{
						return elements[i];
					}
				}
			}

			return null;
		}

		private bool IsMatch(BlockTableObject domainGridObject, SafetyViewSearchOptions searchOptions)
		{
			// Folder rows never match, so a search only lands on blocks.
			if (domainGridObject.WrappedNode.IsFolder)
			{
				return false;
			}

			var identifier = domainGridObject.Name;

			// A new matcher is built for each element from the token; when MatchCase is off,
			// matching ignores case.
			var wildcard = new WildcardSearching(searchOptions.SearchToken, searchOptions.UseWildcards, searchOptions.MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
			return wildcard.IsMatch(identifier);
		}

		/// <summary>
		/// Helper method for updating the last search on the current cell change
		/// </summary>
		/// <param name="curGridRow"></param>
		[UsedImplicitly]
		public void UpdateCurrentCell(object curGridRow)
		{
			// String rows are ignored and leave the search state unchanged.
			if (curGridRow is string)
			{
				return;
			}

			var blockTableObject = curGridRow as BlockTableObject;
			if (blockTableObject == null)
			{
				// Any other row that is not a BlockTableObject, including null, throws.
				throw new InvalidOperationException("The current grid object is not of type BlockTableObject!");
			}

			// Replacing the entry makes the next search of this controller start after the newly
			// selected block.
			if (m_FoundObjectDictionary.ContainsKey(blockTableObject.DomainGridContext.ControllerTarget.Id))
			{
				m_FoundObjectDictionary.Remove(blockTableObject.DomainGridContext.ControllerTarget.Id);
			}

			m_FoundObjectDictionary.Add(
				blockTableObject.DomainGridContext.ControllerTarget.Id,
				blockTableObject.WrappedNode.CoreObject.Id);
		}

		/// <summary>
		/// Helper method for the joint signatures columns
		/// </summary>
		/// <param name="offlineSignatureColumnWidth"></param>
		/// <param name="onlineSigantureColumnWidth"></param>
		/// <returns></returns>
		[UsedImplicitly]
		public int CalculateSignatureColumnWidth(int offlineSignatureColumnWidth, int onlineSigantureColumnWidth)
		{
			// Integer division truncates, so widths 101 and 100 give 100.
			return (offlineSignatureColumnWidth + onlineSigantureColumnWidth) / 2;
		}

		/// <summary>
		/// Provide correct editorId - at the moment independent of cell
		/// </summary>
		/// <param name="segment"></param>
		/// <param name="colId"></param>
		/// <param name="rowId"></param>
		/// <returns></returns>
		[UsedImplicitly]
		public string GetEditorId(string segment, string colId, int rowId)
		{
			// The same editor id is returned for every segment, column and row.
			return "Siemens.Simatic.Safety.UI.SafetyView.FailsafeUdtsLeaf.Body";
		}

		/// <summary>
		/// Called if an item double clicked.
		/// </summary>
		[UsedImplicitly]
		public void OnMouseDoubleClick(IDomainGridObject gridObject)
		{
			var blockTableObject = gridObject as BlockTableObject;
			if (blockTableObject == null)
			{
				throw new InvalidOperationException("The current grid object is not of type BlockTableObject!");
			}

			// Folders, rows without a core object, or an unavailable command processor make the
			// double-click do nothing.
			if (blockTableObject.WrappedNode.IsFolder || blockTableObject.WrappedNode.CoreObject == null || CommandProcessor == null)
			{
				return;
			}

			var command = CommandProcessor.CreateCommand("Application.EditObject");
			// The edit command runs with IsTransactionBoundary set to false and the block's core
			// object as its only command object.
			command.Arguments = new NameObjectCollection { { "IsTransactionBoundary", false } };
			command.CommandObjects = new List<ICoreObject> { blockTableObject.WrappedNode.CoreObject };
			CommandProcessor.Execute(command);
		}

		#endregion implements DomainGridObjectFactoryBase
	}
}
