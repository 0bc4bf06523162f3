using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System;
using System.Resources;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
	/// <summary>
	/// Summary description for InstructionElement.
	/// </summary>
	public class InstructionElement: IInstructionElement, INotifyPropertyChanged, ICloneable
	{
		#region Member

		private string m_Name;
		private string m_InternalName;

		private string[] m_ProgramLanguage;

		private IList<string> m_PlcFamilies = new List<string>();

		private InstructionElementTypes m_ElementType;

		private string m_VersionGuid;

		private IInstructionElement m_Parent;

		private IList<IInstructionElement> m_Children = new List<IInstructionElement>();

		private IList<IInstructionElement> m_DependentInstructions = new List<IInstructionElement>();

		private IList<IInstructionElement> m_RequiredInstructions = new List<IInstructionElement>();

		private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass m_BlockType;

		private int m_BlockNumber;

		private int m_DefaultBlockNumber;

		private IGuiNode m_ReferenceGuiNode;

		private string m_Version;

		private CheckState m_IsChecked;

		private Image m_Icon;

		private ImageResource m_IconResource;

		#endregion
		#region	Property
		/// <summary>
		/// InstructionElement's property - Name
		/// </summary>
		public string Name
		{
			get
			{
                // If the localized name is not cached, query it now.
                if (m_Name == null)
                    m_Name = (ReferenceGuiNode != null) ?
                        ReferenceGuiNode.GetDisplayName().ToString(System.Globalization.CultureInfo.CurrentUICulture) : null;
                return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}
		/// <summary>
		/// InstructionElement's property - internalName
		/// </summary>
		public string InternalName
		{
			get
			{
				return m_InternalName;
			}
			set
			{
				m_InternalName = value;
			}
		}
		/// <summary>
		/// InstructionElement's property - programLanguage
		/// </summary>
		public string[] ProgramLanguages
		{
			get
			{
				return m_ProgramLanguage;
			}
			set
			{
				m_ProgramLanguage = value;
			}
		}
		/// <summary>
		/// InstructionElement's property - PlcFamilies
		/// </summary>
		public IList<string> PlcFamilies
		{
			get
			{
				return m_PlcFamilies;
			}
			set
			{
				m_PlcFamilies = value;
			}
		}
		/// <summary>
		/// InstructionElement's property - ElementType
		/// </summary>
		public InstructionElementTypes ElementType
		{
			get
			{
				return m_ElementType;
			}
			set
			{
				m_ElementType = value;
			}
		}

		/// <summary>
		/// For identification of UmacBuilds, project libraries and their blocks
		/// </summary>
		public string VersionGuid
		{
			get
			{
				return m_VersionGuid;
			}
			set
			{
				m_VersionGuid = value;
			}
		}

		/// <summary>
		/// InstructionElement's property - Parent
		/// </summary>
		public IInstructionElement Parent
		{
			get
			{
				return m_Parent;
			}
			set
			{
				m_Parent = value;
			}
		}
		/// <summary>
		/// InstructionElement's property - Children
		/// </summary>
		public IList<IInstructionElement> Children
		{
			get
			{
				return m_Children;
			}
			set
			{
				m_Children = value;
			}
		}
        /// <summary>
        /// InstructionElement's property - DependentInstructions
        /// </summary>
        public IList<IInstructionElement> DependentInstructions
		{
			get
			{
				return m_DependentInstructions;
			}
			set
			{
				m_DependentInstructions = value;
			}
		}
		/// <summary>
		/// InstructionElement's property - RequiredInstructions
		/// </summary>
		public IList<IInstructionElement> RequiredInstructions
		{
			get
			{
				return m_RequiredInstructions;
			}
			set
			{
				m_RequiredInstructions = value;
			}
		}

		/// <summary>
		/// InstructionElement's property - blockClass
		/// </summary>
		public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass BlockType
		{
			get
			{
				return m_BlockType;
			}
			set
			{
				m_BlockType = value;
			}
		}

		/// <summary>
		/// InstructionElement's property - blockNumber
		/// </summary>
		public int BlockNumber
		{
			get
			{
				return m_BlockNumber;
			}
			set
			{
				// Raises PropertyChanged only when the number actually changes.
				if (value != BlockNumber)
				{
					m_BlockNumber = value;
					NotifyPropertyChanged("BlockNumber");
				}
			}
		}
		/// <summary>
		/// InstructionElement's property - DefaultBlockNumber
		/// </summary>
		public int DefaultBlockNumber
		{
			get
			{
				return m_DefaultBlockNumber;
			}
			set
			{
				m_DefaultBlockNumber = value;
			}
		}

		public IGuiNode ReferenceGuiNode
		{
			get
			{
				return m_ReferenceGuiNode;
			}
			set
			{
				m_ReferenceGuiNode = value;
			}
		}

		/// <summary>
		/// InstructionElement's property - version
		/// </summary>
		public string Version
		{
			get
			{
				return m_Version;
			}
			set
			{
				m_Version = value;
			}
		}

		#endregion
		#region IInstructionElement 成员

		/// <summary>
		/// Defines one event for child properties have been changed.
		/// </summary>
		public event EventHandler ChildCheckStateChanged;

		/// <summary>
		/// Defines one event for parent properties have been changed.
		/// </summary>
		public event EventHandler ParentCheckStateChanged;

		/// <summary>
		/// Invoked before IsChecked has been changed
		/// </summary>
		public event EventHandler BeforeIsCheckedPropertyChanged;

		/// <summary>
		/// Invoked after IsChecked has been changed
		/// </summary>
		public event EventHandler AfterIsCheckedPropertyChanged;

		/// <summary>
		/// InstructionElement's property - IsChecked
		/// </summary>
		public CheckState IsChecked 
		{
			get
			{
				return m_IsChecked;
			}
			set
			{
				// Setting the current value does nothing and raises no events.
				if (value != IsChecked)
				{
					// Directories never raise the Before/After events.
					if (BeforeIsCheckedPropertyChanged != null && this.ElementType != InstructionElementTypes.Directory)
						BeforeIsCheckedPropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));

					// The field must change before the events, because handlers read it back.
					// Children copy it through ParentCheckStateChanged, and the parent recomputes
					// from it.
					m_IsChecked = value;

					if (ParentCheckStateChanged != null)
						ParentCheckStateChanged(this, EventArgs.Empty);

					if (this.Parent != null)
					{
						if (ChildCheckStateChanged != null)
							ChildCheckStateChanged(this, EventArgs.Empty);
					}
					NotifyPropertyChanged("IsChecked");
					// Runs after the tree has updated, so dependents and required instructions
					// follow the new state.
					HandleDependentInstructions(this, value);

					if (AfterIsCheckedPropertyChanged != null && this.ElementType != InstructionElementTypes.Directory)
						AfterIsCheckedPropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
				}
			}
		}

		/// <summary>
		/// InstructionElement's property - Icon
		/// </summary>
		public Image Icon 
		{
			get
			{
				if (m_Icon == null)
				{
                    m_IconResource = (ReferenceGuiNode != null) ?
                        ReferenceGuiNode.GetSmallImage() : null;
                    // If the resource is missing or invalid, m_Icon stays null and the lookup runs
                    // again on the next read.
                    if (m_IconResource != null && m_IconResource.IsValid)
                    {
                        // The logical 16x16 size is scaled to the device DPI.
                        m_Icon = m_IconResource.Bitmap(
                            Siemens.Automation.UI.Dpi.DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
                    }
				}
				return m_Icon;
			}
			set
			{
				// The cached resource is dropped so that it no longer pairs with an image set from
				// outside.
				m_IconResource = null;
				m_Icon = value;
			}
		}

		#endregion

		#region INotifyPropertyChanged 成员
		/// <summary>
		/// Inotificationchangedto onedelegatetype
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region ICloneable 成员
		/// <summary>
		/// Instructionelement'sClone method
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			return new InstructionElement();
		}
		#endregion

		#region  Method
		/// <summary>
		/// InstructionElement'sConstructornull
		/// </summary>
		public InstructionElement()
            : this(InstructionElementTypes.Operation)
		{

		}

		/// <summary>
		/// InstructionElement'sConstructornull
		/// </summary>
		public InstructionElement(InstructionElementTypes type)
			:this(type, null, null, null, null)
		{
			
		}

		/// <summary>
		/// InstructionElement'sConstructornull
		/// </summary>
		public InstructionElement(
			InstructionElementTypes type,
			string version,
			IInstructionElement parent,
			string versionGuid,
			IGuiNode referenceNode)
		{
            m_ElementType = type;
			m_Version = version;
            m_Parent = parent;
			m_VersionGuid = versionGuid;
			m_ReferenceGuiNode = referenceNode;
            // New elements start Checked.
            m_IsChecked = CheckState.Checked;
		}

        /// <summary>
        /// Sets event sign-up for children element by Handler(EventsForParentsHandler) which invoked by event(ChildCheckStateChanged)
        /// </summary>
        public void SetEventSignUpsForElement()
        {
            if (Parent != null)
            {
                // Links both directions. This element follows the parent's state, and the parent
                // recomputes when this element changes. Calling this twice subscribes twice, so
                // the handlers then run twice.
                Parent.ParentCheckStateChanged += new EventHandler(InstructionElement_ParentCheckStateChanged);
                Parent.SetEventsForParentsHandler(this, false);
            }
        }

		/// <summary>
		/// Sets event sign-up or cancel for the children element by Handler(EventsForParentsHandler) which invoked by event(ChildCheckStateChanged).
		/// </summary>
		/// <param name="instruction"></param>
		/// <param name="unSign"></param>
		public void SetEventsForParentsHandler(IInstructionElement instruction, bool unSign)
		{
            if (instruction == null)
            {
                throw new ArgumentNullException("instruction");
            }

			if (unSign) // cancel sign-up
			{
				// A newly created delegate removes the earlier one because delegates with the same
				// target and method compare equal.
				instruction.ChildCheckStateChanged -= new EventHandler(InstructionElement_ChildCheckStateChanged);
				return;
			}

			instruction.ChildCheckStateChanged += new EventHandler(InstructionElement_ChildCheckStateChanged);
		}

		/// <summary>
		/// Invoke event for notify that property has been changed.
		/// </summary>
		/// <param name="info">the name of property</param>
		private void NotifyPropertyChanged(string info)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}

		/// <summary>
		/// Handler for event which invoked by event (ChildCheckStateChanged).
		/// Sets the parent's IsChecked property when some children properties are changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void InstructionElement_ChildCheckStateChanged(object sender, EventArgs e)
		{
			// Recomputes this state from the children. It is Checked when all are Checked,
			// Indeterminate when any child is Checked or Indeterminate, and otherwise Unchecked.
			// For example, 2 of 3 checked gives Indeterminate. A null entry counts in
			// Children.Count but never as checked, so the result is then never Checked.
			if (Children != null && Children.Count != 0)
			{
	            m_IsChecked = CheckState.Unchecked;
				int countChecked = 0;
				// Every child must be an InstructionElement, or the foreach cast throws.
				foreach(InstructionElement child in Children)
				{
					if(child != null)
					{
	                    if (child.IsChecked == CheckState.Checked)
	                        countChecked++;
	                    if (child.IsChecked == CheckState.Indeterminate)
	                        m_IsChecked = CheckState.Indeterminate;
					}
				}
	            //if some children Property is Indeterminate,but they aren't same, If they are same,still leave to ChildCheckStateChanged
	            if (countChecked == Children.Count)
	                m_IsChecked = CheckState.Checked;
	            else if (countChecked > 0 || m_IsChecked == CheckState.Indeterminate)
	                m_IsChecked = CheckState.Indeterminate; // Indeterminate

				NotifyPropertyChanged("IsChecked");
			}

			// Forwards the event upward so that each ancestor recomputes in turn.
			if (this.Parent != null)
			{
			    if (ChildCheckStateChanged != null)
                    ChildCheckStateChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Handler for event which is invoked by event (ParentCheckStateChanged).
		/// Sets pro's IsChecked property when parent's IsChecked property is changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void InstructionElement_ParentCheckStateChanged(object sender, EventArgs e)
		{
			// Takes the parent's state into the field without the setter, so no dependents or
			// Before/After events fire here. The sender must be an InstructionElement.
			m_IsChecked = ((InstructionElement)sender).IsChecked;
			NotifyPropertyChanged("IsChecked");

			// Re-raises the event so that grandchildren follow the same state.
			if(this.ParentCheckStateChanged != null)
				ParentCheckStateChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// When one component element have been checked, then check the other component element which depend the former
		/// </summary>
		/// <param name="instruction"></param>
		/// <param name="isChecked"></param>
		private void HandleDependentInstructions(InstructionElement instruction, CheckState isChecked)
		{
			if (instruction != null)
			{
				IList<IInstructionElement> dependents = new List<IInstructionElement>();
				// Unchecking spreads to the dependents and checking spreads to the required
				// instructions. Indeterminate spreads to neither.
				if (instruction.DependentInstructions != null
					&& instruction.DependentInstructions.Count != 0
					&& isChecked == CheckState.Unchecked)
				{
					dependents = instruction.DependentInstructions;
				}
				else if (instruction.RequiredInstructions != null
					&& instruction.RequiredInstructions.Count != 0
					&& isChecked == CheckState.Checked)
				{
					dependents = instruction.RequiredInstructions;
				}

				if (dependents.Count != 0)
				{
					foreach (InstructionElement dependent in dependents)
					{
						// Writes the field directly, so a dependent raises no Before/After events
						// and does not fire its own propagation from the setter. The recursive
						// call below carries the change on to its dependents instead.
						dependent.m_IsChecked = isChecked;
						dependent.NotifyPropertyChanged("IsChecked");

						HandleDependentInstructions(dependent, isChecked);
					}
				}

				// Only container types other than Operation, Function and Directory hand this walk
				// down to their children. Other children follow through the
				// ParentCheckStateChanged subscription.
				if (instruction.ElementType != InstructionElementTypes.Operation
					&& instruction.ElementType != InstructionElementTypes.Function
					&& instruction.ElementType != InstructionElementTypes.Directory
					&& instruction.Children != null
					&& instruction.Children.Count != 0)
				{
					foreach (InstructionElement child in instruction.Children)
					{
						HandleDependentInstructions(child, isChecked);
					}
				}

				// On checking, hidden dependents are pulled in as well, even where they are also
				// listed as dependents.
				HandleDependentHiddenInstructions(instruction, isChecked);

				// The sender is this, the element whose IsChecked was set. Its field already holds
				// isChecked, so subscribers that copy the sender's state receive that value.
				if (instruction.ParentCheckStateChanged != null)
					instruction.ParentCheckStateChanged(this, EventArgs.Empty);

				if (instruction.Parent != null)
				{
					if (instruction.ChildCheckStateChanged != null)
						instruction.ChildCheckStateChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// HandleDependentHiddenInstructions
		/// </summary>
		/// <param name="instruction"></param>
		/// <param name="isChecked"></param>
		private void HandleDependentHiddenInstructions(InstructionElement instruction, CheckState isChecked)
		{
			IList<IInstructionElement> dependents = new List<IInstructionElement>();
			if (instruction.DependentInstructions != null
				&& instruction.DependentInstructions.Count != 0
				&& isChecked == CheckState.Checked)
			{
				dependents = instruction.DependentInstructions;
			}

			if (dependents.Count != 0)
			{
				foreach (InstructionElement dependent in dependents)
				{
					// ReferenceGuiNode must be a LibraryContentService.GuiElementNode, or the cast
					// throws. Only hidden dependents that are still Unchecked are switched, and
					// once switched they no longer match, which ends the recursion on cycles.
					if (((LibraryContentService.GuiElementNode)dependent.ReferenceGuiNode).TreeType == "Not Visible In A Tree" &&
						dependent.m_IsChecked == CheckState.Unchecked)
					{
						dependent.m_IsChecked = isChecked;
						dependent.NotifyPropertyChanged("IsChecked");
						HandleDependentHiddenInstructions(dependent, isChecked);
					}
				}
			}

			if (instruction.ElementType != InstructionElementTypes.Operation
				&& instruction.ElementType != InstructionElementTypes.Function
				&& instruction.ElementType != InstructionElementTypes.Directory
				&& instruction.Children != null
				&& instruction.Children.Count != 0)
			{
				foreach (InstructionElement child in instruction.Children)
				{
					HandleDependentHiddenInstructions(child, isChecked);
				}
			}
		}
        #endregion
	}
}
