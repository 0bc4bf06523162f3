using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient
{
    /// <summary>
    /// Action Class calculate the SLC
    /// </summary>
    internal abstract class SlcCalculation
    {
        /// <summary>
        /// This folder name is placed under the user's temp path when no export path is given.
        /// </summary>
        private const string s_SlcCytatoDiagDirectoryName = "SLCCytatoDiagnostic";

        internal abstract void ExecuteSlcCalculation(int cytatoAndSlcRunMode, ICheckConsistencyMethodData checkData = null, String exportPathForANP = "", byte filesToGenerate = 31);

        #region Members and properties
        /// <summary>
        /// Gets the controller interface submodule object
        /// </summary>
        protected IConfigBase ControllerInterfaceSubmodule
        {
            get; set;
        }

        /// <summary>
        /// Find the SyncDomain submodule
        /// </summary>
        protected IConfigBase SyncDomain
        {
            get
            {
                // Returns the first linked domain whose PnDomainType is SynchronizationDomain, and
                // null when there are no domains or none matches.
                IConfigObjectCollection domainObjects = this.ControllerInterfaceSubmodule.ConfigObject.LinkAccess.GetObjectCollection((int)DeviceItemData.Domains);
                if (domainObjects != null)
                {
                    foreach (IConfigBase domain in domainObjects)
                    {
                        // A missing PnDomainType attribute reads as 0, which only matches if the
                        // synchronization domain type converts to 0.
                        if (domain.AttributeAccess.GetAnyAttribute<byte>("PnDomainType", new AttributeAccessCode(), 0) == Convert.ToByte(AttributeValues.PnDomainType.SynchronizationDomain))
                        {
                            return domain;
                        }
                    }
                }
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SlcCalculation"/> class
        /// </summary>
        /// <param name="controllerInterfaceSubmodule">Instance of the controllerInterface Submodule</param>
        protected SlcCalculation(IConfigBase controllerInterfaceSubmodule)
        {
            this.ControllerInterfaceSubmodule = controllerInterfaceSubmodule;
        }

        /// <summary>
        /// Generate XML files for input and output xml to troubleshoot SLC calculation
        /// </summary>
        /// <param name="cpuName">CPU name</param>
        /// <param name="suffix">Suffix</param>
        /// <param name="inputXml">Input xml string</param>
        /// <param name="outputXml">Output xml string</param>
        /// <param name="prefix">Prefix</param>
        /// <param name="exportPathForANP">Export path for ANP</param>
        protected void GenerateXmlFiles(string cpuName, string suffix, string inputXml, StringBuilder outputXml, String prefix, String exportPathForANP)
        {
            //Process only if configured to generate the SLC Cytato diagnostic files or if ANP export requested them
            if (!NetworkDebugSettings.IsCytatoSlcDiagnosticsEnabled(this.ControllerInterfaceSubmodule.ConfigObject.CoreObject))
            {
                //Not explicitly activated, but an ANP export path is given
                if (String.IsNullOrEmpty(exportPathForANP))
                {
                    return;
                }
            }

            string folderPath;

            // A given export path takes priority over the temp folder, even when diagnostics are
            // enabled.
            if (!String.IsNullOrEmpty(exportPathForANP))
            {
                folderPath = System.IO.Path.Combine(exportPathForANP);
            }
            else
            {
                folderPath = GetDiagnosticTempPath();
            }

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            // File names are built from the CPU name and the interface name, so invalid characters
            // in either would make the StreamWriter constructor throw.
            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
            // in case cpu name contains one of the invalid filename characters, replace them by underscore
            foreach (var notAllowedChr in invalidFileNameChars)
            {
                // Each invalid character becomes "-", for example "PLC:1" becomes "PLC-1".
                cpuName = cpuName.Replace(notAllowedChr.ToString(System.Globalization.CultureInfo.InvariantCulture), "-");
            }

            var subnetName = this.ControllerInterfaceSubmodule.GetName();// With BPA we need to log into the subnet directory and otherwise the device name gets too long
            foreach (var notAllowedChr in invalidFileNameChars)
            {
                subnetName = subnetName.Replace(notAllowedChr.ToString(System.Globalization.CultureInfo.InvariantCulture), "-");
            }

            // Existing files with the same name are overwritten, since append is false; the name
            // pattern is cpu_subnet_prefix_InputXml plus the suffix.
            using (System.IO.StreamWriter writer = new StreamWriter(Path.Combine(folderPath, string.Format("{0}_{1}_{2}_InputXml{3}.xml", cpuName, subnetName, prefix, suffix)), false, Encoding.UTF8))
            {
                writer.Write(inputXml);
                writer.Flush();
            }
            using (System.IO.StreamWriter writer = new StreamWriter(Path.Combine(folderPath, string.Format("{0}_{1}_{2}_OutputXml{3}.xml", cpuName, subnetName, prefix, suffix)), false, Encoding.UTF8))
            {
                // The output is written in chunks so the whole StringBuilder is never turned into
                // a single string, which keeps large outputs off the large object heap.
                var h = LOHHelper<StringBuilder, StreamWriter>.CreateLOHHelper();
                h.DoActionAvoidingLOH(outputXml, writer, ProcessPartialDataLOHFree, keepKeys: true);

                writer.Flush();
            }
        }

        private String GetDiagnosticTempPath()
        {
            String tmpPath = Path.Combine(Path.GetTempPath(), s_SlcCytatoDiagDirectoryName);
            if (!Directory.Exists(tmpPath))
            {
                Directory.CreateDirectory(tmpPath);
            }
            return tmpPath;
        }

        /// <summary>
        /// Writes one chunk, from index for length characters, of the builder to the writer.
        /// </summary>
        private void ProcessPartialDataLOHFree(StringBuilder suspectObject, int index, int length, System.IO.TextWriter infoObject) => infoObject.Write(suspectObject.ToString(index, length));

        /// <summary>
        /// Writes the complex XML attribute to be sent to the SLC client
        /// </summary>
        /// <param name="compositeAttribute">Instance of the compositeAttribute</param>
        /// <param name="inputDataWriter">InputDataWriter</param>
        protected void WriteComplexXmlAttribute(IEnumerable<ICompositeAttribute> compositeAttribute, XmlWriter inputDataWriter)
        {
            if (compositeAttribute == null)
            {
                throw new PNFunctionsException("WriteComplexXmlElement: compositeAttribute is null");
            }
            if (inputDataWriter == null)
            {
                throw new PNFunctionsException("WriteComplexXmlElement: inputDataWriter is null");
            }
            // Values are written separated by single spaces with no trailing space, so {"a","b"}
            // gives "a b". An empty sequence writes nothing.
            var enumerator = compositeAttribute.GetEnumerator();
            var hasCurrent = enumerator.MoveNext();
            while (hasCurrent)
            {
                inputDataWriter.WriteString(enumerator.Current.Value);
                if (enumerator.MoveNext())
                {
                    inputDataWriter.WriteString(" ");
                }
                else
                {
                    hasCurrent = false;
                }
            }
        }

        /// <summary>
        /// Write complex XML Element 
        /// </summary>
        /// <param name="integerList">Integer list attribute</param>
        /// <param name="inputDataWriter">inputDataWriter</param>
        protected void WriteComplexXmlAttribute(IList<int> integerList, XmlWriter inputDataWriter)
        {
            if (integerList == null)
            {
                throw new PNFunctionsException("WriteComplexXmlElement: integerList is null");
            }
            if (inputDataWriter == null)
            {
                throw new PNFunctionsException("WriteComplexXmlElement: inputDataWriter is null");
            }

            // The count is read once, so the list must not change while it is written; {1,2,3}
            // gives "1 2 3".
            int count = integerList.Count;
            for (int i = 0; i < count; i++)
            {
                inputDataWriter.WriteString(integerList[i].ToString());
                // The separator is skipped after the last item, so there is no trailing space.
                if (i != count - 1)
                {
                    inputDataWriter.WriteString(" ");
                }
            }
        }
    }
}
