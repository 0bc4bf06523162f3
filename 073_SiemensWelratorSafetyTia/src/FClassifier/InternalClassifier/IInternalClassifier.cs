/*
 * Classifiers that decide domain membership for several subject kinds, each overload returning a
 * ClassifierResult; InternalClassifierType names the kinds as bit flags.
 */
using Siemens.Welrator.Safety.Interfaces;
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier
{
	/// <summary>
	/// Each member is a distinct power of two, so kinds combine with bitwise OR: IecplBlock | Ident
	/// is 0x2 | 0x4 = 0x6, and None (0) is the empty combination.
	/// </summary>
	[Flags]
	internal enum InternalClassifierType
	{
		None = 0x0,
		CardReader = 0x1,
		IecplBlock = 0x2,
		Ident = 0x4,
		FlgObject = 0x8,
		Tag = 0x10,
		CompileUnit = 0x20,
		OamBlock = 0x40,
		OmsBlock = 0x80,
		DeviceItem = 0x100,
		ControllerTarget = 0x200,
		DataBlock = 0x400
	}

	internal interface IInternalClassifier
	{
		ClassifierResult IsInDomain(ICoreObject subject);
		ClassifierResult IsInDomain(IBlock subject);
		ClassifierResult IsInDomain(IIdent subject);
		ClassifierResult IsInDomain(IFLGObject subject);
		ClassifierResult IsInDomain(IBLTag subject);
		ClassifierResult IsInDomain(IOamBlock subject);
		ClassifierResult IsInDomain(Siemens.Automation.OMSPlus.Managed.Object subject);
	}
}
