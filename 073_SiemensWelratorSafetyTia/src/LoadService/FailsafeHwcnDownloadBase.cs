/*
 * An abstract layer between FailsafeDownloadBase and its concrete subclasses that forwards
 * construction to the base and turns the download-variant-changed callback into a no-op.
 */
using System;
using Siemens.Welrator.Lang;
using Siemens.Welrator.HwCn.Basics.Online;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.Safety.Core;
using Siemens.Automation.Basics;
using Siemens.Welrator.Msgs;
using Siemens.Welrator.Msgs.Interfaces.Event;
using Siemens.Automation.OnlineAccess.OnlineDataAccess;
using System.Security.Cryptography;
using Siemens.Welrator.HW;
using Siemens.Welrator.Safety.Core.Extensions;
using IAppFramework = Siemens.Automation.Basics.IApplicationFramework;
using ITraceCategory = Siemens.Automation.Basics.ITraceCategory;
using Siemens.Welrator.HwCn.Basics.DownloadDialog;
using HwDownload = Siemens.Welrator.HwCn.Basics.DownloadDialog.Download;
using Siemens.Welrator.Safety.Tia;
using Siemens.Welrator.Lang.LoadService;
using Siemens.Welrator.Hwcn.Api;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{/*============================================================================*/
/// <summary>
/// Being abstract, this class is only used through subclasses, which inherit the base download
/// behaviour plus the empty variant-change handler below.
/// </summary>
internal
abstract class FailsafeHwcnDownloadBase : FailsafeDownloadBase
{/*------------------------------------------------------------------------*/

  /// <summary>
  /// Both arguments go to the base constructor unchanged, and no state is added here.
  /// </summary>
  protected
  FailsafeHwcnDownloadBase( ILoadServiceData loadServiceData, IDtoLoadServiceBase dtoLoadServiceBase )
    : base( loadServiceData, dtoLoadServiceBase )
  {
  }


  /// <summary>
  /// The empty body means that variant-change notifications do nothing for every subclass unless it
  /// overrides this handler again.
  /// </summary>
  protected
  override
  void
  LoadMessageChecker_DownloadVariantChangedHandler( object sender, EventArgs e )
  {
  }

}/*------------------------------------------------------------------------*/
}/*============================================================================*/
