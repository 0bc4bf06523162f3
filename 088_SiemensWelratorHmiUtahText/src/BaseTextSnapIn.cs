/*
 * Abstract base for text snap-ins that supplies print data through IProvideXml. ProvideXml writes
 * an XML file whose root element is the view's HMI type name plus "s". Inside the root come one
 * record per printed text object and a Locale block holding the current culture, a title and one
 * element per project language. Along the way it fills a table of language names and display
 * names, which PropertySequence reads afterwards, so PropertySequence lists languages only after
 * ProvideXml has run. DatasetPattern gives the matching path.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Xml;
using System.Globalization;
using System.Text;

using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI;
using Siemens.Welrator.Hmi.Utah.Common.Enumerators;
using Siemens.Welrator.Hmi.Utah.Common.ManagerServices;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Reports;

using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Abstract class which serves as a base snapin for Text Lists & Text Groups
    /// snapins.
    /// </summary>
    public abstract class BaseTextSnapIn : SnapInBaseUI, IProvideXml
    {
        /// <summary>
        /// Maps each project language's Name to its DisplayName. It stays null until the first
        /// ProvideXml call, is rebuilt on every call and is read by PropertySequence.
        /// </summary>
        private Hashtable hashtable = null;


        /// <summary>
        /// Created on first use by the SafeResourceManager property.
        /// </summary>
        private SafeResourceManager safeResMgr = null;

        // constructor
        public BaseTextSnapIn(System.Type hmiType, System.Type viewType)
            : base(hmiType, viewType, ViewOpenMode.ShowReadOnly)
        {

        }

        #region IProvideXml Members

        // command method used for print button command, ctrl+p and little printer button
        // complete scenario passes through snapin view, hmiObjectselection (filter -> hmiobjectmanager)
        // -> xml -> resource -> PrintEngine
        bool IProvideXml.ProvideXml(string fileName, IList objectHandles)
        {
            //project folder to obtain the localized string, 
            // we get parent project folder from selected objects
            // which reflects localized data according to the 
            // current user
            Siemens.Welrator.Hmi.Utah.Project.IHmiFolder fldr = null;
            // A handle is tried as a folder only when exactly one was passed; with none, several,
            // or a single non-folder handle, fldr stays null.
            if (objectHandles != null && 1 == objectHandles.Count)
            {
                fldr = objectHandles[0] as Siemens.Welrator.Hmi.Utah.Project.IHmiFolder;
            }

            //processing
            // we obtain the Hmi object type
            Type hmiType = this.viewDescriptors[0].HmiType;
            // Only the first view descriptor's type is used to find the manager; a manager that is
            // not an ITextManager leads to no output at all.
            IHmiObjectManagerDataAccess locateText = this.ManagerHost[hmiType] as IHmiObjectManagerDataAccess;
            ITextManager txtMgr = locateText as ITextManager;
            if (null != txtMgr)
            {
                try
                {
                    // we create output xml document for resource manager
                    using (TextWriter txtWriter = new StreamWriter(fileName, false))
                    {
                        using (XmlTextWriter xmlTextWriter = new XmlTextWriter(txtWriter))
                        {
                            xmlTextWriter.Formatting = Formatting.Indented;
                            //<root element - the hmi type name - for eg. TextLists>
                            xmlTextWriter.WriteStartElement(hmiType.Name + "s");

                            // we loop the languages within the project 
                            using (IHmiObjectCollection coll = txtMgr.LanguageCollection)
                            {
                                // The table is reused instead of replaced so PropertySequence
                                // keeps reading the same instance; clearing it drops languages
                                // from an earlier call.
                                if (null == this.hashtable)
                                {
                                    this.hashtable = new Hashtable(coll.Count);
                                }
                                else
                                {
                                    this.hashtable.Clear();
                                }
                                foreach (object obj in coll)
                                {
                                    if (null == obj)
                                    {
                                        continue;
                                    }
                                    ILanguage lang = obj as ILanguage;
                                    if (null != lang)
                                    {
                                        // Add throws for a duplicate language Name; that
                                        // ArgumentException is a SystemException, so the catch
                                        // below logs it and the method returns false.
                                        this.hashtable.Add(lang.Name, lang.DisplayName);
                                    }
                                }


                                // we write all objects in the text manager,
                                // if no object is selected
                                IList selectedObjects = null;
                                // The reference language's name is handed to every printed object
                                // as its source language.
                                string sourceLayLang = txtMgr.LanguageManager.ReferenceLanguage.Name;
                                // With no languages found, no object records are written, but the
                                // Locale block below is still produced.
                                if (this.hashtable.Count > 0)
                                {
                                    // When the single handle was a folder, the objects printed are
                                    // those the manager loads through the selector with its
                                    // exclude and non-empty-text filters; otherwise the given
                                    // handles themselves are printed, and null or empty handles
                                    // print nothing.
                                    if (null != fldr)
                                    {
                                        TextMemberSelector textMemberSelector =
                                            new TextMemberSelector(txtMgr.LanguageManager.GetLanguages(),
                                            new ExcludeFilter(true, true, true),
                                             new NonEmptyTextObjectFilter(txtMgr.LanguageManager.GetLanguages()),
                                            null); //actual member name
                                        selectedObjects = DAHelper.LoadObjects(locateText, textMemberSelector);
                                    }
                                    else
                                    {
                                        selectedObjects = objectHandles;
                                    }

                                    if (null != selectedObjects && selectedObjects.Count > 0)
                                    {
                                        foreach (object oneObj in selectedObjects)
                                        {
                                            // Handles that are not IBaseText are skipped.
                                            if (null != oneObj && oneObj is IBaseText)
                                            {
                                                IBaseText baseText = oneObj as IBaseText;
                                                if (null != baseText)
                                                {
                                                    // Each object writes its own XML, receiving the
                                                    // language names as the table's keys.
                                                    baseText.ProvidePrintingXmlData(xmlTextWriter, sourceLayLang, this.hashtable.Keys);
                                                }
                                            }
                                        }// end each display object handle
                                    }
                                }// end if
                            }

                            // we write our local repository data (general)
                            xmlTextWriter.WriteStartElement("Locale");
                            // write current locale language
                            CultureInfo ci = Thread.CurrentThread.CurrentCulture;
                            // This records the current thread culture's name, not a project
                            // language.
                            xmlTextWriter.WriteAttributeString("Language", ci.Name);

                            if (null == fldr)
                            {
                                // Without a selected folder, the title comes from the first system
                                // folder; the manager is expected to implement IHmiObjects here.
                                IList systemFolder = (locateText as IHmiObjects).GetAllSystemFolders();
                                if (null != systemFolder && systemFolder.Count > 0)
                                {
                                    fldr = systemFolder[0] as Siemens.Welrator.Hmi.Utah.Project.IHmiFolder;
                                }
                            }
                            xmlTextWriter.WriteStartElement("Title");
                            // The title falls back to the snap-in resource string FrameTitle when
                            // no folder was found by either route.
                            xmlTextWriter.WriteAttributeString("DN",
                               null != fldr ? fldr.DisplayName
                               : this.SafeResourceManager.GetString("FrameTitle", "Texts"));

                            xmlTextWriter.WriteEndElement();// title

                            // we write out all properties and their translation langs for the
                            // document format
                            if (null != this.hashtable && this.hashtable.Count > 0)
                            {
                                IDictionaryEnumerator it = this.hashtable.GetEnumerator();
                                if (null != it)
                                {
                                    while (it.MoveNext())
                                    {
                                        DictionaryEntry de = (DictionaryEntry)it.Current;
                                        // Each language becomes an element named by its Name with
                                        // its DisplayName in the DN attribute. The table is not
                                        // changed between this loop and PropertySequence, so both
                                        // enumerate the languages in the same order.
                                        xmlTextWriter.WriteStartElement(de.Key as string);
                                        xmlTextWriter.WriteAttributeString("DN", de.Value as string);
                                        xmlTextWriter.WriteEndElement();
                                    }
                                    it.Reset();
                                }
                            }

                            xmlTextWriter.WriteEndElement(); //locale

                            //</root element>
                            xmlTextWriter.WriteEndElement();
                        }// end using XMLtextwriter
                    }// end using textWriter
                }
                catch (System.SystemException sysExp)
                {
                    // Any SystemException while writing, including failure to open fileName, is
                    // logged and reported as false; the using blocks have already closed the
                    // writers by then.
                    TextSnapInDebug.LogException(this, sysExp);
                    return false;
                }
            }//end if

            // True is also returned when nothing was written because no text manager was found.
            return true;
        }

        string IProvideXml.DatasetPattern
        {
            get
            {
                Type hmiType = this.viewDescriptors[0].HmiType;
                return String.Format("{0}s/{0}/*", hmiType.Name);
            }
        }

        string IProvideXml.PropertySequence
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // ReferenceHost always comes first, followed by ";" and each language Name in
                // table order; for languages A and B the result is "ReferenceHost;A;B". Before
                // ProvideXml has filled the table, only "ReferenceHost" is returned.
                sb.Append("ReferenceHost");

                if (null != this.hashtable && this.hashtable.Count > 0)
                {
                    IDictionaryEnumerator it = this.hashtable.GetEnumerator();
                    if (null != it)
                    {
                        while (it.MoveNext())
                        {
                            DictionaryEntry de = (DictionaryEntry)it.Current;
                            sb.AppendFormat(";{0}", de.Key as string);
                        }
                        it.Reset();
                    }
                }//end if
                return sb.ToString();
            }
        }

        #endregion

        internal protected SafeResourceManager SafeResourceManager
        {
            get
            {
                if (null == safeResMgr)
                {
                    // The snap-in's resource manager is wrapped once, on first access, and the
                    // wrapper is reused afterwards.
                    safeResMgr = new SafeResourceManager(this.snapinResourceManager);
                }
                return safeResMgr;
            }
        }

        protected override PreDetachResult DoPreDetach(bool canCloseQuery)
        {
            return base.DoPreDetach(canCloseQuery);
        }
    }
}
