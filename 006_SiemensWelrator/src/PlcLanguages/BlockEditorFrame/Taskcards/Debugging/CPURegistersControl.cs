/*
 * Displays register-style debug values in a read-only panel: six text boxes for the Akku, Addr and
 * DB values and nine picture boxes for single status bits. A caller stores an array through
 * DebugValues and then calls UpdateGUI. UpdateGUI reads fixed array indices, writes the formatted
 * OutputString of each text value into its box, and hands each bit value to
 * PictureBoxAccessible.SetDebugValue. That method maps the value to a three-state enum, which
 * picks one of three images from a shared ImageList and is reported to accessibility clients as
 * Checked or Mixed. The constructor builds the controls, attaches tooltips and sets formats, then
 * calls UpdateGUI with no data, so every field starts blank or undefined.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using PLDebug =
    Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Basics = Siemens.Automation.Basics;
using UI = Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    public class CPURegistersControl : UI.UserControl
    {
        #region Members and Properties

        /// <summary>
        /// Holds the array last assigned through DebugValues; null means no data, and UpdateGUI
        /// then blanks every field. Entries are read by fixed index, so a non-null array needs at
        /// least 28 elements, because index 27 is the highest one read.
        /// </summary>
        PLDebug.IDebugValue[] m_DebugValues = null;

        /// <summary>
        /// Contains the components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private UI.TextBox m_Akku1TextBox;

        private UI.Label labelAkku1;

        private UI.Label labelAkku2;

        private UI.TextBox m_Akku2TextBox;

        private UI.Label labelAddr2;

        private UI.TextBox m_Addr2TextBox;

        private UI.Label labelAddr1;

        private UI.TextBox m_Addr1TextBox;

        private UI.Label labelDBReg2;

        private UI.TextBox m_DB2TextBox;

        private UI.Label labelDBReg1;

        private UI.TextBox m_DB1TextBox;

        private UI.Label labelBIE;

        private PictureBoxAccessible m_BIEFlagBox;

        private PictureBoxAccessible m_OVFlagBox;

        private UI.Label labelOV;

        private PictureBoxAccessible m_STAFlagBox;

        private UI.Label labelSTA;

        private PictureBoxAccessible m_VKEFlagBox;

        private UI.Label labelVKE;

        private PictureBoxAccessible m_OSFlagBox;

        private UI.Label labelOS;

        private PictureBoxAccessible m_A0FlagBox;

        private UI.Label labelA0;

        private PictureBoxAccessible m_ERFlagBox;

        private UI.Label labelER;

        private PictureBoxAccessible m_ORFlagBox;

        private UI.Label labelOR;

        private PictureBoxAccessible m_A1FlagBox;

        private UI.Label labelA1;

        private PictureBox pictureBox1;

        private ImageList m_ImageList;

        // Formats for the debug values. There will be no changes in the data coding menu, so
        // we need it only to save the selection.
        private Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format[]
                                            m_Formats =
                new Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format[19];
        #endregion Members and Properties

        #region Construction/Desruction

        /// <summary>
        /// <see cref="CPURegistersControl"/>
        /// </summary>
        public CPURegistersControl()
        {
            // Must run first, because the labels read below and the image list used by the flag
            // boxes are created here.
            InitializeComponent();
            Siemens.Automation.OnlineHelp.TipInfoProvider provider = new Siemens.Automation.OnlineHelp.TipInfoProvider();

            // Each tooltip takes its title from the label text through GetSafeStringValue and
            // pairs it with a help topic string. Each tooltip object is then attached to both the
            // value control and its label, so hovering over either shows the same tip.
            UI.ToolTipInfo tipDB = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelBIE), "oh-hlp:CTPLC/200265");
            UI.ToolTipInfo tipEC = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelOV), "oh-hlp:CTPLC/200266");
            UI.ToolTipInfo tipFC = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelSTA), "oh-hlp:CTPLC/200267");
            UI.ToolTipInfo tipFW = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelA0), "oh-hlp:CTPLC/200260");
            UI.ToolTipInfo tipMT = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelOS), "oh-hlp:CTPLC/200261");
            UI.ToolTipInfo tipQP = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelVKE),"oh-hlp:CTPLC/200259");
            UI.ToolTipInfo tipRI = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelA1),  "oh-hlp:CTPLC/200262");
            UI.ToolTipInfo tipSI = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelOR),  "oh-hlp:CTPLC/200263");
            UI.ToolTipInfo tipBS = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelER),  "oh-hlp:CTPLC/200264");
            UI.ToolTipInfo tipLOAD  = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelAkku1),  "oh-hlp:CTPLC/200253");
            UI.ToolTipInfo tipRLO   = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelAkku2),   "oh-hlp:CTPLC/200254");
            UI.ToolTipInfo tipR     = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelAddr1), "oh-hlp:CTPLC/200255");
            UI.ToolTipInfo tipSEL   = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelAddr2),   "oh-hlp:CTPLC/200256");
            UI.ToolTipInfo tipVKE   = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelDBReg1),   "oh-hlp:CTPLC/200257");
            UI.ToolTipInfo tipEX    = new UI.ToolTipInfo((Basics.MultiLanguageString)GetSafeStringValue(this.labelDBReg2),   "oh-hlp:CTPLC/200258");
            // Carries no text, and it is the only tooltip registered with the provider below.
            UI.ToolTipInfo tipEmpty = new UI.ToolTipInfo();

            tipDB.SetToolTip(m_BIEFlagBox);
            tipDB.SetToolTip(this.labelBIE);

            tipEC.SetToolTip(m_OVFlagBox);
            tipEC.SetToolTip(this.labelOV);

            tipFC.SetToolTip(m_STAFlagBox);
            tipFC.SetToolTip(this.labelSTA);

            tipFW.SetToolTip(m_A0FlagBox);
            tipFW.SetToolTip(this.labelA0);

            tipMT.SetToolTip(m_OSFlagBox);
            tipMT.SetToolTip(this.labelOS);


            tipQP.SetToolTip(m_VKEFlagBox);
            tipQP.SetToolTip(this.labelVKE);

            tipRI.SetToolTip(m_A1FlagBox);
            tipRI.SetToolTip(this.labelA1);

            tipSI.SetToolTip(m_ORFlagBox);
            tipSI.SetToolTip(this.labelOR);

            tipBS.SetToolTip(m_ERFlagBox);
            tipBS.SetToolTip(this.labelER);

            tipLOAD.SetToolTip(m_Akku1TextBox);
            tipLOAD.SetToolTip(this.labelAkku1);

            tipRLO.SetToolTip(m_Akku2TextBox);
            tipRLO.SetToolTip(this.labelAkku2);

            tipR.SetToolTip(m_Addr1TextBox);
            tipR.SetToolTip(this.labelAddr1);

            tipSEL.SetToolTip(m_Addr2TextBox);
            tipSEL.SetToolTip(this.labelAddr2);

            tipVKE.SetToolTip(m_DB1TextBox);
            tipVKE.SetToolTip(this.labelDBReg1);

            tipEX.SetToolTip(m_DB2TextBox);
            tipEX.SetToolTip(this.labelDBReg2);

            provider.Register(tipEmpty);

            // Every slot gets the same format. UpdateGUI assigns slots 4 to 7, 11 and 12 to their
            // debug values before reading the text, so the boxes always show this format.
            for (int i = 0; i < m_Formats.Length; i++)
            {
                m_Formats[i] = Siemens.Welrator.Lang.Platform.DOLExternal.
                    ConstantValueHandling.Format.HexNXY;
            }
            // Runs while m_DebugValues is still null, so the text boxes start empty and each flag
            // box shows the third image of the list.
            UpdateGUI();
        }
        #endregion Construction/Desruction

        #region Helper Methods

        /// <summary>
        /// The setter only stores the reference and does not refresh the display, so call UpdateGUI
        /// afterwards to show new values. The array is not copied, so later changes to its entries
        /// appear on the next UpdateGUI.
        /// </summary>
        public PLDebug.IDebugValue[] DebugValues
        {
            get {return m_DebugValues;}
            set {m_DebugValues = value;}
        }

        /// <summary>
        /// A value is shown only when it exists and has a non-empty OutputString. When it returns
        /// false, UpdateGUI clears the matching box instead of leaving stale text from an earlier
        /// update.
        /// </summary>
        bool CheckDebugValue(PLDebug.IDebugValue value)
        {
            if(value == null) return false;
            if(value.OutputString == null) return false;
            if(value.OutputString.Length == 0) return false;
            return true;
        }

        public void UpdateGUI()
        {
            // Text entries use indices 4, 5, 6, 7, 11 and 12, and flag entries use 19 to 27. Any
            // of these entries may be null: CheckDebugValue filters null for the text boxes, and
            // SetDebugValue treats null as indeterminate.
            if (m_DebugValues != null)
            {
                if (this.CheckDebugValue(m_DebugValues[4]))
                {
                    // The stored format is assigned before OutputString is read, so the text
                    // reflects that format.
                    m_DebugValues[4].OutputFormat = m_Formats[4];
                    m_Akku1TextBox.Text = m_DebugValues[4].OutputString;
                }
                else
                    m_Akku1TextBox.Text = "";

                if (this.CheckDebugValue(m_DebugValues[5]))
                {
                    m_DebugValues[5].OutputFormat = m_Formats[5];
                    m_Akku2TextBox.Text = m_DebugValues[5].OutputString;
                }
                else
                    m_Akku2TextBox.Text = "";

                if (this.CheckDebugValue(m_DebugValues[6]))
                {
                    m_DebugValues[6].OutputFormat = m_Formats[6];
                    m_Addr1TextBox.Text = m_DebugValues[6].OutputString;
                }
                else
                    m_Addr1TextBox.Text = "";

                if (this.CheckDebugValue(m_DebugValues[7]))
                {
                    m_DebugValues[7].OutputFormat = m_Formats[7];
                    m_Addr2TextBox.Text = m_DebugValues[7].OutputString;
                }
                else
                    m_Addr2TextBox.Text = "";

                if (this.CheckDebugValue(m_DebugValues[11]))
                {
                    m_DebugValues[11].OutputFormat = m_Formats[11];
                    m_DB1TextBox.Text = m_DebugValues[11].OutputString;
                }
                else
                    m_DB1TextBox.Text = "";

                if (this.CheckDebugValue(m_DebugValues[12]))
                {
                    m_DebugValues[12].OutputFormat = m_Formats[12];
                    m_DB2TextBox.Text = m_DebugValues[12].OutputString;
                }
                else
                    m_DB2TextBox.Text = "";

                // The index-to-box mapping does not follow the label order; for example, index 20
                // drives the VKE box and index 19 the ER box. Change both sides together when
                // reordering.
                m_BIEFlagBox.SetDebugValue(m_DebugValues[27]);
                m_OVFlagBox.SetDebugValue(m_DebugValues[24]);
                m_A0FlagBox.SetDebugValue(m_DebugValues[25]);
                m_A1FlagBox.SetDebugValue(m_DebugValues[26]);
                m_ERFlagBox.SetDebugValue(m_DebugValues[19]);
                m_ORFlagBox.SetDebugValue(m_DebugValues[22]);
                m_OSFlagBox.SetDebugValue(m_DebugValues[23]);
                m_STAFlagBox.SetDebugValue(m_DebugValues[21]);
                m_VKEFlagBox.SetDebugValue(m_DebugValues[20]);
            }
            else
            {
                m_Akku1TextBox.Text = "";
                m_Akku2TextBox.Text = "";
                m_Addr1TextBox.Text = "";
                m_Addr2TextBox.Text = "";
                m_DB1TextBox.Text = "";
                m_DB2TextBox.Text = "";
                if (m_ImageList.Images.Count >= 2)
                {
                    // Images[2] is the image keyed BitImageUndef in InitializeComponent, the same
                    // one SetImage picks for the Indeterminate state.
                    this.m_A0FlagBox.Image  = this.m_ImageList.Images[2];
                    this.m_A1FlagBox.Image  = this.m_ImageList.Images[2];
                    this.m_BIEFlagBox.Image = this.m_ImageList.Images[2];
                    this.m_ERFlagBox.Image  = this.m_ImageList.Images[2];
                    this.m_ORFlagBox.Image  = this.m_ImageList.Images[2];
                    this.m_OSFlagBox.Image  = this.m_ImageList.Images[2];
                    this.m_OVFlagBox.Image  = this.m_ImageList.Images[2];
                    this.m_STAFlagBox.Image = this.m_ImageList.Images[2];
                    this.m_VKEFlagBox.Image = this.m_ImageList.Images[2];
                }
            }
        }

        /// <summary>
        /// Gets the text of the label, if it exists, "" otherwise
        /// </summary>
        /// <param name="label">the Label</param>
        /// <returns>the display text of the Label</returns>
        private string GetSafeStringValue(UI.Label label)
        {
            // Text is taken from MultiLanguageText when present, otherwise from Text, otherwise
            // the empty string, which is also returned for a null label, so callers never receive
            // null.
            string returnValue = "";

            if (label != null)
            {
                if (label.MultiLanguageText != null)
                {
                    returnValue = label.MultiLanguageText.ToString();
                }
                else
                {
                    if (label.Text != null)
                    {
                        returnValue = label.Text;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components owns the ImageList created with it in InitializeComponent, so disposing
            // the container also disposes the list.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CPURegistersControl));
            this.m_Akku1TextBox = new Siemens.Automation.UI.Controls.TextBox();
            this.labelAkku1 = new Siemens.Automation.UI.Controls.Label();
            this.labelAkku2 = new Siemens.Automation.UI.Controls.Label();
            this.m_Akku2TextBox = new Siemens.Automation.UI.Controls.TextBox();
            this.labelAddr2 = new Siemens.Automation.UI.Controls.Label();
            this.m_Addr2TextBox = new Siemens.Automation.UI.Controls.TextBox();
            this.labelAddr1 = new Siemens.Automation.UI.Controls.Label();
            this.m_Addr1TextBox = new Siemens.Automation.UI.Controls.TextBox();
            this.labelDBReg2 = new Siemens.Automation.UI.Controls.Label();
            this.m_DB2TextBox = new Siemens.Automation.UI.Controls.TextBox();
            this.labelDBReg1 = new Siemens.Automation.UI.Controls.Label();
            this.m_DB1TextBox = new Siemens.Automation.UI.Controls.TextBox();
            this.labelBIE = new Siemens.Automation.UI.Controls.Label();
            this.m_BIEFlagBox = new PictureBoxAccessible();
            this.m_OVFlagBox = new PictureBoxAccessible();
            this.labelOV = new Siemens.Automation.UI.Controls.Label();
            this.m_STAFlagBox = new PictureBoxAccessible();
            this.labelSTA = new Siemens.Automation.UI.Controls.Label();
            this.m_VKEFlagBox = new PictureBoxAccessible();
            this.labelVKE = new Siemens.Automation.UI.Controls.Label();
            this.m_OSFlagBox = new PictureBoxAccessible();
            this.labelOS = new Siemens.Automation.UI.Controls.Label();
            this.m_A0FlagBox = new PictureBoxAccessible();
            this.labelA0 = new Siemens.Automation.UI.Controls.Label();
            this.m_ERFlagBox = new PictureBoxAccessible();
            this.labelER = new Siemens.Automation.UI.Controls.Label();
            this.m_ORFlagBox = new PictureBoxAccessible();
            this.labelOR = new Siemens.Automation.UI.Controls.Label();
            this.m_A1FlagBox = new PictureBoxAccessible();
            this.labelA1 = new Siemens.Automation.UI.Controls.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_ImageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_Akku1TextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Akku2TextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Addr2TextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Addr1TextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DB2TextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DB1TextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_BIEFlagBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_OVFlagBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_STAFlagBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_VKEFlagBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_OSFlagBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_A0FlagBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ERFlagBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ORFlagBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_A1FlagBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ImageList
            // 
            this.m_ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ImageList.ImageStream")));
            this.m_ImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ImageList.Images.SetKeyName(0, "BitImageNotSet.png");
            this.m_ImageList.Images.SetKeyName(1, "BitImageSet.png");
            this.m_ImageList.Images.SetKeyName(2, "BitImageUndef.png");
            // 
            // m_Akku1TextBox
            // 
            this.m_Akku1TextBox.DisplayContextMenu = true;
            resources.ApplyResources(this.m_Akku1TextBox, "m_Akku1TextBox");
            this.m_Akku1TextBox.Name = "m_Akku1TextBox";
            this.m_Akku1TextBox.ReadOnly = true;
            // 
            // labelAkku1
            // 
            resources.ApplyResources(this.labelAkku1, "labelAkku1");
            this.labelAkku1.Name = "labelAkku1";
            // 
            // labelAkku2
            // 
            resources.ApplyResources(this.labelAkku2, "labelAkku2");
            this.labelAkku2.Name = "labelAkku2";
            // 
            // m_Akku2TextBox
            // 
            this.m_Akku2TextBox.DisplayContextMenu = true;
            resources.ApplyResources(this.m_Akku2TextBox, "m_Akku2TextBox");
            this.m_Akku2TextBox.Name = "m_Akku2TextBox";
            this.m_Akku2TextBox.ReadOnly = true;
            // 
            // labelAddr2
            // 
            resources.ApplyResources(this.labelAddr2, "labelAddr2");
            this.labelAddr2.Name = "labelAddr2";
            // 
            // m_Addr2TextBox
            // 
            this.m_Addr2TextBox.DisplayContextMenu = true;
            resources.ApplyResources(this.m_Addr2TextBox, "m_Addr2TextBox");
            this.m_Addr2TextBox.Name = "m_Addr2TextBox";
            this.m_Addr2TextBox.ReadOnly = true;
            // 
            // labelAddr1
            // 
            resources.ApplyResources(this.labelAddr1, "labelAddr1");
            this.labelAddr1.Name = "labelAddr1";
            // 
            // m_Addr1TextBox
            // 
            this.m_Addr1TextBox.DisplayContextMenu = true;
            resources.ApplyResources(this.m_Addr1TextBox, "m_Addr1TextBox");
            this.m_Addr1TextBox.Name = "m_Addr1TextBox";
            this.m_Addr1TextBox.ReadOnly = true;
            // 
            // labelDBReg2
            // 
            resources.ApplyResources(this.labelDBReg2, "labelDBReg2");
            this.labelDBReg2.Name = "labelDBReg2";
            // 
            // m_DB2TextBox
            // 
            this.m_DB2TextBox.DisplayContextMenu = true;
            resources.ApplyResources(this.m_DB2TextBox, "m_DB2TextBox");
            this.m_DB2TextBox.Name = "m_DB2TextBox";
            this.m_DB2TextBox.ReadOnly = true;
            // 
            // labelDBReg1
            // 
            resources.ApplyResources(this.labelDBReg1, "labelDBReg1");
            this.labelDBReg1.Name = "labelDBReg1";
            // 
            // m_DB1TextBox
            // 
            this.m_DB1TextBox.DisplayContextMenu = true;
            resources.ApplyResources(this.m_DB1TextBox, "m_DB1TextBox");
            this.m_DB1TextBox.Name = "m_DB1TextBox";
            this.m_DB1TextBox.ReadOnly = true;
            // 
            // labelBIE
            // 
            resources.ApplyResources(this.labelBIE, "labelBIE");
            this.labelBIE.Name = "labelBIE";
            // 
            // m_BIEFlagBox
            // 
            this.m_BIEFlagBox.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_BIEFlagBox, "m_BIEFlagBox");
            this.m_BIEFlagBox.Name = "m_BIEFlagBox";
            this.m_BIEFlagBox.TabStop = false;
            this.m_BIEFlagBox.SetAccData("BIEFlagBox", m_ImageList);
            // 
            // m_OVFlagBox
            // 
            this.m_OVFlagBox.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_OVFlagBox, "m_OVFlagBox");
            this.m_OVFlagBox.Name = "m_OVFlagBox";
            this.m_OVFlagBox.TabStop = false;
            this.m_OVFlagBox.SetAccData("OVFlagBox", m_ImageList);
            // 
            // labelOV
            // 
            resources.ApplyResources(this.labelOV, "labelOV");
            this.labelOV.Name = "labelOV";
            // 
            // m_STAFlagBox
            // 
            this.m_STAFlagBox.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_STAFlagBox, "m_STAFlagBox");
            this.m_STAFlagBox.Name = "m_STAFlagBox";
            this.m_STAFlagBox.TabStop = false;
            this.m_STAFlagBox.SetAccData("STAFlagBox", m_ImageList);
            // 
            // labelSTA
            // 
            resources.ApplyResources(this.labelSTA, "labelSTA");
            this.labelSTA.Name = "labelSTA";
            // 
            // m_VKEFlagBox
            // 
            this.m_VKEFlagBox.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_VKEFlagBox, "m_VKEFlagBox");
            this.m_VKEFlagBox.Name = "m_VKEFlagBox";
            this.m_VKEFlagBox.TabStop = false;
            this.m_VKEFlagBox.SetAccData("VKEFlagBox", m_ImageList);
            // 
            // labelVKE
            // 
            resources.ApplyResources(this.labelVKE, "labelVKE");
            this.labelVKE.Name = "labelVKE";
            // 
            // m_OSFlagBox
            // 
            this.m_OSFlagBox.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_OSFlagBox, "m_OSFlagBox");
            this.m_OSFlagBox.Name = "m_OSFlagBox";
            this.m_OSFlagBox.TabStop = false;
            this.m_OSFlagBox.SetAccData("OSFlagBox", m_ImageList);
            // 
            // labelOS
            // 
            resources.ApplyResources(this.labelOS, "labelOS");
            this.labelOS.Name = "labelOS";
            // 
            // m_A0FlagBox
            // 
            this.m_A0FlagBox.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_A0FlagBox, "m_A0FlagBox");
            this.m_A0FlagBox.Name = "m_A0FlagBox";
            this.m_A0FlagBox.TabStop = false;
            this.m_A0FlagBox.SetAccData("A0FlagBox",m_ImageList);
            // 
            // labelA0
            // 
            resources.ApplyResources(this.labelA0, "labelA0");
            this.labelA0.Name = "labelA0";
            // 
            // m_ERFlagBox
            // 
            this.m_ERFlagBox.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_ERFlagBox, "m_ERFlagBox");
            this.m_ERFlagBox.Name = "m_ERFlagBox";
            this.m_ERFlagBox.TabStop = false;
            this.m_ERFlagBox.SetAccData("ERFlagBox", m_ImageList);
            // 
            // labelER
            // 
            resources.ApplyResources(this.labelER, "labelER");
            this.labelER.Name = "labelER";
            // 
            // m_ORFlagBox
            // 
            this.m_ORFlagBox.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_ORFlagBox, "m_ORFlagBox");
            this.m_ORFlagBox.Name = "m_ORFlagBox";
            this.m_ORFlagBox.TabStop = false;
            this.m_ORFlagBox.SetAccData("ORFlagBox", m_ImageList);
            // 
            // labelOR
            // 
            resources.ApplyResources(this.labelOR, "labelOR");
            this.labelOR.Name = "labelOR";
            // 
            // m_A1FlagBox
            // 
            this.m_A1FlagBox.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_A1FlagBox, "m_A1FlagBox");
            this.m_A1FlagBox.Name = "m_A1FlagBox";
            this.m_A1FlagBox.TabStop = false;
            this.m_A1FlagBox.SetAccData("A1FlagBox",m_ImageList);
            // 
            // labelA1
            // 
            resources.ApplyResources(this.labelA1, "labelA1");
            this.labelA1.Name = "labelA1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // CPURegistersControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_ERFlagBox);
            this.Controls.Add(this.labelER);
            this.Controls.Add(this.m_ORFlagBox);
            this.Controls.Add(this.labelOR);
            this.Controls.Add(this.m_A1FlagBox);
            this.Controls.Add(this.labelA1);
            this.Controls.Add(this.m_VKEFlagBox);
            this.Controls.Add(this.labelVKE);
            this.Controls.Add(this.m_OSFlagBox);
            this.Controls.Add(this.labelOS);
            this.Controls.Add(this.m_A0FlagBox);
            this.Controls.Add(this.labelA0);
            this.Controls.Add(this.m_STAFlagBox);
            this.Controls.Add(this.labelSTA);
            this.Controls.Add(this.m_OVFlagBox);
            this.Controls.Add(this.labelOV);
            this.Controls.Add(this.m_BIEFlagBox);
            this.Controls.Add(this.labelBIE);
            this.Controls.Add(this.labelDBReg2);
            this.Controls.Add(this.m_DB2TextBox);
            this.Controls.Add(this.labelDBReg1);
            this.Controls.Add(this.m_DB1TextBox);
            this.Controls.Add(this.labelAddr2);
            this.Controls.Add(this.m_Addr2TextBox);
            this.Controls.Add(this.labelAddr1);
            this.Controls.Add(this.m_Addr1TextBox);
            this.Controls.Add(this.labelAkku2);
            this.Controls.Add(this.m_Akku2TextBox);
            this.Controls.Add(this.labelAkku1);
            this.Controls.Add(this.m_Akku1TextBox);
            this.Name = "CPURegistersControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_Akku1TextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Akku2TextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Addr2TextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Addr1TextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DB2TextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DB1TextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_BIEFlagBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_OVFlagBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_STAFlagBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_VKEFlagBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_OSFlagBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_A0FlagBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ERFlagBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ORFlagBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_A1FlagBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion Helper Methods

        #region PictureBoxAccessible

        /// <summary>
        /// Picture box that shows one status bit as one of three images and presents it to
        /// accessibility clients as a three-state check button. Its state changes only through
        /// SetAccData and SetDebugValue, and each of them redraws through SetImage.
        /// </summary>
        private class PictureBoxAccessible : PictureBox, UI.IControlToolTipSupport
        {
            /// <summary>
            /// The description and role are applied in the constructor and describe the box as a
            /// three-state check button.
            /// </summary>
            private const string DefaultAccDescription = "PECheckBox; ThreeState";
            private const AccessibleRole DefaultAccRole = AccessibleRole.CheckButton;
            private const AccessibleStates DefaultAccState = AccessibleStates.Mixed;

            /// <summary>
            /// Starts as Indeterminate, so a box with no data reads as Mixed through
            /// PictureBoxAccessibleObject.
            /// </summary>
            private PictureBoxAccessibleState m_State = PictureBoxAccessibleState.Indeterminate;

            /// <summary>
            /// Shared list from the parent control. Its images must be in enum order (0 not set, 1
            /// set, 2 undefined), because SetImage uses the state value as the index.
            /// </summary>
            private ImageList m_ImageList;

            public PictureBoxAccessibleState State { get { return m_State; } }

            public PictureBoxAccessible()
            {
                this.AccessibleDescription = DefaultAccDescription;
                this.AccessibleRole = DefaultAccRole;
            }

            /// <summary>
            /// Replaces the default accessibility object so that State reports Checked or Mixed
            /// based on m_State.
            /// </summary>
            protected override AccessibleObject CreateAccessibilityInstance()
            {
                return new PictureBoxAccessibleObject(this);
            }

            /// <summary>
            /// Casts the state to its enum value and uses it as the image index: BitNotSet gives 0,
            /// BitSet gives 1 and Indeterminate gives 2. Without a list, or with fewer than two
            /// images, the current image is left unchanged.
            /// </summary>
            private void SetImage(PictureBoxAccessibleState index)
            {
                if (m_ImageList != null && m_ImageList.Images != null
                    && m_ImageList.Images.Count > 1)
                {
                    this.Image = m_ImageList.Images[(int)index];
                }
            }

            /// <summary>
            /// Called from InitializeComponent after the list's image stream is loaded, so the
            /// first SetImage already finds the images. It also resets the state to Indeterminate.
            /// </summary>
            public void SetAccData(string accname, ImageList imagelist)
            {
                this.AccessibleName = accname;
                m_ImageList = imagelist;
                m_State = PictureBoxAccessibleState.Indeterminate;
                SetImage(m_State);
            }

            /// <summary>
            /// Shows a real bit only for a value whose Age is 0; a null value or any other Age
            /// leaves the box indeterminate. With Age 0, RawValueInteger 1 gives BitSet, and every
            /// other number, for example 0 or 2, gives BitNotSet.
            /// </summary>
            public void SetDebugValue(PLDebug.IDebugValue value)
            {
                this.m_State = PictureBoxAccessibleState.Indeterminate;
                // The cast to object forces a reference comparison with null, bypassing any ==
                // operator the value's type may define.
                if (((object)value != null) && (value.Age == 0))
                {
                   if(value.RawValueInteger == 1)
                       this.m_State = PictureBoxAccessibleState.BitSet;
                   else
                       this.m_State = PictureBoxAccessibleState.BitNotSet;
                }
                SetImage(this.m_State);
            }

            public UI.ControlToolTipSupport ControlToolTipSupport { get; set; }
        }

        /// <summary>
        /// Accessibility object that adds the bit state on top of the base control states.
        /// </summary>
        private class PictureBoxAccessibleObject : ControlAccessibleObject
        {
            PictureBoxAccessible m_Ctrl;

            public PictureBoxAccessibleObject(PictureBoxAccessible ctrl)
                : base(ctrl)
            {
                m_Ctrl = ctrl;
            }

            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates states = base.State;
                    // Indeterminate adds Mixed, BitSet adds Checked, and BitNotSet adds neither,
                    // so an unset bit reads as an unchecked button.
                    if (m_Ctrl.State == PictureBoxAccessibleState.Indeterminate)
                    {
                        states = states | AccessibleStates.Mixed;
                    }
                    else if (m_Ctrl.State == PictureBoxAccessibleState.BitSet)
                    {
                        states = states | AccessibleStates.Checked;
                    }
                    return states;
                }
            }
        }

        /// <summary>
        /// The numeric values double as ImageList indices in SetImage, so their order must match
        /// the keys 0, 1 and 2 assigned in InitializeComponent.
        /// </summary>
        private enum PictureBoxAccessibleState
        {
            BitNotSet = 0,
            BitSet,
            Indeterminate
        }

        #endregion PictureBoxAccessible

    }
}
