using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <summary>
    /// This class defines the rules library sub area of KnowledgeBase
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase", IsNullable = false)]
    [GeneratedCode("System.Xml", "2.0.50727.3082")]
    [Serializable]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase")]
    public class FLibraries : EntityBase<FLibraries>, IFailsafeLibKnowledge
    {
        #region Members

        private System.Collections.Generic.List<LibraryType> m_LibraryField; 

        #endregion

        #region Public members

        [System.Xml.Serialization.XmlIgnore()]
        public IEnumerable<Siemens.Welrator.Safety.Interface.KnowHow.IFailsafeLibDescr> Libraries
        {
            get
            {
                List<IFailsafeLibDescr> knowHowLibs = new List<IFailsafeLibDescr>();
                foreach (var library in this.Library)
                {
                    knowHowLibs.Add(library);
                }
                return knowHowLibs;
            }
        }

        public void AddLibsFromOtherKnowledgebase(IEnumerable<IFailsafeLibDescr> libs)
        {
            foreach (var libDescr in libs.OfType<LibraryType>())
            {
                this.Library.Add(libDescr);
            }
        }
         
        /// <summary>
        /// Gets the library elements matching <paramref name="targetFamily"/> and safety system <paramref name="version"/>.
        /// </summary>
        /// <param name="targetFamily"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public List<ILibElementInfo> GetLibElements(string targetFamily, string version)
        {
            List<ILibElementInfo> tempLibElements = new List<ILibElementInfo>();
            if (this.Library != null)
            {
                foreach (var itemLibraryType in this.Library)
                {
                    foreach (var itemLibElementType in itemLibraryType.SystemLibrary)
                    {
                        foreach (var itemTargetType in itemLibElementType.Target)
                        {
                            foreach (var itemPLCT in itemTargetType.Name)
                            {
                                if (targetFamily.Contains(itemPLCT.ToString()) && (itemTargetType.SafetySystem == null || itemTargetType.SafetySystem.Version.Contains(version)))
                                {
                                    if (itemTargetType.S7CODEBLOCK.Any())
                                    {
                                        ILibElementInfo libInfo = new LibElementInfo();
                                        libInfo.TypeGuid = itemLibElementType.TypeGUID;
                                        libInfo.VersionGuid = itemLibElementType.VersionGUID;
                                        tempLibElements.Add(libInfo);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return tempLibElements;
        }

        /// <summary>
        /// Queries failsafe libraries knowledgebase to get versionGUID for provided <paramref name="blockName"/> and FDevice <paramref name="fCpu"/>.
        /// </summary>
        /// <param name="fCpu">FDevice instance</param>
        /// <param name="blockName">FB name</param>
        /// <returns></returns>
        string IFailsafeLibKnowledge.GetVersionGuid(IFCpu fCpu, string blockName)
        {
            // get 'FCpu' safety system version
            string safetySystemVersion = fCpu.FProgramSettings.SafetySystemVersion;
            if (Library != null)
            {
                foreach (LibraryType itemLibraryType in this.Library)
                {
                    foreach (LibElementType itemLibElementType in itemLibraryType.SystemLibrary)
                    {
                        foreach (TargetType itemTargetType in itemLibElementType.Target)
                        {
                            string targetFamily = MapToKnownFamily(((IProgrammableDevice)fCpu).TargetFamily).ToUpper();

                            // check target family (contains: TIA adds more infos to target family items (apart from mapping types we know in old knowledgebase)
                            foreach (PLCT itemPLCT in itemTargetType.Name)
                            {
                                if (targetFamily.Contains(itemPLCT.ToString().ToUpper()))
                                {
                                    // check S7 code blocks for the name we search for - that are compatible with 'knowledgebase entries'
                                    foreach (S7CODEBLOCKType itemS7CODEBLOCKType in itemTargetType.S7CODEBLOCK)
                                    {
                                        if (itemS7CODEBLOCKType.Name == blockName &&
                                            CompliesToSafetySystem(itemTargetType.SafetySystem, safetySystemVersion))
                                        {
                                            return (itemLibElementType.VersionGUID);
                                        }
                                    }

                                    break;                      // we found the 'right' target family - no need for searching others
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        private bool CompliesToSafetySystem(SafetySystem supportedSafetySystemVersion, string safetySystemVersion)
        {
            if (supportedSafetySystemVersion == null || string.IsNullOrEmpty(safetySystemVersion))
            {
                return true;
            }

            return supportedSafetySystemVersion.Version.Contains(safetySystemVersion);
        }

        private static string MapToKnownFamily(string value)
        {
            if (value.ToUpper() == "ET200S.CPU" || value.ToUpper() == "ET200PRO.CPU")
            {
                value = "S7300";
            }
            else if (value.ToUpper() == "ET200SP.CPU" || value.ToUpper() == "ET200MP.CPU" || value.ToUpper() == "PC.CPU.WINAC1500")
            {
                value = "S71500";
            }

            return value;
        }

        #endregion

        #region Serialized Members

        [System.Xml.Serialization.XmlElementAttribute("Library")]
        public System.Collections.Generic.List<LibraryType> Library {
            get {
                if ((this.m_LibraryField == null)) {
                    this.m_LibraryField = new System.Collections.Generic.List<LibraryType>();
                }
                return this.m_LibraryField;
            }
            set {
                this.m_LibraryField = value;
            }
        }

        #endregion
    }
}
