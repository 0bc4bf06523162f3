using System;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
    /// This class is the base for all MainMenu controls. It must implement the IResource interface which demands a default constructor. For this reason 
    /// (and only for this reason) we must implement a shared menu control.
    /// </summary>
    [System.ComponentModel.DesignerCategory("None")]
    public class MainMenu : MenuStrip, IResource
    {

        private object                  RenderObj;
        private IResourceGenerator      imenuGenerator = null;
        private string                  internalName = null;
        private Type                    snapInType = null;

        public MainMenu() : base()
        {
            // The renderer comes from the theme manager when the menu is built, so every
            // constructor, including the default one, gets the themed look.
            RenderObj = ThemeManager.IThemeManager.GetRendererObject(this);
        }

        /// <summary>
        /// Only a menu built with a generator can later be released back to it.
        /// </summary>
        public MainMenu(IResourceGenerator menuGenerator) : this()
        {
            imenuGenerator = menuGenerator;
        }

        protected override void Dispose(bool fDisposing)
        {
            base.Dispose(fDisposing);
        }


        #region IResource Members

        public string InternalName
        {
            get
            {
                return internalName;
            }
            set
            {
                internalName = value;
            }
        }

        /**
	     * This function must be called when disposing a MainMenu that was obtained by IResourceGenerator.Create
	     **/
        public void Release()
        {
            // Without a generator, Release does nothing and does not dispose the menu. The caller
            // then has to dispose it.
            if (imenuGenerator != null)
            {
                // The menu is removed from the generator under its name and snap-in type before it
                // is disposed. Changing InternalName or SnapInType after creation can make this
                // removal miss.
                imenuGenerator.Remove(internalName, snapInType);
                Dispose();
            }
        }

        public Type SnapInType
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

        #endregion

        #region IResource Members

        /// <summary>
        /// ID and InternalName read and write the same field.
        /// </summary>
        public string ID
        {
            get
            {
                return internalName;
            }
            set
            {
                internalName = value;
            }
        }

        #endregion

        #region IResource Members

        /// <summary>
        /// Text always returns the internal name, and assigned text is discarded.
        /// </summary>
        override public string Text
        {
            get
            {
                return internalName;
            }
            set
            {

            }
        }
        #endregion

        public Framework.Resources.ResourceType Type
        {
            get
            {
                return ResourceType.MainMenu;
            }
        }
    }
}
