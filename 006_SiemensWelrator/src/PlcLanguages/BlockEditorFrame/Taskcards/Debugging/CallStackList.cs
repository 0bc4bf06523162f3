/*
 * Shows call stack entries as a staircase of link labels, or a centered placeholder label when no
 * call stack is available, and reports a clicked entry through the GotoCallStackItem event.
 * ClearList blanks and hides link labels instead of removing them. AppendItem refills the first
 * blank label before creating a new one, so controls are reused between refreshes. The placeholder
 * is created at construction and toggled through ShowUnavailableMessage, and turning it on
 * disposes every other control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
   public class CallStackList : UserControl
   {
      #region Events

      /// <summary>
      /// Raised with the clicked entry, which is taken from the link label's Tag.
      /// </summary>
      public event EventHandler<GotoCallStackItemEventArgs> GotoCallStackItem;
      #endregion

      private Label m_LabelUnavailable;       // Label when debug information or target information not available

      #region Internals

      /// <summary>
      /// Starts true to match the placeholder created in the constructor. ClearList reads it to
      /// decide whether non-link controls are removed.
      /// </summary>
      private bool m_ShowUnavailableMessage = true;
      #endregion

      public CallStackList()
      {
         InitializeComponent();

         this.AccessibleDescription = "#AD.IEC:CallStackList";
         CreateLabelUnavailable();
      }


      #region Interface

      /// <summary>
      /// Link labels are kept but emptied, disabled and hidden, and an empty Text is what marks
      /// them free for AppendItem. Other controls, such as the placeholder, are removed only when
      /// the message flag is false.
      /// </summary>
      public void ClearList()
      {
         List<System.Windows.Forms.Control> controlsToRemove = new List<System.Windows.Forms.Control>();
         foreach (System.Windows.Forms.Control control in this.Controls)
         {
            LinkLabel linkLabel = control as LinkLabel;
            if (linkLabel != null)
            {
               control.Text = string.Empty;  // Don't clear by "Dispose" => Heap Problems ???

               control.Enabled = false;
               control.Visible = false;
            }
            else
            {
               controlsToRemove.Add(control);
            }
         }

         if (!m_ShowUnavailableMessage)
         {
            foreach (System.Windows.Forms.Control controlToRemove in controlsToRemove)
            {
               this.Controls.Remove(controlToRemove);
            }
         }
      }


      /// <summary>
      /// Scans the controls in order and fills the first one with empty text. A new link label is
      /// added only when none is free. A null item throws ArgumentNullException.
      /// </summary>
      public void AppendItem( ICallStackItem callStackItem )
      {
         if (callStackItem == null)
            throw new ArgumentNullException("callStackItem");

         for (int i = 0; i < Controls.Count; i++)
         {
            if (string.IsNullOrEmpty(Controls[i].Text))
            {
               Controls[i].Enabled = true;
               Controls[i].Visible = true;
               Controls[i].Text = callStackItem.Text;
               Controls[i].AccessibleName = callStackItem.Text;
               Controls[i].Tag = callStackItem;
               return;
            }
         }

         LinkLabel linkLabel = CreateLinkLabelForCallStackItem(callStackItem);
         Controls.Add(linkLabel);

      }

      #endregion


      #region Properties

      /// <summary>
      /// The getter reports whether a placeholder label exists, not the stored flag. Setting the
      /// current value does nothing. Setting true rebuilds the placeholder through
      /// CreateLabelUnavailable, and setting false removes and disposes it.
      /// </summary>
      public bool ShowUnavailableMessage
      {
         get { return m_LabelUnavailable != null; }
         set
         {
            if (m_ShowUnavailableMessage == value)
               return;

            m_ShowUnavailableMessage = value;
            if (value == true)
               CreateLabelUnavailable();
            else
            {
               if (m_LabelUnavailable != null)
               {
                  Controls.Remove(m_LabelUnavailable);
                  m_LabelUnavailable.Dispose();
                  m_LabelUnavailable = null;
               }
            }
         }

      }
      #endregion


      private void CreateLabelUnavailable()
      {
         // Disposes as many controls as existed at the start, always taking index 0, then clears
         // the collection. Any link labels are therefore dropped and not reused.
         for (int cnt = Controls.Count, nr = 0; nr < cnt; nr++)
            Controls[0].Dispose();
         Controls.Clear();

         m_LabelUnavailable = new Label();
         m_LabelUnavailable.MultiLanguageText = new MultiLanguageString("CallPathUnavailable", typeof(GeneralResources), null);
         m_LabelUnavailable.Dock = System.Windows.Forms.DockStyle.Fill;
         m_LabelUnavailable.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // To prevent the case where Grid.Accessible.Name is <Empty> in case that the call stack list has been created without any call stack providers.
         m_LabelUnavailable.AccessibleName = "NoCallPathAvailable";
         Controls.Add(m_LabelUnavailable);
      }

      #region Call Stack Items

      private LinkLabel CreateLinkLabelForCallStackItem( ICallStackItem callStackItem )
      {
         LinkLabel linkLabel = new LinkLabel();
         linkLabel.Height = linkLabel.Font.Height + 4;
         // Row and indent come from the current control count, plus one when no placeholder
         // exists. Example: with no placeholder and no controls the index is 1, so a font height
         // of 13 gives Height 17, Top 17 and Left 8, and the next label gets Top 34 and Left 14.
         // When the placeholder is present, it is counted instead.
         linkLabel.Top = linkLabel.Height * (Controls.Count + (m_LabelUnavailable == null ? 1 : 0));
         linkLabel.Left = 2 + 6 * (Controls.Count + (m_LabelUnavailable == null ? 1 : 0));
         linkLabel.LinkClicked += LinkClicked;
         linkLabel.Text = callStackItem.Text;
         linkLabel.Tag = callStackItem;
         linkLabel.Width = 200;
         linkLabel.AccessibleDescription = "#AD.IEC:CallStackItem";
         linkLabel.AccessibleName = linkLabel.Text;
         return linkLabel;
      }

      private void LinkClicked( object sender, LinkEventArgs e )
      {
         // The sender must be a link label whose Tag holds the entry set by AppendItem or at
         // creation.
         OnGotoCallStackItem((ICallStackItem)((LinkLabel)sender).Tag);
      }
      #endregion

      private void OnGotoCallStackItem( ICallStackItem callStackItem )
      {
         if (GotoCallStackItem != null)
            GotoCallStackItem(this, new GotoCallStackItemEventArgs(callStackItem));
      }


      #region Cleanup

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }
      #endregion

      #region Component Designer generated code

      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private IContainer components = null;

      /// <summary>
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.SuspendLayout();

         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
         this.AutoScroll = true;
         this.Name = "CallStackList";
         this.Size = new System.Drawing.Size(150, 211);
         this.ResumeLayout(false);

      }
      #endregion

   }

   /// <summary>
   /// Immutable carrier for the entry that was clicked.
   /// </summary>
   public class GotoCallStackItemEventArgs : EventArgs
   {
      private readonly ICallStackItem m_CallStackItem;

      public GotoCallStackItemEventArgs( ICallStackItem callStackItem )
      {
         m_CallStackItem = callStackItem;
      }

      public ICallStackItem CallStackItem
      {
         get { return m_CallStackItem; }
      }
   }
}
