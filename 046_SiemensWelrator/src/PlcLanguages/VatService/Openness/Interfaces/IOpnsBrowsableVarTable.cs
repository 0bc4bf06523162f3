/*
 * Combines browsing, service lookup, Openness support and disposal in one contract that also
 * exposes an IVarTableInternal through Table.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.PlcLanguages.Opns;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using System;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces
{
	internal interface IOpnsBrowsableVarTable : IBrowsable, IServiceProvider, IVarTableOpnsSupport, IDisposable
	{
		IVarTableInternal Table { get; }
	}
}
