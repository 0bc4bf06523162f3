namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    using Siemens.Automation.UI.Controls.WindowlessFramework;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Base class used for collapsable elements of the tag comment editor
    /// </summary>
    public abstract class CollapsableElement : AbstractUIControlWindowlessLayoutable
    {
        // Reference members
        private readonly CollapseArrow m_CollapseArrow;

        /// <summary>
        /// Gets the arrow element used inside the collapsable element
        /// </summary>
        protected CollapseArrow Arrow => m_CollapseArrow;

        /// <summary>
        /// Gets or sets a value indicating whether this element is collapsed or expanded
        /// </summary>
        public bool Collapsed
        {
            // The arrow holds the collapsed state, so this property and the arrow cannot disagree;
            // setting it raises the arrow's change event rather than a separate one here.
            get => m_CollapseArrow.Collapsed;
            set => m_CollapseArrow.Collapsed = value;
        }

        /// <summary>
        /// Changed event for the collapsed property
        /// </summary>
        /// <param name="args">Provides event arguments</param>
        protected abstract void OnCollapsedChanged(EventArgs args);

        /// <summary>
        /// Constructor
        /// </summary>
        protected CollapsableElement()
        {
            // Creates the collapse arrow element
            m_CollapseArrow = new CollapseArrow(AnchorStyles.Right, AnchorStyles.Bottom);
            // Subscribed in the constructor so every later change of the arrow's state reaches
            // OnCollapsedChanged, including changes made through the Collapsed property.
            m_CollapseArrow.CollapsedChanged += CollapseArrow_CollapsedChanged;
        }

        /// <summary>
        /// Initializes the base class members and state
        /// </summary>
        /// <param name="arrowSize">Size of the arrow used to collapse and expand the element</param>
        protected void Initialize(int arrowSize)
        {
            // Initialize the collapse arrow element
            m_CollapseArrow.Initialize(arrowSize);
            // The arrow must be active and placed before it joins the child elements, so it is
            // laid out at its final position from the start.
            m_CollapseArrow.Active = true;
            // Keeps the arrow's horizontal position and moves it 10 pixels down from where
            // Initialize left it.
            m_CollapseArrow.Location = new System.Drawing.Point(m_CollapseArrow.Left, m_CollapseArrow.Top + 10);

            // Add the collapse arrow element to the collapsable element
            ChildUIElements.Add(m_CollapseArrow);

            // Update the collpased state of the element
            CollapseArrow_CollapsedChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handler for the collapsed state of the arrow element
        /// </summary>
        /// <param name="sender">Reference which sends this event</param>
        /// <param name="args">Provides event arguments</param>
        private void CollapseArrow_CollapsedChanged(object sender, EventArgs args)
        {
            // Adapt for changed collapsed state
            OnCollapsedChanged(args);
        }
    }
}
