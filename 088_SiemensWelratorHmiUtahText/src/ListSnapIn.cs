/*
 * Base for a snap-in that edits one HMI list type through a single view descriptor, built from the
 * list type and control type given to the constructor. Edit commands open that view for a list
 * object, or for a text or image range inside such a list, and otherwise fall back to the base.
 * ProvideXml writes a report file whose root element is named after the list type. The root holds
 * a General part, then a Locale part with the language, the folder name and localized captions,
 * then a Lists part in which a subclass writes each folder or item through the abstract methods.
 */
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI;
using Siemens.Welrator.Hmi.Utah.Reports;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System;
using System.Collections;
using System.Resources;
using System.Threading;
using System.Xml;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Class that provides the HMI-internal list.  Derived from SnapInBaseUI.
    /// </summary>
    public abstract class ListSnapIn : SnapInBaseUI, IProvideXml
    {
        /// <summary>
        /// The list type this snap-in serves; it decides which objects the edit command takes and
        /// names the report's root element.
        /// </summary>
        private Type hmiType;
        public ListSnapIn(Type hmiType, Type controlType)
            : base(new[] { new ViewDescriptor(hmiType, controlType, ViewOpenMode.BothAllowed) })
        {
            this.hmiType = hmiType;
        }

        protected override bool DoCommandObjectEdit(object sender, IHmiObject hmiObject)
        {
            // Internal objects are never opened here and are not passed on to the base either.
            if (hmiObject.Internal)
                return false;
            if (hmiObject.HmiType.IsAssignableFrom(hmiType))
            {
                DisplayEditor((ViewDescriptor)viewDescriptors[0], hmiObject.Handle, false);
                return true;
            }

            if (hmiObject.HmiType.IsAssignableFrom(TypeResolver.TextImageRange))
            {
                // A range is handled only when its parent is of the list type: the editor opens
                // for the parent list first, then for the range itself; other ranges go on to the
                // base.
                if (hmiObject.Parent.HmiType.IsAssignableFrom(hmiType))
                {
                    DisplayEditor((ViewDescriptor)viewDescriptors[0], hmiObject.Parent, false);
                    DisplayEditor((ViewDescriptor)viewDescriptors[0], hmiObject.Handle, false);
                    return true;
                }
            }
            // nothing handled: base
            return base.DoCommandObjectEdit(sender, hmiObject);
        }

        #region IProvideXml Members

        /// <summary>
        /// Writes the report XML of the lists and folders given: General, Locale, then the
        /// elements, inside a root named after the list type. A failure while writing is logged
        /// and gives false.
        /// </summary>
        public bool ProvideXml(string fileName, IList hmiObjects)
        {
            // A null encoding makes XmlTextWriter write UTF-8 without an encoding attribute in the
            // declaration.
            XmlTextWriter writer = new XmlTextWriter(fileName, null);
            string imagePath = System.IO.Path.GetDirectoryName(fileName);
            // The folder the report was asked for: the first object when it is a folder.
            IHmiObject first = hmiObjects.Count > 0 ? hmiObjects[0] as IHmiObject : null;
            // Only a folder as the first object names the report's folder; otherwise FolderName
            // gets an empty DN.
            string folderName = (first != null && first.HmiType == TypeResolver.Folder) ? first.Name : string.Empty;
            bool isResultOK = true;
            try
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument(false);
                writer.WriteComment("Report created for " + hmiType.Name);
                writer.WriteStartElement(hmiType.Name);
                WriteXmlGeneral(writer, imagePath);
                WriteXmlLocale(writer, folderName);
                WriteXmlElements(writer, imagePath, hmiObjects);
                writer.WriteEndElement();
            }
            catch (Exception e)
            {
                ErrorService.AddMessageToLogFile(this, e);
                isResultOK = false;
            }
            finally
            {
                // Flushing and closing in finally releases the file on failure as well; the caller
                // then sees only the false result, with the exception in the log.
                writer.Flush();
                writer.Close();
            }
            return isResultOK;
        }

        public string DatasetPattern
        {
            get { return string.Empty; }
        }

        public string PropertySequence
        {
            get { return string.Empty; }
        }

        #endregion

        #region XML Writing

        #region XML Writing Helper Methods

        private void WriteXmlGeneral(XmlTextWriter xmlTextWriter, string imagePath)
        {
            // General
            xmlTextWriter.WriteStartElement("General");
            xmlTextWriter.WriteAttributeString("ImagePath", imagePath);
            xmlTextWriter.WriteEndElement();
        }

        private void WriteXmlLocale(XmlTextWriter xmlTextWriter, string folderName)
        {
            // Language
            xmlTextWriter.WriteStartElement("Locale");
            // The language is the current UI culture, the same culture GetString uses below, so
            // the captions match the stated language.
            xmlTextWriter.WriteAttributeString("Language", System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            //folder name
            xmlTextWriter.WriteStartElement("FolderName");
            xmlTextWriter.WriteAttributeString("DN", folderName);
            xmlTextWriter.WriteEndElement();
            // Resources
            ResourceManager rm = new ResourceManager(GetType());
            string[] resTokens = new string[] {
        "Title",
        "List",
                "Name",
                "ListRange",
                "Comment",
                "RangeValue",
        "EntryHandle",
                "FileName",
                "ImageName",};
            string s = string.Empty;
            foreach (string resToken in resTokens)
            {
                s = string.Empty;
                try
                {
                    // Keys are the token with a Reports. prefix, e.g. Reports.Title; if the lookup
                    // throws, the bare token becomes the caption, so each token still gets an
                    // element such as <Title DN="..."/>.
                    s = rm.GetString("Reports." + resToken);
                }
                catch (SystemException sysexp)
                {
                    ErrorService.AddMessageToLogFile(this, sysexp);
                    s = resToken;
                }
                xmlTextWriter.WriteStartElement(resToken);
                xmlTextWriter.WriteAttributeString("DN", s);
                xmlTextWriter.WriteEndElement();
            }
            xmlTextWriter.WriteEndElement();
        }

        private void WriteXmlElements(XmlTextWriter xmlTextWriter, string imagePath, IList hmiObjects)
        {
            xmlTextWriter.WriteStartElement("Lists");
            foreach (object obj in hmiObjects)
            {
                // Entries that are not HMI objects are skipped silently, and folders are told
                // apart from items only by their type being exactly Folder.
                IHmiObject hmiObject = obj as IHmiObject;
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

        #endregion

        /// <summary>
        /// Subclasses write one folder's or one item's XML inside the Lists element; the image path
        /// is the report file's directory.
        /// </summary>
        public abstract void WriteXmlForFolder(XmlTextWriter xmlTextWriter, string imagePath, IHmiObject hmiObject);
        public abstract void WriteXmlForItem(XmlTextWriter xmlTextWriter, string imagePath, IHmiObject hmiObject);

        #endregion
    }
}
