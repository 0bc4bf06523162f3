/*
 * A TreeNode subclass that carries an options entry's data. It holds a MultiLanguageString in Tag,
 * that string's resource ID and type name, optional control and binding types with their full
 * names, a parent name and a sort Position. Text comes from the MultiLanguageString's ToString.
 * UpdateMultiLanguageString rebuilds both Tag and Text from the stored ID and type name, and
 * OptionsTree calls it on every culture change. Clone copies the custom fields by hand and brings
 * the text of both nodes in line.
 */
using System;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    public class OptionsTreeNode : TreeNode
    {
        // Control and binding type are needed: e.g. if the binding type is Theme, then the appearance tab is need
        // if the control type is e.g. bitbutton, then the toggle tab is needed 
        private string controlTypeString;
        private string bindingTypeString;
        private System.Type controlType;
        private System.Type bindingType;
        private string multiLanguageIDString;
        private string multiLanguageTypeString;
        /// <summary>
        /// The default matches OptionsTree's root name. Roots get it set explicitly, and child
        /// nodes take it from the constructor argument.
        /// </summary>
        private string parentName = "ToolsOptionsRoot";
        /// <summary>
        /// Not copied by Clone, so a clone starts with no current control.
        /// </summary>
        private System.Windows.Forms.Control currentControl;
        /// <summary>
        /// The sort key used by OptionsTree.GetRightPosition; siblings with equal values stay in
        /// the order they were inserted.
        /// </summary>
        private int position;

        #region ctor

        public OptionsTreeNode()
            : base()
        {
        }


        public OptionsTreeNode(string text)
            : base()
        {
            this.Text = text;
        }

        /// <summary>
        /// mlStringToRemember must be non-null, because its ToString becomes the initial Text. Null
        /// control or binding types are allowed and leave their string forms null.
        /// </summary>
        public OptionsTreeNode(string parentNodeName, MultiLanguageString mlStringToRemember, Type controlType, Type bindingType, int position)
            : this(mlStringToRemember.ToString())
        {
            this.Tag = mlStringToRemember;
            this.controlType = controlType;
            this.bindingType = bindingType;
            this.parentName = parentNodeName;
            this.multiLanguageIDString = mlStringToRemember.ResourceID;
            this.multiLanguageTypeString = mlStringToRemember.TypeFullName;
            this.position = position;

            if (null != this.controlType)
            {
                this.controlTypeString = this.controlType.FullName;
            }
            if (null != this.bindingType)
            {
                this.bindingTypeString = this.bindingType.FullName;
            }
        }

        /// <summary>
        /// Used for root nodes: no control or binding type is set, and parentName keeps its default
        /// until OptionsTree overwrites it.
        /// </summary>
        public OptionsTreeNode(MultiLanguageString mlStringToRemember, int position)
            : this(mlStringToRemember.ToString())
        {
            this.Tag = mlStringToRemember;
            this.multiLanguageIDString = mlStringToRemember.ResourceID;
            this.multiLanguageTypeString = mlStringToRemember.TypeFullName;
            this.position = position;
        }
       
        #endregion ctor

        #region properties
        public int Position
        {
            get { return position; }
            set { position = value; }
        }

        public Control CurrentControl
        {
            get { return this.currentControl; }
            set { this.currentControl = value; }
        }

        public System.Type ControlType
        {
            get { return this.controlType; }
            set { this.controlType = value; }
        }

        public System.Type BindingType
        {
            get { return this.bindingType; }
            set { this.bindingType = value; }
        }

        public string ControlTypeString
        {
            get { return this.controlTypeString; }
            set { this.controlTypeString = value; }
        }

        public string BindingTypeString
        {
            get { return this.bindingTypeString; }
            set { this.bindingTypeString = value; }
        }

        public string ParentName
        {
            get { return this.parentName; }
            set { this.parentName = value; }
        }

        public string MultiLanguageIDString
        {
            get { return this.multiLanguageIDString; }
            set { this.multiLanguageIDString = value; }
        }

        public string MultiLanguageTypeString
        {
            get { return this.multiLanguageTypeString; }
            set { this.multiLanguageTypeString = value; }
        }

        #endregion properties

        static public bool CultureChanged = false;

        #region overriden methodes

        public override object Clone()
        {

            OptionsTreeNode newNode = base.Clone() as OptionsTreeNode;

            // Tag is copied first, because the text sync below reads this node's Tag.
            newNode.Tag = this.Tag;

            // update multilanguage string in case of culture changed because this is a new node created
            // at context butt
            this.IsCultureInSynchWithCurrentUI(newNode);

            // These fields are specific to this class and are copied one by one; any new field
            // must be added here as well, or clones will lose it.
            newNode.ControlType = this.ControlType;
            newNode.BindingType = this.BindingType;
            newNode.ControlTypeString = this.ControlTypeString;
            newNode.BindingTypeString = this.BindingTypeString;
            newNode.ParentName = this.ParentName;
            newNode.MultiLanguageIDString = this.MultiLanguageIDString;
            newNode.MultiLanguageTypeString = this.MultiLanguageTypeString;
            newNode.Position = this.Position;
            
            return newNode;
        }

        #endregion overriden methodes

        /// <summary>
        /// Does nothing unless both the ID and the type name are non-empty. Because there is no
        /// catch, an exception from Resolve skips the update, since the type stays null in finally,
        /// and then propagates to the caller.
        /// </summary>
        internal void UpdateMultiLanguageString()
        {
            if (multiLanguageIDString != null && multiLanguageIDString != string.Empty
                && multiLanguageTypeString != null && multiLanguageTypeString != string.Empty)
            {
                Type multiLanguageType = null;
                try
                {
                    multiLanguageType = Common.Base.TypeResolver.Resolve(multiLanguageTypeString);
                }
                finally
                {
                    if (null != multiLanguageType)
                    {
                        // Replaces Tag with a freshly built string, so later clones and text syncs
                        // read the rebuilt value.
                        MultiLanguageString newString = new MultiLanguageString(multiLanguageIDString, multiLanguageType);
                        if (newString != null)
                        {
                            Tag = newString;
                            this.Text = newString.ToString();
                        }
                    }
                }
            }
        }

        private void IsCultureInSynchWithCurrentUI(OptionsTreeNode newNode)
        {
            // When Tag is missing or is not a MultiLanguageString, the text is first rebuilt from
            // the stored ID and type name and then copied. Otherwise the existing Tag's ToString
            // is written to both the copy and this node, so the two show the same text.
            if (this.Tag == null || !(this.Tag is MultiLanguageString))
            {
                this.UpdateMultiLanguageString();
                newNode.Text = this.Text;
            }
            else
            {
                MultiLanguageString mls = (MultiLanguageString)this.Tag;
                newNode.Text = mls.ToString();
                this.Text = newNode.Text;
            }
        }
    }
}
