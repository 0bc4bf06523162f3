using System;
using System.IO;
using System.Resources;

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI;

using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    public class MenuResource : Resource, IMenuResource
    {
        protected MenuItem menuItem = null;

        #region CTOR

        public MenuResource(string id, ResourceType resType)
            : base(id, resType)
        {

        }

        public MenuResource(string id, ResourceType resType, string descriptionFile)
            : base(id, resType, descriptionFile)
        {

        }

        public MenuResource(string id, ResourceType resType, string descriptionFile,
                            string text, bool enabled,
                            object containedResource,
                            IContext commandContext,
                            CommandArgs commandArgs)
            : base(
             id,
             resType,
             descriptionFile,
             text,
             enabled,
             containedResource,
             commandContext,
             commandArgs)
        {
            menuItem = null;
        }

        #endregion

        #region Public methods

        public override void Release()
        {

        }

        private System.Type snapInType;
        /// <summary>
        /// Overrides the base so the value is kept in a separate field of this class. The base
        /// SnapInType field stays unset.
        /// </summary>
        public override System.Type SnapInType
        {
            get
            {
                return this.snapInType;
            }
            set
            {
                this.snapInType = value;
            }
        }

        /// <summary>
        /// Gets or sets the text of the menu item of this resource.
        /// </summary>
        public override string Text
        {
            // Reads through to menuItem and refreshes the cached text, so it throws until
            // ConnectMenuItem has assigned menuItem (the constructors set it to null).
            get
            {
                this.text = this.menuItem.Text;
                return this.text;
            }
            set
            {
                this.text = value;
                this.menuItem.Text = this.text;
            }
        }

        /// <summary>
        /// Gets or sets the enabled state of the menu item of this resource.
        /// </summary>
        public override bool Enabled
        {
            // Same as Text: the live menuItem state overwrites the cached field, and this throws
            // before ConnectMenuItem.
            get
            {
                this.enabled = this.menuItem.Enabled;
                return this.enabled;
            }
            set
            {
                this.enabled = value;
                this.menuItem.Enabled = this.enabled;
            }
        }

        /// <summary>
        /// No cached field; reads and writes go straight to menuItem.
        /// </summary>
        public bool Checked
        {
            get
            {
                return menuItem.Checked;
            }
            set
            {
                menuItem.Checked = value;
            }
        }

        /// <summary>
        /// This method is used to connect the resource (menu or menu item) to the commands event
        /// handler.It is being used by the shell components, once a menu or menu item was created
        /// during creation of the GUI.
        /// </summary>
        public void ConnectMenuItem()
        {
            // Get the command router from the command context
            if (CommandContext != null)
            {
                this.CommandRouter = CommandContext.GetService(typeof(ICommandRouter)) as ICommandRouter;
            }

            // The contained resource must be a MenuItem. Otherwise the cast gives null and the
            // next line throws.
            this.menuItem = this.resource as MenuItem;

            // Wire the menu click event for command dispatching
            this.menuItem.Click += new EventHandler(MenuEventHandler);
        }

        /// <summary>
        /// This method is the menue items event handler, called when a menu or menu item is clicked
        /// by the user. It dispatches a command to the command router.
        /// </summary>
        /// <param name="sender">Menu object</param>
        /// <param name="args"></param>
        public void MenuEventHandler(object sender, EventArgs args)
        {
            // Clicks are ignored when no router was found, for example when CommandContext was
            // null at connect time.
            if (this.CommandRouter != null)
            {
                this.CommandRouter.DispatchCommand(this, this.CommandArgs);
            }
        }
        #endregion
    }

    /// <summary>
    /// Base resource that stores its values as plain fields. Subclasses such as MenuResource route
    /// Text and Enabled to a live control instead.
    /// </summary>
    public class Resource : IResource
    {
        protected string resID;
        protected ResourceType resType;
        protected string text;
        protected bool enabled;
        protected string descriptionFile;       
        protected object resource;

        protected ICommandRouter router;
        protected CommandArgs commandArgs;
        protected IContext commandContext;
        private System.Type snapinType;

        #region  CTOR

        public Resource()
        {

        }
        /// <summary>
        /// Delegates to the full constructor with empty text, enabled set, and no container,
        /// context or args.
        /// </summary>
        public Resource(string id, ResourceType resType)
            : this(id, resType, null, "", true, null, null, null)
        {
        }
        public Resource(string id, ResourceType resType, string descFile)
            : this(id, resType, descFile, "", true, null, null, null)
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Unique id</param>
        /// <param name="resType">Type of the resource (image, menu, menu item, ...)</param>
        /// <param name="descFile">File that contains visual properties of the referenced resource.</param>
        /// <param name="text">Display text</param>
        /// <param name="enabled">True - enabled, False - disabled</param>
        /// <param name="containedResource">Reference to the object that contains the resource e.g. form or containedResource = canvas for image resource</param>
        public Resource(string id,
                        ResourceType resType,
                        string descFile,
                        string text,
                        bool enabled,
                        object containedResource,
                        IContext commandContext,
                        CommandArgs commandArgs)
        {

            this.resID = id;
            this.resType = resType;
            this.descriptionFile = descFile;
            this.text = text;
            this.resource = containedResource;
            this.commandArgs = commandArgs;
            this.enabled = enabled;
            // The router is always null after construction; it is filled later, for example by
            // MenuResource.ConnectMenuItem.
            this.router = null;
            this.commandContext = commandContext;
        }

        #endregion
        #region Public Methods
        public virtual void Release()
        {
        }

        public virtual System.Type SnapInType
        {
            get
            {
                return this.snapinType;
            }
            set
            {
                this.snapinType = value;
            }
        }
        /// <summary>
        /// Public property to get resource's ID
        /// </summary>
        public string ID
        {
            get
            {
                return this.resID;
            }
        }

        /// <summary>
        /// Public property to get resource's type
        /// </summary>
        public ResourceType Type
        {
            get
            {
                return this.resType;
            }
        }

        /// <summary>
        /// Public property to te display text
        /// </summary>
        public virtual string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        /// <summary>
        /// Enabled property
        /// </summary>
        public virtual bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        /// <summary>
        /// Command's arguments.
        /// </summary>
        public CommandArgs CommandArgs
        {
            get
            {
                return this.commandArgs;
            }
            set
            {
                this.commandArgs = value;
            }
        }

        /// <summary>
        /// Command pipeline this resource is connected to.
        /// </summary>
        public ICommandRouter CommandRouter
        {
            get
            {
                return this.router;
            }
            set
            {
                this.router = value;
            }
        }

        public IContext CommandContext
        {
            get
            {
                return this.commandContext;
            }
            set
            {
                this.commandContext = value;
            }
        }
        #endregion
    }

}
