/*
 * Reads process-image-part information for the address overview. GetCpusPips builds a map from PIP
 * number to description out of two parallel array attributes on supported CPU families.
 * GetRequiedOb finds the OB paired with a row's PIP in a list of PIP/OB pairs. GetCpusPips returns
 * an empty map when its data is absent, and GetRequiedOb returns null when the list is null or no
 * pair matches.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.DomainModel;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    internal class ObAndPipPicker
    {
        internal const string c_ProcessImagePartNumbers = "ProcessImagePartNumbers";

        /// <summary>
        /// Retrieve PIPs from the CPU
        /// </summary>
        /// <param name="cpu">the cpu</param>
        /// <returns>dictionary of PIPs</returns>
        internal static IDictionary<ushort, MultiLanguageString> GetCpusPips(IConfigBase cpu)
        {
            IDictionary<ushort, MultiLanguageString> cpuPipsInformation =
                    new Dictionary<ushort, MultiLanguageString>();

            if (cpu == null)
            {
                return cpuPipsInformation;
            }
            Subtype subtype = Subtype.Get(cpu);

            // Only these CPU families, including any whose subtype text contains Simotion, are
            // read; any other CPU gets an empty map.
            if (Subtype.IsSystem1500(cpu) || Subtype.IsSystem1200(cpu) || Subtype.IsSystem1200G2(cpu) || subtype.ToString().Contains("Simotion") || Subtype.IsWinAC1500(cpu))
            {
                AttributeAccessCode access = new AttributeAccessCode();
                IArrayAccess<uint> pipCollection = cpu.AttributeAccess.GetArrayAttribute<uint>(c_ProcessImagePartNumbers, access, null);
                access.Reset();
                IArrayAccess<string> pipdescriptionCollection = cpu.AttributeAccess.GetArrayAttribute<string>("ProcessImagePartNumberDescriptions", access, null);

                if (pipCollection == null || pipdescriptionCollection == null)
                {
                    return cpuPipsInformation;
                }

                long pipCount = pipCollection.Length;

                // Numbers and descriptions are paired by index, so a length mismatch returns an
                // empty map instead of a partial one.
                if (pipCount != pipdescriptionCollection.Length)
                {
                    return cpuPipsInformation;
                }

                for (int i = 0; i < pipCount; i++)
                {
                    uint tempPipValue;
                    pipCollection.TryGetValue(i, out tempPipValue);
                    // Convert.ToUInt16 throws OverflowException for a value above 65535. When two
                    // entries share a number, the later description overwrites the earlier one.
                    ushort pipValue = Convert.ToUInt16(tempPipValue);

                    string pipDescription;
                    pipdescriptionCollection.TryGetValue(i, out pipDescription);
                    cpuPipsInformation[pipValue] = new MultiLanguageString(pipDescription);
                }
            }
            return cpuPipsInformation;
        }

        /// <summary>
        /// Picks the adapter that holds the row's PIP, reads its value, and returns the OB of the
        /// first pair with that PIP.
        /// </summary>
        internal static IOBInfo GetRequiedOb(IList<PipObItem> obs, IPropertyContainer addressPropertyContainer, IConfigBase configObject)
        {
            IOBInfo ob = null;
            bool isTargetDevice;
            CoreAttributeAccess.AccessCode accessCode = CoreAttributeAccess.GetAttribute(configObject.ConfigObject.CoreObject, "SupportsAddressingByRuntimeIdentifier",
                typeof(IControllerTarget).FullName, out isTargetDevice);
            int pip = 0;
            IPropertyAdapter pipAdapter;
            // The S7Plus adapter is used only when the attribute read returns the default access
            // code and its value is true; otherwise the plain adapter is used.
            if (accessCode == default(CoreAttributeAccess.AccessCode) && isTargetDevice)
            {
                pipAdapter = addressPropertyContainer["ProcessImagePartNumberS7Plus"];
            }
            else
            {
                pipAdapter = addressPropertyContainer["ProcessImagePartNumber"];

            }
            // Without an adapter the PIP stays 0, so a pair for PIP 0 still matches.
            if (pipAdapter != null)
                pip = (int)pipAdapter.PropertyValue;
            if (obs != null)
            {
                foreach (PipObItem pipObItem in obs)
                {
                    // A PIP of 65535 never matches any pair, so such rows get null.
                    if (pipObItem.Pip == pip && pip != 65535)
                    {
                        ob = pipObItem.Ob;
                        break;
                    }
                }
            }
            return ob;
        }
    }
}
