using System;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.Rse.Logic.Services;

namespace Siemens.Welrator.RSE.Logic.SystemFunctions
{
	/// <summary>
	///     Class PrintingManagerV12.
	/// </summary>
	public class PrintingManagerV12 : PrintingManager
	{
		#region Instance fields

		/// <summary>
		///     The m_ printing data
		/// </summary>
		private IPrintingData m_PrintingData;

		/// <summary>
		///     The m_printing mode
		/// </summary>
		private string m_printingMode;

		/// <summary>
		///     Indicates whether this instance has been disposed
		/// </summary>
		private bool disposed;

		/// <summary>
		///     The sort index of the printed section
		/// </summary>
		private int pvcLevel;

		#endregion

		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="PrintingManagerV12" /> class.
		/// </summary>
		/// <param name="printItem">The print item.</param>
		/// <param name="methodData">The method data.</param>
		/// <param name="cpuCoreObject">The cpu core object.</param>
		/// <param name="serviceProvider">The service provider.</param>
		/// <param name="workingContext">The working context.</param>
		/// <exception cref="ArgumentNullException">
		///     printItem
		///     or
		///     methodData
		///     or
		///     cpuCoreObject
		///     or
		///     serviceProvider
		///     or
		///     workingContext
		/// </exception>
		public PrintingManagerV12(
			IActionDataPrintItem printItem,
			IMethodData methodData,
			IRSECoreObject cpuCoreObject,
			IServiceProvider serviceProvider,
			IWorkingContext workingContext) :
			base(printItem, cpuCoreObject, serviceProvider, workingContext)
		{
			if (printItem == null)
			{
				throw new ArgumentNullException("printItem");
			}

			if (methodData == null)
			{
				throw new ArgumentNullException("methodData");
			}

			if (cpuCoreObject == null)
			{
				throw new ArgumentNullException("cpuCoreObject");
			}

			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}

			if (workingContext == null)
			{
				throw new ArgumentNullException("workingContext");
			}

			// The section, sort index and print mode come from named method arguments; a missing
			// "SectionSortIndex" makes the unboxing cast throw, and a missing or non-section
			// "PrintSection" leaves printingSection null so the next line throws.
			var printingSection = methodData.Arguments["PrintSection"] as IPrintingSection;

			m_PrintingData = printingSection.PrintingData;
			pvcLevel = (int)methodData.Arguments["SectionSortIndex"];

			// The anchor is removed at the same sort index that the general sub-section is later
			// added under, so both use pvcLevel.
			RemoveAnchor(printingSection, cRseStringFromResx, pvcLevel);

			// Any value other than the exact string "Full", including null when the argument is
			// absent or not a string, makes BuildPrintingStructure print nothing.
			m_printingMode = methodData.Arguments["PrintMode"] as string;
		}

		/// <summary>
		///     Initializes a new instance of the <see cref="PrintingManagerV12" /> class.
		/// </summary>
		/// <param name="printItem">The print item.</param>
		/// <param name="methodData">The method data.</param>
		/// <param name="coreObject">The core object.</param>
		/// <param name="serviceProvider">The service provider.</param>
		/// <param name="workingContext">The working context.</param>
		/// <exception cref="ArgumentNullException">
		///     printItem
		///     or
		///     methodData
		///     or
		///     coreObject
		///     or
		///     serviceProvider
		///     or
		///     workingContext
		/// </exception>
		public PrintingManagerV12(
			IActionDataPrintItem printItem,
			IMethodData methodData,
			object coreObject,
			IServiceProvider serviceProvider,
			IWorkingContext workingContext) :
			base(printItem, new RSECoreObject((ICoreObject)coreObject), serviceProvider, workingContext)
		{
			if (printItem == null)
			{
				throw new ArgumentNullException("printItem");
			}

			if (methodData == null)
			{
				throw new ArgumentNullException("methodData");
			}

			if (coreObject == null)
			{
				throw new ArgumentNullException("coreObject");
			}

			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}

			if (workingContext == null)
			{
				throw new ArgumentNullException("workingContext");
			}

			// Same argument lookup as the other constructor; this overload differs only in
			// wrapping the raw core object in an RSECoreObject before the base call.
			var printingSection = methodData.Arguments["PrintSection"] as IPrintingSection;

			m_PrintingData = printingSection.PrintingData;
			pvcLevel = (int)methodData.Arguments["SectionSortIndex"];

			RemoveAnchor(printingSection, cRseStringFromResx, pvcLevel);

			m_printingMode = methodData.Arguments["PrintMode"] as string;
		}

		#endregion

		#region Instance properties

		/// <summary>
		///     Gets a value indicating whether this instance is firmware greater equal2dot5.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is firmware greater equal2dot5; otherwise, <c>false</c>.
		/// </value>
		private bool IsFirmwareGreaterEqual2dot5
		{
			get
			{
				// Stays false when there is no core object or the version text does not parse as
				// an en-US number.
				bool isGreaterEqual = false;

				var cpuCoreObject = CpuCoreObject.TheObject as ICoreObject;
				double fwVersion;

				// Substring(1) drops the first character of the firmware string before parsing, so
				// a value shaped like a letter followed by "2.5" parses as 2.5; an empty version
				// string makes Substring throw rather than return false.
				if (cpuCoreObject != null && double.TryParse(GetFwVersion(cpuCoreObject).Substring(1), NumberStyles.Float, new CultureInfo("en-US"), out fwVersion))
				{
					if (fwVersion >= 2.5)
					{
						isGreaterEqual = true;
					}
				}
				return isGreaterEqual;
			}
		}

		#endregion

		#region Instance Methods

		/// <summary>
		/// Builds the printing structure.
		/// </summary>
		public override void BuildPrintingStructure()
		{
			// Only the full print mode produces this section; every other mode leaves the
			// documentation untouched.
			if (m_printingMode != "Full")
			{
				return;
			}

			var rsePrintingSection = new RsePrintingSection(m_PrintingData, "ReportSystemErrors", cRseStringFromResx, 0, PrintingSectionStyle.Collapsed, 100, PrintItem);

			if (rsePrintingSection == null)
			{
				return;
			}

			if (rsePrintingSection.PrintingSection == null)
			{
				return;
			}

			// A section that was already serialized is not rebuilt, so a second call does not add
			// duplicate entries.
			if (rsePrintingSection.PrintingSection.IsSerialized)
			{
				return;
			}

			var rsePrintingSectionGeneral = rsePrintingSection.AddSubSection(cRSE1GeneralSectionId, cGeneralSettingsStringFromResx, pvcLevel,
																			 PrintingSectionStyle.Collapsed, 100, PrintItem);

			var enableRseProperty = RsePropertyContainer["EnableRse"];

			// With the property missing or set to false, only the enable flag is printed and the
			// diagnostic parts are skipped; the section is still serialized so the disabled state
			// appears in the output.
			if (enableRseProperty == null || (bool)enableRseProperty.PropertyValue == false)
			{
				// When the property is missing there is no value to print, so SetProperty is skipped.
				if (enableRseProperty != null)
				{
					rsePrintingSectionGeneral.SetProperty("RseEnableRse", enableRseProperty, "", 1, false, 100);
				}
				rsePrintingSection.Serialize();

				return;
			}

			rsePrintingSectionGeneral.SetProperty("RseEnableRse", RsePropertyContainer["EnableRse"], "", 1, false, 100);

			// The order between the two methods below is important. MSG IDs of the PLC System Diagnostic Events must me resolved before the diagnostic messages/cases of the PLC are printed.
			PrintRseDiagnosticSupport(rsePrintingSection, pvcLevel);
			// Must stay after PrintRseDiagnosticSupport, as the existing comment above explains.
			PrintRseDiagnosticBlocks(rsePrintingSection, pvcLevel);

			// Serialize is the last step; entries added afterwards are not part of the serialized
			// output.
			rsePrintingSection.Serialize();
		}

		/// <summary>
		///     Gets the firmware version.
		/// </summary>
		/// <param name="mPlcCoreObject">The cpu core object.</param>
		/// <returns>The firmware version.</returns>
		private static string GetFwVersion(ICoreObject mPlcCoreObject)
		{
			// Returns an empty string when there is no core object or no device item data, which
			// callers must handle before taking substrings.
			string _fwVersion = "";

			IDeviceItemData deviceItemData = null;

			if (mPlcCoreObject != null)
			{
				deviceItemData = mPlcCoreObject.GetAttributeSet(typeof (IDeviceItemData)) as IDeviceItemData;
			}

			if (deviceItemData != null)
			{
				_fwVersion = deviceItemData.FwVersion;
			}

			return _fwVersion;
		}

		/// <summary>
		///     Disposes the specified disposing.
		/// </summary>
		/// <param name="disposing">if set to <c>true</c> [disposing].</param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				// Releasing the references only once and only on explicit disposal; the base class
				// is disposed every time through the finally block.
				if (!disposed)
				{
					if (disposing)
					{
						m_PrintingData = null;
						m_printingMode = null;
					}
				}

				disposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#endregion
	}
}
