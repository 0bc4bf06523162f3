using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Reports;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Text.Interfaces;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Snap-in that hosts the image editor and provides images for reports.
    /// </summary>
	[UtahSnapIn]
    [UtahLocal]
    public class ImageSnapIn : Common.UI.SnapInBaseUI.SnapInBaseUI, IProvideXml
	{
		#region Attributes

        /// <summary>
        /// Created on first use from this snap-in's runtime type, so resource lookups resolve
        /// against the assembly and namespace of the actual class.
        /// </summary>
        internal SafeResourceManager SafeResourceManager
        {
            get
            {
                if (safeResourceManager == null)
                {
                    safeResourceManager = new SafeResourceManager(this.GetType());
                }
                return safeResourceManager;
            }
        }

        private Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers.SafeResourceManager safeResourceManager;

        /// <summary>
		/// Needed for creation of text and images.
		/// </summary>
        private ILanguageManager LanguageManager
        {
            // Resolved lazily from ManagerHost on first access and cached; the "as" cast yields
            // null if the host returns another type, and a null result is looked up again on the
            // next access.
            get {
                if (languageManager == null)
                {
                    languageManager = ManagerHost[TypeResolver.TextLanguage] as ILanguageManager;
                }
                return languageManager;
            }
        }        
        private ILanguageManager languageManager;

        private IImageManager ImageManager
        {
            // Same lazy pattern as LanguageManager: the manager is fetched once from ManagerHost
            // and cached, and a null result is retried on the next access.
            get {
                if (imageManager == null)
                {
                    imageManager = ManagerHost[TypeResolver.TextImage] as IImageManager;
                }
                return imageManager;
            }
        }
        private IImageManager imageManager;

        /// <summary>
        /// Set in DoPostEditorCreated; stays null until the editor view exists, so every use in
        /// DoCommand checks it first.
        /// </summary>
        private SplitterView view;
        /// <summary>
        /// Flag indicating that <see cref="DoPostAttach"/> has already been called.
        /// </summary>
        private bool doPostAttachCalled;

        /// <summary>
        /// Reused across WriteLocale calls and cleared before each refill, so one report never
        /// carries languages left over from an earlier report.
        /// </summary>
        private Hashtable hashtable;

		#endregion

        #region Construction

        /// <summary>
        /// Constructor method.
        /// </summary>
        public ImageSnapIn() : 
            base(new ViewDescriptor[] { new ViewDescriptor(TypeResolver.TextImage, typeof(SplitterView), ViewOpenMode.Singleton) })
		{
		}

        #endregion

        /// <summary>
        /// Returns the international name of the object.
        /// </summary>
        /// <param name="systemName">Common system name.</param>
        /// <param name="hmiType">HmiType of the object.</param>
        /// <param name="requestedCase"><see cref="Siemens.Welrator.Hmi.Utah.Common.Base.NameCases"/>.</param>
        /// <returns>International symbolic name.</returns>
        public override string GetInternationalName(string systemName, Type hmiType, NameCases requestedCase)
        {
            // Only the folder name comes from this snap-in's resources; every other case goes to
            // the base implementation.
            if (requestedCase == NameCases.FolderName)
            {
                return GetSnapInResourceString("FolderName");
            }
            return base.GetInternationalName(systemName, hmiType, requestedCase);
        }

        /// <summary>
        /// Returns the international name of the object.
        /// </summary>
        /// <param name="hmiType">HmiType of the object.</param>
        /// <param name="requestedCase"><see cref="Siemens.Welrator.Hmi.Utah.Common.Base.NameCases"/>.</param>
        /// <returns>International symbolic name.</returns>
        public override string GetInternationalName(Type hmiType, NameCases requestedCase)
        {
            // Only the instance name is localized here; all other cases fall back to the base
            // implementation.
            if (requestedCase == NameCases.InstanceName)
            {
                return GetSnapInResourceString("InstanceName");
            }
            return base.GetInternationalName(hmiType, requestedCase);
        }

        /// <summary>
        /// Determine if the an object of <paramref name="hmiType"/> is visible in the selected hmi device. 
        /// Overridden to hide the folder in runtime.
        /// </summary>
        /// <param name="hmiType">The <see cref="Type"/> of object being asked for.</param>
        /// <param name="requestedCase">The case to use when determining visibility.</param>
        /// <returns>False in runtime, otherwise the result of the base call.</returns>
        public override bool IsVisible(Type hmiType, VisibleCases requestedCase)
        {
            // Hides the image folder when the runtime case is asked, whatever the type; every
            // other case is decided by the base.
            if (requestedCase == VisibleCases.Runtime)
            {
                return false;
            }
            return base.IsVisible(hmiType, requestedCase);
        }

        /// <summary>
        /// Perfom the command.
        /// </summary>
        /// <param name="sender">Sending object.</param>
        /// <param name="commandArgs">Command and arguments.</param>
        /// <returns>True if command has been handled, false if base call should be called.</returns>
        protected override bool DoCommand(object sender, CommandArgs commandArgs)
        {
            // Stays false for any command other than "Project.ObjectEdit", so callers let the base
            // handle it.
            bool completed = false;

            if (commandArgs.CommandID == "Project.ObjectEdit")
            {
                // Set the wait symbol.
                Cursor.Current = Cursors.WaitCursor;

                // A command whose ID matches but whose args are not ObjectEditCommandArgs is left
                // unhandled and returns false.
                ObjectEditCommandArgs editCommandArgs = commandArgs as ObjectEditCommandArgs;
                if (editCommandArgs != null)
                {
                    // Explicitly call the DoCommandObjectEdit with the object from command args.
                    completed = DoCommandObjectEdit(sender, editCommandArgs.ObjectToEdit);

                    // The view is only driven for image objects and only once the editor view has
                    // been created; otherwise only the edit result is returned.
                    if (view != null && editCommandArgs.ObjectToEdit.HmiType == TypeResolver.TextImage)
                    {
                        // The sender's type name decides the reaction: the instance view selects
                        // and starts editing, the cross-reference grid only selects, and any other
                        // sender loads the image into the view.
                        if (sender.ToString() == "Siemens.Welrator.Hmi.Utah.Project.InstanceView")
                        {
                            view.SelectObject(editCommandArgs.ObjectToEdit, "");
                            view.DoEdit();
                        }
                        else if (sender.ToString() == "Siemens.Welrator.Hmi.Utah.CrossReference.CrossRefGridView")
                        {
                            view.SelectObject(editCommandArgs.ObjectToEdit, "");
                        }
                        else
                        {
                            // The "as" cast passes null to DoLoad if the object is not an
                            // IHmiImage.
                            view.DoLoad(editCommandArgs.ObjectToEdit as IHmiImage, false);
                        }
                    }
                }
            }

            return completed;
        }

        /// <summary>
        /// Is called after a view has been created and handled by ViewConnection. Stores the created view.
        /// </summary>
        /// <param name="viewDesc">ViewDescriptor that identifies a type of view.</param>
        /// <param name="gridView">Should be either null or an implementation of IGridViewBase</param>
        /// <param name="hmiObjectHandle">The HmiObjectHandle that the view are editing.</param>        
        protected override void DoPostEditorCreated(ViewDescriptor viewDesc, Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI.IGridViewBase gridView, HmiObjectHandle hmiObjectHandle)
        {
            if (gridView != null)
            {
                // The "as" cast leaves view null if the created grid view is not a SplitterView.
                this.view = gridView as SplitterView;
            }
            base.DoPostEditorCreated(viewDesc, gridView, hmiObjectHandle);
        }

        /// <summary>
        /// Is called when the application frame has been completely loaded and the snap-in object
        /// has been attached.
        /// </summary>
        protected override void DoPostAttach()
        {
            // The flag is set on the first call only; later calls do nothing.
            if (!doPostAttachCalled)
            {
                // Set the doPostAttachCalled to true. This indicates that the function has been called. 
                doPostAttachCalled = true; 
            }
        }

        #region IProvideXml Members

        /// <summary>
        /// Provide an Xml dataset based on the HMI objects.
        /// </summary>
        /// <param name="fileName">Full path and filename for the Xml file.</param>
        /// <param name="hmiObjects">An <see cref="ArrayList"/> of HmiObject's to include in the dataset.</param>
        /// <returns>True if fileName contains a valid Xml-file, false otherwise.</returns>
        public bool ProvideXml(string fileName, System.Collections.IList hmiObjects)
        {
            // Created outside the try block, so an invalid path throws to the caller instead of
            // being logged and returning false.
            XmlTextWriter writer = new XmlTextWriter(fileName, null);
            // Passed as the ImagePath attribute and to each image's WriteXml; for a file in the
            // root of a drive this is null.
            string imagePath = Path.GetDirectoryName(fileName);
            bool isResultOK = true;

            // The order General, Locale, Data fixes the element order inside the Images root of
            // the report.
            try
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument(false);

                // root
                writer.WriteComment("Report created for Images");
                writer.WriteStartElement("Images");

                // General
                WriteXmlGeneral(writer, imagePath);

                // Locale
                WriteLocale(writer, imagePath);

                //..and elements of the drilldown
                WriteXmlElements(writer, imagePath, hmiObjects);

                // root
                writer.WriteEndElement();
            }
            catch (Exception e)
            {
                // Any failure while writing is logged and reported as false; the file may still be
                // left partly written.
                ErrorService.AddMessageToLogFile(this, e);
                isResultOK = false;
            }
            finally
            {
                // Flushing and closing in finally releases the file handle even when writing
                // failed part way.
                if (writer != null)
			    {
                    writer.Flush();
                    writer.Close();
			    }
            }
            return isResultOK;
        }

        /// <summary>
        /// Pattern of the data source. Used be Clients to fast create mapping tables.
        /// </summary>
        public string DatasetPattern
        {
            // Both IProvideXml metadata properties return empty strings, so this provider gives no
            // pattern and no sort order.
            get { return string.Empty; }
        }

        /// <summary>
        /// The data from IProvideXml can be sorted in a special order
        /// </summary>
        public string PropertySequence
        {
            get { return string.Empty; }
        }
        #endregion

        /// <summary>
        /// Saves the General-information.
        /// </summary>
        /// <param name="xmlTextWriter">Writer to produce the report file.</param>
        /// <param name="imagePath">Directory where the copy of the images are placed.</param>
        private void WriteXmlGeneral(XmlTextWriter xmlTextWriter, string imagePath)
        {
            xmlTextWriter.WriteStartElement("General", null);
            xmlTextWriter.WriteAttributeString("ImagePath", imagePath);
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the names of the fields in the Ready-Made Reports in the current language.
        /// </summary>
        /// <param name="xmlTextWriter">Writer to produce the report file.</param>
        /// <param name="imagePath">Directory where the copy of the images are placed.</param>
        private void WriteLocale(XmlTextWriter xmlTextWriter, string imagePath)
        {
            xmlTextWriter.WriteStartElement("Locale");

            // Labels take the culture of the calling thread, so the report language follows
            // whichever thread runs the export.
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;
            xmlTextWriter.WriteAttributeString("Language", cultureInfo.Name);

            // Title
            xmlTextWriter.WriteStartElement("Title");
            // Each label falls back to the fixed "..._not_found" string when the resource key is
            // missing.
            xmlTextWriter.WriteAttributeString("DN", SafeResourceManager.GetString("InstanceName", "Images_not_found"));
            xmlTextWriter.WriteEndElement();

            xmlTextWriter.WriteStartElement("DefaultImage");
            xmlTextWriter.WriteAttributeString("DN", SafeResourceManager.GetString("DefaultImage", "Default_Image_not_found"));
            xmlTextWriter.WriteEndElement();

            xmlTextWriter.WriteStartElement("Name");
            xmlTextWriter.WriteAttributeString("DN", SafeResourceManager.GetString("NameCellHelp", "Image_Name_not_found"));
            xmlTextWriter.WriteEndElement();

            // Disposed at the end of the block; only the names and display names copied into the
            // hashtable are used after it.
            using (IHmiObjectCollection languages = LanguageManager.GetLanguages())
            {
                if (hashtable == null)
                {
                    // Sized to the language count so filling it does not need to grow.
                    hashtable = new Hashtable(languages.Count);
                }
                else
                {
                    hashtable.Clear();
                }

                foreach (Object o in languages)
                {
                    if (o != null)
                    {
                        ILanguage language = o as ILanguage;
                        if (language != null)
                        {
                            // Keyed by language name; two languages with the same name would make
                            // Add throw, which ProvideXml logs as a failed export.
                            hashtable.Add(((IHmiObject)language).Name, language.DisplayName);
                        }
                    }
                }
            }
            // Each language becomes a child element named after the language name with its display
            // name in DN; hashtable order is not defined, so the element order can change between
            // runs.
            if (hashtable != null && hashtable.Count > 0)
            {
                IDictionaryEnumerator enumerator = hashtable.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                    {
                        // The language name is used as the element name, so it must be a valid XML
                        // name or the writer throws.
                        xmlTextWriter.WriteStartElement((string)enumerator.Key);
                        xmlTextWriter.WriteAttributeString("DN", (string)enumerator.Value);
                        xmlTextWriter.WriteEndElement();
                    }
                    enumerator.Reset();
                }
            }

            // Closes Locale; the language elements are written even when the list is empty.
            xmlTextWriter.WriteEndElement();	//Locale
        }

        /// <summary>
        /// Writes the <see cref="IHmiImage"/>-objects to the xml
        /// </summary>
        /// <param name="xmlTextWriter">Writer to produce the report file.</param>
        /// <param name="imagePath">Directory where the copy of the images are placed.</param>
        /// <param name="hmiObjects">Objects to write.</param>
        private void WriteXmlElements(XmlTextWriter xmlTextWriter, string imagePath, IList hmiObjects)
        {
            xmlTextWriter.WriteStartElement("Data", null);

            // Folders and single items may both be selected; objects that are not IHmiObject are
            // skipped without error.
            foreach (object o in hmiObjects)
            {
                IHmiObject hmiObject = o as IHmiObject;
                if (hmiObject != null)
                {
                    if (hmiObject.HmiType == TypeResolver.Folder)
                    {
                        WriteXmlForFolder(xmlTextWriter, imagePath, hmiObject);
                    }
                    else
                    {
                        WriteXmlForItem(xmlTextWriter, imagePath, hmiObject);
                    }
                }
            }

            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the each <see cref="IHmiImage"/>-object that is sub element of the folder to the xml
        /// </summary>
        /// <param name="xmlTextWriter">Writer to produce the report file.</param>
        /// <param name="imagePath">Directory where the copy of the images are placed.</param>
        /// <param name="o">The folder object.</param>
        private void WriteXmlForFolder(XmlTextWriter xmlTextWriter, string imagePath, IHmiObject o)
        {
            IHmiFolder folder = o as IHmiFolder;
            // Only a folder named exactly "Images" is expanded; any other folder adds nothing to
            // the report.
            if (folder != null && folder.Name == "Images")
            {
                // Each direct sub-object of image type is written; the cast throws if the
                // collection returns anything else.
                using (IHmiObjectCollection hmiObjectCollection = folder.GetSubHmiObjects(TypeResolver.TextImage))
                {
                    foreach (object hmiObject in hmiObjectCollection)
                    {
                        ((IHmiImage)hmiObject).WriteXml(xmlTextWriter, imagePath);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the <see cref="IHmiImage"/>-object xml if object is single child
        /// </summary>
        /// <param name="xmlTextWriter">Writer to produce the report file.</param>
        /// <param name="imagePath">Directory where the copy of the images are placed.</param>
        /// <param name="hmiObject">The object to write.</param>
        private void WriteXmlForItem(XmlTextWriter xmlTextWriter, string imagePath, IHmiObject hmiObject)
        {
            // Non-image objects are skipped without error.
            IHmiImage image = hmiObject as IHmiImage;
            if (image != null)
            {
                image.WriteXml(xmlTextWriter, imagePath);
            }
        }
    }
}
