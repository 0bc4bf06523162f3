/*
 * Base class for grid object factories behind the cross-reference assignment control: it keeps the
 * working context handed to Attach, a FrameInformation giving access to the control, editor frame,
 * icons and the starting command, and a tag service loaded on first use. Tag property change
 * handlers work out the address area of a changed tag and ask the control to refresh only the
 * grids tied to that area. A double click runs the "CrossInfo.ShowCrossInfo" command on the view's
 * primary selection. Most interface members return fixed defaults, and derived factories override
 * the virtual ones. FrameInformation must be set before the tag service, the handlers or the
 * double click are used, since they dereference it unchecked.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using System.Collections;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
   internal abstract class FactoryBase : Siemens.Automation.Basics.IDlc , Siemens.Automation.DomainServices.IDomainGridObjectFactory
   {
      #region members

      //IDlc members
      private Siemens.Automation.DomainServices.ITagService     m_TagService;
      /// <summary>
      /// Filled only by Attach and exposed through WorkingContext.
      /// </summary>
      private Siemens.Automation.Basics.IWorkingContext         m_WorkingContext;
      private Siemens.Automation.DomainServices.IDomainGridObjectCollection   m_GridCollection;
      private Siemens.Automation.DomainServices.DomainGrid.IDomainGrid  m_DomainGrid;
      private FrameInformation                        m_FrameInformation;

      //Helper members
      internal System.Collections.Hashtable           m_ViewPolicyPair  = new Hashtable();
      internal System.Collections.Hashtable           m_CollectionPolicyPair  = new Hashtable();

      #endregion members

      /// <summary>
      /// Settable so a derived factory can swap the collection it serves.
      /// </summary>
      protected virtual Siemens.Automation.DomainServices.IDomainGridObjectCollection GridCollection
      {
         get {return m_GridCollection;}
         set {m_GridCollection = value; }
      }

      internal FrameInformation FrameInformation
      {
         get {return m_FrameInformation;}
         set {m_FrameInformation = value;}
      }

      protected virtual Siemens.Automation.DomainServices.DomainGrid.IDomainGrid DomainGrid
      {
         get {return m_DomainGrid;}
         set {m_DomainGrid = value;}
      }

      internal Siemens.Automation.DomainServices.ITagService TagService
      {
         // Loaded lazily through the frame's DLC manager. A failed load or a result that is not an
         // ITagService leaves the field null, so the next access tries again.
         get 
         {
            if (m_TagService == null)
            {
               m_TagService = FrameInformation.WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.TagService") as ITagService;
            }
            
            return m_TagService;
         }
      }

      protected FactoryBase() : base()
      {}

      private void On_TagRangeChanged(object sender, System.EventArgs e)
      {
         // Refreshes all four grid groups, but only while the control exists and its editor frame
         // is visible.
         UnRegisterForTagChanges(sender, true);

         XRefAssignmentControl crossReferenceControl = this.FrameInformation.Control as XRefAssignmentControl;
         if (crossReferenceControl != null && this.FrameInformation.EditorFrame != null && this.FrameInformation.EditorFrame.Visible)
         {
            crossReferenceControl.RefreshGrids(true, true, true, true);
         }
      }

      private void On_TagAddressChanged(object sender, System.EventArgs e)
      {
         // Only address and data type changes are handled; any other property name causes no
         // refresh.
         UnRegisterForTagChanges(sender, false);

         XRefAssignmentControl crossReferenceControl = this.FrameInformation.Control as XRefAssignmentControl;
         if (crossReferenceControl != null && this.FrameInformation.EditorFrame != null && this.FrameInformation.EditorFrame.Visible)
         {
            Siemens.Automation.Basics.DataBinding.IPropertyAdapter changedAdapter = sender as Siemens.Automation.Basics.DataBinding.IPropertyAdapter;
            if (changedAdapter != null)
            {
               if (changedAdapter.PropertyName == "Siemens.Automation.DomainServices.IBLTag.LogicalAddress"  || changedAdapter.PropertyName == "Siemens.Automation.DomainServices.IBLTag.DataType")
               {
                  string state;
                  string area;

                  // special treatment for parameter data types
                  if (changedAdapter.PropertyOwner != null && changedAdapter.PropertyName == "Siemens.Automation.DomainServices.IBLTag.DataType")
                  {
                     // A data type change carries no address, so the LogicalAddress adapter of the
                     // same owner is used instead. The direct cast throws if the owner is not an
                     // IServiceProvider.
                     IPropertyContainer iPropertyContainer = ((System.IServiceProvider)changedAdapter.PropertyOwner).GetService(typeof(IPropertyContainer)) as Siemens.Automation.Basics.DataBinding.IPropertyContainer;
                     if (iPropertyContainer != null)
                     {
                        changedAdapter = iPropertyContainer["Siemens.Automation.DomainServices.IBLTag.LogicalAddress"];
                     }
                  }

                  //the logical address is changed
                  state = changedAdapter.PropertyValue == null ? string.Empty : changedAdapter.PropertyValue.ToString();
                  // Math.Min keeps Substring from throwing on values shorter than two characters;
                  // a null value becomes empty, so the area is empty and nothing is refreshed.
                  state = state.Substring(0, Math.Min(2, state.Length));
                  // Example: "%MW10" gives "%M", then "M", which selects the second flag. A value
                  // without a leading percent sign, such as "MW10", keeps two letters ("MW") and
                  // matches no branch.
                  area = state.Replace("%", "");

                  // Each area letter sets exactly one of the four RefreshGrids flags: E, I, A, Q
                  // and P the first, M the second, T the third, C and Z the fourth.
                  if (area == "E" || area == "I" || 
                     area == "A" ||area == "Q"||
                     area == "P")
                  {
                     crossReferenceControl.RefreshGrids(true, false, false, false);
                  }                  
                  if (area == "M")
                  {
                     crossReferenceControl.RefreshGrids(false, true, false, false);
                  }
                  if (area == "T")
                  {
                     crossReferenceControl.RefreshGrids(false, false, true, false);
                  }
                  if (area == "C" || area == "Z")
                  {
                     crossReferenceControl.RefreshGrids(false, false, false, true);
                  }
               }
            }
         }
      }


      /// <summary>
      /// Only the selection of the control's view is used; the column, row and grid object
      /// arguments are ignored.
      /// </summary>
      public void OnMouseDoubleClick(string colId, string rowId, object curRowDomainGridObject)
      {
         XRefAssignmentControl control = this.FrameInformation.Control as XRefAssignmentControl;
         XRefAssignmentView view = null;
         if (control != null)
         {
            // Direct cast, so a view of another type throws instead of being skipped.
            view = (XRefAssignmentView)control.View;
         }

         // Nothing happens without a primary selection or when the command processor cannot be
         // loaded.
         if (view != null && view.LocalSelectionProvider.PrimarySelection != null)
         {
            NameObjectCollection arguments = new NameObjectCollection();
            ICommandProcessor commandProcessor = this.FrameInformation.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor", true) as ICommandProcessor;

            if (commandProcessor != null)
            {
               ICommand doubleClickCommand = commandProcessor.CreateCommand("CrossInfo.ShowCrossInfo");         

               doubleClickCommand.CommandObjects = new System.Collections.ArrayList();
               doubleClickCommand.CommandObjects.Add(view.LocalSelectionProvider.PrimarySelection);
               // The new command runs in the starting command's context and receives a copy of its
               // arguments. Keys that are not strings are added as null.
               doubleClickCommand.WorkingContext = this.FrameInformation.StartCommand.WorkingContext;
               for (int i=0 ; i<this.FrameInformation.StartCommand.Arguments.Count ; i++)
               {
                  DictionaryEntry dict = this.FrameInformation.StartCommand.Arguments[i];
                  arguments.Add(dict.Key as string, dict.Value);
               }
               doubleClickCommand.Arguments = arguments;
               commandProcessor.Execute(doubleClickCommand);
            }
         }
      }

      /// <summary>
      /// Empty hook for derived factories that track the current cell.
      /// </summary>
      public virtual void SetCurrentCell(string colId, object rowId, object curRowDomainGridObject)
      {
      }

      #region IDlc Member

      public Siemens.Automation.Basics.IDlc Clone(Siemens.Automation.Basics.IWorkingContext workingContext)
      {
         // Always returns null, so no copy of the factory is produced.
         return null;
      }

      public string ClassName
      {
         // GetType returns the runtime type, so a derived factory reports its own full name.
         get {return base.GetType().FullName;}
      }

      public Siemens.Automation.Basics.IWorkingContext WorkingContext
      {
         get {return m_WorkingContext;}
      }

      /// <summary>
      /// Keeps the working context the factory is attached to (its WorkingContext).
      /// </summary>
      public bool Attach(Siemens.Automation.Basics.IWorkingContext workingContext)
      {
         // Always succeeds; a second call replaces the stored context.
         m_WorkingContext = workingContext;
         return true;
      }

      public void Detach()
      {
      }

      public void PreDetach()
      {
      }

      public Siemens.Automation.Basics.PreDetachResults CanUnload
      {
         // Unloading is never blocked.
         get {return	Siemens.Automation.Basics.PreDetachResults.Ok; }
      }

      public void PostAttach()
      {
      }

      public void Initialize(string policy)
      {
      }

      #endregion

      #region IDomainGridFactory Member

      /// <summary>
      /// Base default of null; derived factories supply the real root items.
      /// </summary>
      public virtual Siemens.Automation.DomainServices.IDomainGridObjectCollection GetRootItems(object context, string policy, Siemens.Automation.DomainServices.IDomainGridObjectCollectionContext collContext)
      {
         return null;
      }

      public virtual Siemens.Automation.DomainServices.IDomainGridObject Lookup(object context, object id)
      {
         return null;
      }

      public bool IsResponsibleForItem(Siemens.Automation.DomainServices.IDomainGridObject item)
      {
         // Claims every grid object, whatever its type.
         return true;
      }

      public object CreateSortCondition(Siemens.Automation.Basics.Browsing.SortOrder[] sortOrders, object context, string policy)
      {
         return null;
      }

      #endregion

      // Get the icon from the FrameInformation
      internal Siemens.Automation.Basics.ImageResource GetIcon(string attributeId)
      {
         // Yields null when no frame information or no icon manager is set.
         if (this.FrameInformation != null && this.FrameInformation.IconManager != null)
         {
            return this.FrameInformation.IconManager.GetIcon(attributeId, null);
         }
         return null;
      }

      internal void RegisterForTagChanges(Siemens.Automation.ObjectFrame.ICoreObject tag)
      { 
      }

      private void UnRegisterForTagChanges(object tag, bool rangeEvent)
      {
      }

      private void ConnectToData(Siemens.Automation.Basics.DataBinding.IPropertyAdapter adapter)
      {
         string name = adapter.PropertyName;
         // Range changes go to the range handler; data type and logical address changes share the
         // address handler, so one adapter may subscribe to at most one of them.
         if (name == "Siemens.Automation.DomainServices.IBLTag.AddressRange")
         {
            adapter.PropertyChanged += new System.EventHandler<Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs>(On_TagRangeChanged);
         }         
         if (name == "Siemens.Automation.DomainServices.IBLTag.DataType")
         {
            adapter.PropertyChanged += new System.EventHandler<Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs>(On_TagAddressChanged);
         }
         if (name == "Siemens.Automation.DomainServices.IBLTag.LogicalAddress")
         {
            adapter.PropertyChanged += new System.EventHandler<Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs>(On_TagAddressChanged);
         }
      }
   }
}
