/*
 * Declares a browsable node type that adds no members of its own. All of its behaviour comes from
 * BaseOpennessBrowsable, and its only code is a constructor that passes the parent node and
 * working context straight to that base.
 */
using Bitmap = System.Drawing.Bitmap;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame.ModelAccess;
using Siemens.Automation.ObjectFrame.Access;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Automation.ObjectFrame.Factory;
using Siemens.Automation.ObjectFrame.ObjectModel;
using Siemens.Automation.ObjectFrame.MetaModel.Enumeration;
using Siemens.Automation.ObjectFrame.MetaModel;
using Siemens.Automation.Printing.Common.Components;
using Siemens.Automation.Printing.Common.ContentCalculation;
using Siemens.Automation.Printing.Common.ContentCalculation.Implementation;
using Siemens.Automation.Printing.Common.DataServices;
using Siemens.Automation.Printing.Common.DataServices.Base;
using Siemens.Automation.Printing.Common.Format.Base;
using Siemens.Automation.Printing.Common.Functions;
using Siemens.Automation.Printing.Common.Generation;
using Siemens.Automation.Printing.Common.Servers;
using Siemens.Automation.Printing.Common.Servers.Generation;
using Siemens.Automation.Printing.Common.Servers.Implementation;
using Siemens.Automation.Printing.Common.Services.Core.Format;
using Siemens.Automation.Printing.Common.Visualization;
using Siemens.Automation.Printing.Printouts;
using Siemens.Welrator.Safety.Core.Resources;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Model.Safety;
using Siemens.Welrator.Safety.Model.StorageInfos;
using Siemens.Welrator.Safety.Model.Tools;
using Siemens.Welrator.Safety.Model.Tools.Printout;
using Siemens.Welrator.Safety.Openness.Attributes;
using Siemens.Welrator.Safety.Resources.Printing;
using System.Drawing;
using System.Drawing.Imaging;
using ODDomain = Siemens.Welrator.Safety.Model.ODDomain;
using Siemens.Automation.PlugUtils.ModelAccess.AwlEditorPlugIn;
using Siemens.Automation.Basics.TraceLogging;
using Siemens.Automation.ObjectFrame.Exceptions;
using Siemens.Automation.Printing.Common.Domain.PrintoutData;
using Siemens.Automation.PlugUtils.ModelAccess.XRefPlugIn;
using Siemens.Welrator.Safety.Core.Lifecycle;
using Siemens.Welrator.Safety.Model.Language;

namespace Siemens.Welrator.Safety.Openness.Browsable
{
	/// <summary>
	/// Internal, so only code in the same assembly can create it. It overrides nothing, so what it
	/// exposes for browsing is exactly what BaseOpennessBrowsable provides, and any change to that
	/// base class changes this type directly.
	/// </summary>
	internal class SafetyPrintout :
		BaseOpennessBrowsable
	{
		#region Constructors

		/// <summary>
		/// Passes both arguments through unchanged and checks neither of them, so a null parent or
		/// context is handled only as the base constructor handles it. The empty body sets up no
		/// further state.
		/// </summary>
		public SafetyPrintout(IBrowsable parent, IWorkingContext workingContext) : base(parent, workingContext) { }

		#endregion
	}
}
