/*
 * Edits a bit pattern of up to eight bytes by stacking eight BitPattern8Control rows, each with
 * its own label, where row i holds byte i (bits 8i to 8i+7) of the combined pattern and mask. The
 * Value getter rebuilds the 64-bit pattern and mask from the first m_Bytes rows. The setter splits
 * an incoming value back into those rows and shows only as many rows as the value has bytes. Edits
 * in a visible row reach subscribers through Pattern8Control_ValueChanged, while
 * m_SuppressEventNesting stops the setter's own row writes from firing one event per byte, so one
 * ValueChanged follows the whole update. ReadOnly enables or disables every row at once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
  /// <summary>
  /// Specialized control for editing up to 8 bytes (up to 64 bits) using <see cref="BitPattern64"/>.
  /// </summary>
  internal sealed class BitPattern64Control : Siemens.TechTrace.Editor.Common.UI.Control.DpiAwareUserControl
  {
    /// <summary>
    /// Gets the number of maximal bytes.
    /// </summary>
    public const int  MaximalByteCount= 8;


    /// <summary>
    /// The Pattern8 controls
    /// </summary>
    private readonly BitPattern8Control[] m_Pattern8Controls;

    /// <summary>
    /// The Byte labels
    /// </summary>
    private readonly Siemens.Automation.UI.Controls.Label[] m_ByteLabelControls;

    /// <summary>
    /// Determines whether the <see cref="BitPattern64Control"/> is read-only or not.
    /// </summary>
    private bool  m_ReadOnly;


    /// <summary>
    /// Determines the count of used bytes.
    /// </summary>
    private uint  m_Bytes;

    /// <summary>
    /// Value to avoid multiple firing of <see cref="ValueChanged"/>.
    /// </summary>
    private int  m_SuppressEventNesting;


    /// <summary>
    /// Gets or sets the <see cref="BitPattern64"/> value.
    /// </summary>
    public BitPattern64 Value
    {
      get
      {
        ulong  pattern;
        ulong  mask;

        pattern= 0;
        mask= 0;

        // Only the first m_Bytes rows contribute; hidden rows may still hold bytes from an
        // earlier, longer value and are ignored here.
        for (int i= 0; i < m_Bytes; ++i)
        {
          // Row i is shifted into byte position i, since multiplication binds before the shift;
          // e.g. with two bytes, row 0 pattern 0x0F and row 1 pattern 0xA0 give 0xA00F.
          pattern|= ( (ulong) m_Pattern8Controls[i].Value.Pattern) << i * 8;
          mask    |= ( (ulong) m_Pattern8Controls[i].Value.Mask)    << i * 8;
        }

        // The byte count is passed along with the bits, so 0x00FF built from one row and from two
        // rows carries different counts.
        return new BitPattern64 ( m_Bytes, pattern, mask);;
      }

      set
      {
        ThrowIfDisposed();

        // Assigning the value already shown returns early, so no ValueChanged is raised and row
        // visibility stays as it is.
        if (Value == value)
        {
          return;
        }

        // Checked before m_Bytes changes, so an oversize value leaves the control untouched.
        if (value.Bytes > MaximalByteCount)
        {
          throw new ArgumentException ( "Value.Bytes must not exceed " + MaximalByteCount, "value");
        }

        // m_Bytes must be updated before the loop and before EnableControlLines, because both read
        // it; rows beyond the new count are not cleared, only hidden.
        m_Bytes= value.Bytes;

        // Do not raise the ValueChanged event until the full value is set
        ++m_SuppressEventNesting;

        for (int i= 0; i < m_Bytes; ++i)
        {
          byte  pattern;
          byte  mask;

          // Byte i is taken from bits 8i to 8i+7, because the shift runs before the & 0xff; e.g. i
          // = 1 on 0xA00F gives 0xA0.
          pattern= (byte) ( (value.Pattern >> (i * 8) & 0xff));
          mask   = (byte) ( (value.Mask    >> (i * 8) & 0xff));

          // Any ValueChanged the row raises during this write reaches
          // Pattern8Control_ValueChanged, which drops it while the nesting counter is above zero.
          m_Pattern8Controls[i].Value= new BitPattern8 ( pattern, mask);
        }

        EnableControlLines();
        // Only when the counter drops back to zero has the outermost update finished, and only
        // then is the single ValueChanged for the whole value raised.
        if (--m_SuppressEventNesting == 0)
        {
          OnValueChanged ( System.EventArgs.Empty);
        }
      }
    }


    /// <summary>
    /// Gets the buttons of this control.
    /// </summary>
    public IEnumerable<Siemens.Automation.UI.Controls.Button>  Buttons
    {
      get
      {
        Siemens.Automation.Basics.Collections.Generic.PEList<Siemens.Automation.UI.Controls.Button> buttons;

        // The capacity reserves eight buttons per visible row, and only rows below m_Bytes are
        // collected, so hidden rows add no buttons.
        buttons= new Siemens.Automation.Basics.Collections.Generic.PEList<Siemens.Automation.UI.Controls.Button> ( Convert.ToInt32 ( 8 * m_Bytes));

        for (int i= 0; i < m_Bytes; ++i)
        {
          buttons.AddRange ( m_Pattern8Controls[i].Buttons);
        }

        // A new list is built on every read, so callers get the rows as they are at that moment.
        return buttons;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the <see cref="BitPattern64"/> is read-only or not.
    /// </summary>
    public bool ReadOnly
    {
      set
      {
        ThrowIfDisposed();

        // Only a real change touches the rows and raises ReadOnlyChanged.
        if (m_ReadOnly != value)
        {
          m_ReadOnly= value;

          // All eight rows are switched, hidden ones included, so a row that becomes visible later
          // already has the matching enabled state.
          foreach (var pattern8Control in m_Pattern8Controls)
          {
            pattern8Control.Enabled= !m_ReadOnly;
          }

          OnReadOnlyChanged ( System.EventArgs.Empty);
        }
      }

      get
      {
        return m_ReadOnly;
      }
    } // property ReadOnly

    /// <summary>
    /// Is called when the <see cref="BitPattern64Control.Value"/> has changed.
    /// </summary>
    public event System.EventHandler<System.EventArgs>  ValueChanged;

    /// <summary>
    /// Is called when the <see cref="BitPattern64Control.ReadOnly"/> value has changed.
    /// </summary>
    public event System.EventHandler<System.EventArgs>  ReadOnlyChanged;


    /// <summary>
    /// Initializes a new instance of the <see cref="BitPattern64Control"/> class.
    /// </summary>
    public BitPattern64Control()
    {
      // Must run first, because the labels and rows used by the next lines are created there.
      this.InitializeComponent();

      // Each byte label gets a multi-language text built from its resource key and the
      // CultureVariant type for this control.
      this.lblByte0.MultiLanguageText= new Siemens.Automation.Basics.MultiLanguageString ( "lblByte0.Text", typeof ( CultureVariant.BitPattern64Control));
      this.lblByte1.MultiLanguageText= new Siemens.Automation.Basics.MultiLanguageString ( "lblByte1.Text", typeof ( CultureVariant.BitPattern64Control));
      this.lblByte2.MultiLanguageText= new Siemens.Automation.Basics.MultiLanguageString ( "lblByte2.Text", typeof ( CultureVariant.BitPattern64Control));
      this.lblByte3.MultiLanguageText= new Siemens.Automation.Basics.MultiLanguageString ( "lblByte3.Text", typeof ( CultureVariant.BitPattern64Control));
      this.lblByte4.MultiLanguageText= new Siemens.Automation.Basics.MultiLanguageString ( "lblByte4.Text", typeof ( CultureVariant.BitPattern64Control));
      this.lblByte5.MultiLanguageText= new Siemens.Automation.Basics.MultiLanguageString ( "lblByte5.Text", typeof ( CultureVariant.BitPattern64Control));
      this.lblByte6.MultiLanguageText= new Siemens.Automation.Basics.MultiLanguageString ( "lblByte6.Text", typeof ( CultureVariant.BitPattern64Control));
      this.lblByte7.MultiLanguageText= new Siemens.Automation.Basics.MultiLanguageString ( "lblByte7.Text", typeof ( CultureVariant.BitPattern64Control));


      // Array order defines the byte mapping: index i is byte i, with the least significant byte
      // at index 0, and m_ByteLabelControls[i] belongs to m_Pattern8Controls[i].
      this.m_ByteLabelControls      = new Siemens.Automation.UI.Controls.Label[] 
      {
        this.lblByte0, this.lblByte1, this.lblByte2, this.lblByte3, this.lblByte4, this.lblByte5, this.lblByte6, this.lblByte7
      };

      this.m_Pattern8Controls       = new BitPattern8Control[] 
      {
        this.m_Pattern8Control0, this.m_Pattern8Control1, this.m_Pattern8Control2, this.m_Pattern8Control3, this.m_Pattern8Control4,
        this.m_Pattern8Control5, this.m_Pattern8Control6, this.m_Pattern8Control7
      };



      this.m_ReadOnly= false;
      m_Bytes= 0;
      m_SuppressEventNesting= 0;

      // With m_Bytes at zero this hides every row and label, including rows 0 to 3 that
      // InitializeComponent leaves visible, until a Value is assigned.
      EnableControlLines();
    } // BitPattern64Control

    /// <summary>
    /// Gets an enumeration that contains all <see cref="BitPattern8Control"/> composed by this control.
    /// </summary>
    internal IEnumerable<BitPattern8Control>  Pattern8Controls
    {
      get
      {
        return m_Pattern8Controls;
      }
    }

    /// <summary>
    /// Throws <see cref="ObjectDisposedException"/> if this control has been
    /// disposed.
    /// </summary>
    private void  ThrowIfDisposed()
    {
      if (IsDisposed)
      {
        throw new ObjectDisposedException ( this.GetType().ToString());
      }
    }


    /// <summary>
    /// Handles the value changed event of the <see cref="Pattern8Controls"/>.
    /// </summary>
    private void Pattern8Control_ValueChanged(object sender, System.EventArgs e)
    {
      // Row writes made by the Value setter arrive here while the counter is raised and are
      // dropped, so the setter can raise one event itself afterwards.
      if (m_SuppressEventNesting > 0)
      {
        return;
      }

      BitPattern8Control  changed;

      changed= (BitPattern8Control) sender;

      // Only an edit in one of the first m_Bytes rows counts as a change of Value, because hidden
      // rows lie outside the value the getter builds.
      for (int i= 0; i < m_Bytes; ++i)
      {
        if (m_Pattern8Controls[i] == changed)
        {
          OnValueChanged ( System.EventArgs.Empty);
          return;
        }
      }
    } // Pattern8Control_ValueChanged

    /// <summary>
    /// Raises the <see cref="ValueChanged"/> event.
    /// </summary>
    private void OnValueChanged(System.EventArgs e)
    {
      // Raised through the shared helper with this control as sender; subscribers read the new
      // state through the Value getter.
      Siemens.TechTrace.Editor.Common.BusinessLogicHelper.FireEventSafe<EventArgs> ( this, this.ValueChanged, e);
    }

    /// <summary>
    /// Raises the <see cref="ReadOnlyChanged"/> event.
    /// </summary>
    /// <param name="e">
    /// An <see cref="EventArgs"/> that hold the event data.
    /// </param>
    private void OnReadOnlyChanged(System.EventArgs e)
    {
      Siemens.TechTrace.Editor.Common.BusinessLogicHelper.FireEventSafe<EventArgs> ( this, this.ReadOnlyChanged, e);
    }


    /// <summary>
    /// Sets the visibility of the Pattern8 control line and of the Pattern8 line label.
    /// </summary>
    /// <param name="index">
    /// The index of the control line.
    /// </param>
    /// <param name="enable">
    /// A <see cref="bool"/> value indicating whether the control line is enabled.
    /// </param>
    private void  EnableControlLine ( int index, bool enable)
    {
      // Row and label visibility are set together, so each label is shown or hidden with its row.
      m_Pattern8Controls[index].Visible= enable;      
      m_ByteLabelControls[index].Visible= enable;
    }

    /// <summary>
    /// Update the Pattern8 control line in accordance to <see cref="Value"/> value.
    /// </summary>
    private void  EnableControlLines()
    {
      int  i;

      // Rows 0 to m_Bytes-1 are shown and the rest are hidden; e.g. m_Bytes = 3 shows rows 0 to 2
      // and hides rows 3 to 7.
      for (i= 0; i < m_Bytes; ++i)
      {
        EnableControlLine ( i, true);
      }

      // i carries on from m_Bytes, so each of the eight rows is visited exactly once across both
      // loops.
      for (/* i remains */; i < MaximalByteCount; ++i)
      {
        EnableControlLine ( i, false);
      }
    }


    /// <summary>
    /// Releases the unmanaged resources used by this control and optionally
    /// releases the managed resources.
    /// </summary>
    /// <param name="disposing">
    /// true to release both managed and unmanaged resources; false to release
    /// only unmanaged resources.
    /// </param>
    protected override void Dispose ( bool disposing)
    {
      if (disposing)
      {
        // Removes the handlers attached in InitializeComponent; a newly created delegate removes
        // the earlier one because delegates compare by target and method.
        m_Pattern8Control0.ValueChanged-= new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
        m_Pattern8Control1.ValueChanged-= new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
        m_Pattern8Control2.ValueChanged-= new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
        m_Pattern8Control3.ValueChanged-= new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
        m_Pattern8Control4.ValueChanged-= new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
        m_Pattern8Control5.ValueChanged-= new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
        m_Pattern8Control6.ValueChanged-= new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
        m_Pattern8Control7.ValueChanged-= new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);

        // components can be null here, because InitializeComponent does not assign it.
        if (this.components != null)
        {
          this.components.Dispose();
        }
      }

      base.Dispose ( disposing);
    } // Dispose

    #region Private components
    //===========================================================================

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Labels and rows are paired by their digit through m_ByteLabelControls and
    /// m_Pattern8Controls, and EnableControlLine shows or hides both members of a pair together.
    /// </summary>
    private Siemens.Automation.UI.Controls.Label lblByte0;
    private Siemens.Automation.UI.Controls.Label lblByte1;
    private Siemens.Automation.UI.Controls.Label lblByte2;
    private Siemens.Automation.UI.Controls.Label lblByte3;
    private Siemens.Automation.UI.Controls.Label lblByte4;
    private Siemens.Automation.UI.Controls.Label lblByte5;
    private Siemens.Automation.UI.Controls.Label lblByte6;
    private Siemens.Automation.UI.Controls.Label lblByte7;
    private BitPattern8Control m_Pattern8Control0;
    private BitPattern8Control m_Pattern8Control1;
    private BitPattern8Control m_Pattern8Control2;
    private BitPattern8Control m_Pattern8Control3;
    private BitPattern8Control m_Pattern8Control4;
    private BitPattern8Control m_Pattern8Control5;
    private BitPattern8Control m_Pattern8Control6;
    private BitPattern8Control m_Pattern8Control7;
    

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void  InitializeComponent()
    {
      this.lblByte0 = new Siemens.Automation.UI.Controls.Label();
      this.lblByte1 = new Siemens.Automation.UI.Controls.Label();
      this.lblByte2 = new Siemens.Automation.UI.Controls.Label();
      this.lblByte3 = new Siemens.Automation.UI.Controls.Label();
      this.lblByte4 = new Siemens.Automation.UI.Controls.Label();
      this.lblByte5 = new Siemens.Automation.UI.Controls.Label();
      this.lblByte6 = new Siemens.Automation.UI.Controls.Label();
      this.lblByte7 = new Siemens.Automation.UI.Controls.Label();
      this.m_Pattern8Control7 = new BitPattern8Control();
      this.m_Pattern8Control6 = new BitPattern8Control();
      this.m_Pattern8Control5 = new BitPattern8Control();
      this.m_Pattern8Control4 = new BitPattern8Control();
      this.m_Pattern8Control3 = new BitPattern8Control();
      this.m_Pattern8Control2 = new BitPattern8Control();
      this.m_Pattern8Control1 = new BitPattern8Control();
      this.m_Pattern8Control0 = new BitPattern8Control();
      this.SuspendLayout();
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleDimension ( this, new System.Drawing.SizeF(6F, 13F));
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.ApplyAutoScaleMode ( this, System.Windows.Forms.AutoScaleMode.Font);
      // 
      // lblByte0
      // 
      this.lblByte0.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lblByte0.LabelLines = Siemens.Automation.UI.Controls.LabelLine.LayoutAutoLinesSingle;
      this.lblByte0.Location = new System.Drawing.Point(1, 3);
      this.lblByte0.Margin = new System.Windows.Forms.Padding(0);
      this.lblByte0.Name = "lblByte0";
      this.lblByte0.SchemaType = Siemens.Automation.UI.Controls.SchemaType.Automatic;
      this.lblByte0.Size = new System.Drawing.Size(46, 18);
      this.lblByte0.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
      this.lblByte0.TabIndex = 1;
      this.lblByte0.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
      this.lblByte0.Text = "Byte 0:";
      this.lblByte0.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // lblByte1
      // 
      this.lblByte1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lblByte1.LabelLines = Siemens.Automation.UI.Controls.LabelLine.LayoutAutoLinesSingle;
      this.lblByte1.Location = new System.Drawing.Point(1, 26);
      this.lblByte1.Margin = new System.Windows.Forms.Padding(0);
      this.lblByte1.Name = "lblByte1";
      this.lblByte1.SchemaType = Siemens.Automation.UI.Controls.SchemaType.Automatic;
      this.lblByte1.Size = new System.Drawing.Size(46, 18);
      this.lblByte1.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
      this.lblByte1.TabIndex = 3;
      this.lblByte1.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
      this.lblByte1.Text = "Byte 1:";
      this.lblByte1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // lblByte2
      // 
      this.lblByte2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lblByte2.LabelLines = Siemens.Automation.UI.Controls.LabelLine.LayoutAutoLinesSingle;
      this.lblByte2.Location = new System.Drawing.Point(1, 50);
      this.lblByte2.Margin = new System.Windows.Forms.Padding(0);
      this.lblByte2.Name = "lblByte2";
      this.lblByte2.SchemaType = Siemens.Automation.UI.Controls.SchemaType.Automatic;
      this.lblByte2.Size = new System.Drawing.Size(46, 18);
      this.lblByte2.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
      this.lblByte2.TabIndex = 5;
      this.lblByte2.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
      this.lblByte2.Text = "Byte 2:";
      this.lblByte2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // lblByte3
      // 
      this.lblByte3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lblByte3.LabelLines = Siemens.Automation.UI.Controls.LabelLine.LayoutAutoLinesSingle;
      this.lblByte3.Location = new System.Drawing.Point(1, 74);
      this.lblByte3.Margin = new System.Windows.Forms.Padding(0);
      this.lblByte3.Name = "lblByte3";
      this.lblByte3.SchemaType = Siemens.Automation.UI.Controls.SchemaType.Automatic;
      this.lblByte3.Size = new System.Drawing.Size(46, 18);
      this.lblByte3.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
      this.lblByte3.TabIndex = 7;
      this.lblByte3.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
      this.lblByte3.Text = "Byte 3:";
      this.lblByte3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // lblByte4
      // 
      this.lblByte4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lblByte4.LabelLines = Siemens.Automation.UI.Controls.LabelLine.LayoutAutoLinesSingle;
      this.lblByte4.Location = new System.Drawing.Point(1, 98);
      this.lblByte4.Margin = new System.Windows.Forms.Padding(0);
      this.lblByte4.Name = "lblByte4";
      this.lblByte4.SchemaType = Siemens.Automation.UI.Controls.SchemaType.Automatic;
      this.lblByte4.Size = new System.Drawing.Size(46, 18);
      this.lblByte4.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
      this.lblByte4.TabIndex = 9;
      this.lblByte4.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
      this.lblByte4.Text = "Byte 4:";
      this.lblByte4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblByte4.Visible = false;
      // 
      // lblByte5
      // 
      this.lblByte5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lblByte5.LabelLines = Siemens.Automation.UI.Controls.LabelLine.LayoutAutoLinesSingle;
      this.lblByte5.Location = new System.Drawing.Point(1, 122);
      this.lblByte5.Margin = new System.Windows.Forms.Padding(0);
      this.lblByte5.Name = "lblByte5";
      this.lblByte5.SchemaType = Siemens.Automation.UI.Controls.SchemaType.Automatic;
      this.lblByte5.Size = new System.Drawing.Size(46, 18);
      this.lblByte5.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
      this.lblByte5.TabIndex = 11;
      this.lblByte5.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
      this.lblByte5.Text = "Byte 5:";
      this.lblByte5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblByte5.Visible = false;
      // 
      // lblByte6
      // 
      this.lblByte6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lblByte6.LabelLines = Siemens.Automation.UI.Controls.LabelLine.LayoutAutoLinesSingle;
      this.lblByte6.Location = new System.Drawing.Point(1, 146);
      this.lblByte6.Margin = new System.Windows.Forms.Padding(0);
      this.lblByte6.Name = "lblByte6";
      this.lblByte6.SchemaType = Siemens.Automation.UI.Controls.SchemaType.Automatic;
      this.lblByte6.Size = new System.Drawing.Size(46, 18);
      this.lblByte6.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
      this.lblByte6.TabIndex = 13;
      this.lblByte6.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
      this.lblByte6.Text = "Byte 6:";
      this.lblByte6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblByte6.Visible = false;
      // 
      // lblByte7
      // 
      this.lblByte7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.lblByte7.LabelLines = Siemens.Automation.UI.Controls.LabelLine.LayoutAutoLinesSingle;
      this.lblByte7.Location = new System.Drawing.Point(1, 170);
      this.lblByte7.Margin = new System.Windows.Forms.Padding(0);
      this.lblByte7.Name = "lblByte7";
      this.lblByte7.SchemaType = Siemens.Automation.UI.Controls.SchemaType.Automatic;
      this.lblByte7.Size = new System.Drawing.Size(46, 18);
      this.lblByte7.Style = Siemens.Automation.UI.Controls.LabelStyle.Normal;
      this.lblByte7.TabIndex = 15;
      this.lblByte7.Tag = CultureVariant.Resources.EventTypeEnum_Empty;
      this.lblByte7.Text = "Byte 7:";
      this.lblByte7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.lblByte7.Visible = false;
      // 
      // m_Pattern8Control7
      // 
      this.m_Pattern8Control7.AutoScrollMinSize = new System.Drawing.Size(0, 0);
      this.m_Pattern8Control7.Location = new System.Drawing.Point(46, 170);
      this.m_Pattern8Control7.Margin = new System.Windows.Forms.Padding(0);
      this.m_Pattern8Control7.Name = "m_Pattern8Control7";
      this.m_Pattern8Control7.ScrollBarCustomizer = null;
      this.m_Pattern8Control7.Size = new System.Drawing.Size(140, 18);
      this.m_Pattern8Control7.TabIndex = 16;
      this.m_Pattern8Control7.ToolTipRequired = true;
      this.m_Pattern8Control7.Visible = false;
      this.m_Pattern8Control7.ValueChanged += new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
      // 
      // m_Pattern8Control6
      // 
      this.m_Pattern8Control6.AutoScrollMinSize = new System.Drawing.Size(0, 0);
      this.m_Pattern8Control6.Location = new System.Drawing.Point(46, 146);
      this.m_Pattern8Control6.Margin = new System.Windows.Forms.Padding(0);
      this.m_Pattern8Control6.Name = "m_Pattern8Control6";
      this.m_Pattern8Control6.ScrollBarCustomizer = null;
      this.m_Pattern8Control6.Size = new System.Drawing.Size(140, 18);
      this.m_Pattern8Control6.TabIndex = 14;
      this.m_Pattern8Control6.ToolTipRequired = true;
      this.m_Pattern8Control6.Visible = false;
      this.m_Pattern8Control6.ValueChanged += new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
      // 
      // m_Pattern8Control5
      // 
      this.m_Pattern8Control5.AutoScrollMinSize = new System.Drawing.Size(0, 0);
      this.m_Pattern8Control5.Location = new System.Drawing.Point(46, 122);
      this.m_Pattern8Control5.Margin = new System.Windows.Forms.Padding(0);
      this.m_Pattern8Control5.Name = "m_Pattern8Control5";
      this.m_Pattern8Control5.ScrollBarCustomizer = null;
      this.m_Pattern8Control5.Size = new System.Drawing.Size(140, 18);
      this.m_Pattern8Control5.TabIndex = 12;
      this.m_Pattern8Control5.ToolTipRequired = true;
      this.m_Pattern8Control5.Visible = false;
      this.m_Pattern8Control5.ValueChanged += new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
      // 
      // m_Pattern8Control4
      // 
      this.m_Pattern8Control4.AutoScrollMinSize = new System.Drawing.Size(0, 0);
      this.m_Pattern8Control4.Location = new System.Drawing.Point(46, 98);
      this.m_Pattern8Control4.Margin = new System.Windows.Forms.Padding(0);
      this.m_Pattern8Control4.Name = "m_Pattern8Control4";
      this.m_Pattern8Control4.ScrollBarCustomizer = null;
      this.m_Pattern8Control4.Size = new System.Drawing.Size(140, 18);
      this.m_Pattern8Control4.TabIndex = 10;
      this.m_Pattern8Control4.ToolTipRequired = true;
      this.m_Pattern8Control4.Visible = false;
      this.m_Pattern8Control4.ValueChanged += new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
      // 
      // m_Pattern8Control3
      // 
      this.m_Pattern8Control3.AutoScrollMinSize = new System.Drawing.Size(0, 0);
      this.m_Pattern8Control3.Location = new System.Drawing.Point(46, 74);
      this.m_Pattern8Control3.Margin = new System.Windows.Forms.Padding(0);
      this.m_Pattern8Control3.Name = "m_Pattern8Control3";
      this.m_Pattern8Control3.ScrollBarCustomizer = null;
      this.m_Pattern8Control3.Size = new System.Drawing.Size(140, 18);
      this.m_Pattern8Control3.TabIndex = 8;
      this.m_Pattern8Control3.ToolTipRequired = true;
      this.m_Pattern8Control3.ValueChanged += new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
      // 
      // m_Pattern8Control2
      // 
      this.m_Pattern8Control2.AutoScrollMinSize = new System.Drawing.Size(0, 0);
      this.m_Pattern8Control2.Location = new System.Drawing.Point(46, 50);
      this.m_Pattern8Control2.Margin = new System.Windows.Forms.Padding(0);
      this.m_Pattern8Control2.Name = "m_Pattern8Control2";
      this.m_Pattern8Control2.ScrollBarCustomizer = null;
      this.m_Pattern8Control2.Size = new System.Drawing.Size(140, 18);
      this.m_Pattern8Control2.TabIndex = 6;
      this.m_Pattern8Control2.ToolTipRequired = true;
      this.m_Pattern8Control2.ValueChanged += new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
      // 
      // m_Pattern8Control1
      // 
      this.m_Pattern8Control1.AutoScrollMinSize = new System.Drawing.Size(0, 0);
      this.m_Pattern8Control1.Location = new System.Drawing.Point(46, 26);
      this.m_Pattern8Control1.Margin = new System.Windows.Forms.Padding(0);
      this.m_Pattern8Control1.Name = "m_Pattern8Control1";
      this.m_Pattern8Control1.ScrollBarCustomizer = null;
      this.m_Pattern8Control1.Size = new System.Drawing.Size(140, 18);
      this.m_Pattern8Control1.TabIndex = 4;
      this.m_Pattern8Control1.ToolTipRequired = true;
      this.m_Pattern8Control1.ValueChanged += new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
      // 
      // m_Pattern8Control0
      // 
      this.m_Pattern8Control0.AutoScrollMinSize = new System.Drawing.Size(0, 0);
      this.m_Pattern8Control0.Location = new System.Drawing.Point(46, 3);
      this.m_Pattern8Control0.Margin = new System.Windows.Forms.Padding(0);
      this.m_Pattern8Control0.Name = "m_Pattern8Control0";
      this.m_Pattern8Control0.ScrollBarCustomizer = null;
      this.m_Pattern8Control0.Size = new System.Drawing.Size(140, 18);
      this.m_Pattern8Control0.TabIndex = 2;
      this.m_Pattern8Control0.ToolTipRequired = true;
      this.m_Pattern8Control0.ValueChanged += new System.EventHandler<System.EventArgs> ( this.Pattern8Control_ValueChanged);
      // 
      // BitPattern64Control
      // 
      this.AutoScroll = true;
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.m_Pattern8Control7);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.m_Pattern8Control6);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.m_Pattern8Control5);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.m_Pattern8Control4);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.m_Pattern8Control3);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.m_Pattern8Control2);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.m_Pattern8Control1);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.m_Pattern8Control0);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.lblByte7);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.lblByte6);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.lblByte5);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.lblByte4);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.lblByte3);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.lblByte2);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.lblByte1);
      Siemens.Automation.UI.Dpi.DpiAwarenessHelper.AddControl ( this, this.lblByte0);
      this.Margin = new System.Windows.Forms.Padding(0);
      this.Name = "BitPattern64Control";
      this.Size = new System.Drawing.Size(170, 76);
      this.ResumeLayout(false);
    }

    #endregion

  } // class BitPattern64Control
} // namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
