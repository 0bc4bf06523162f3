/*
 * Turns error records from the serialization feedback into their EOM form. Convert is a lazy
 * iterator: each record is mapped only while the caller enumerates, so conversion errors surface
 * at enumeration time, not at the call. Each ErrorInfoEOM gets its error kind from
 * MapErrorKindCurrentToErrorKindEOM, its element type from a switch over the four known values and
 * its extended info from GetExtendedErrorInfo.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Result
{
	internal static class ErrorInfoCurrentToErrorInfoEOM
	{
		private static Interfaces.ExchangeInterface.Result.IExtendedErrorInfoEOM GetExtendedErrorInfo(IExtendedErrorInfo iExtendedErrorInfo)
		{
			ExtendedErrorInfo extendedErrorInfoEOM = null;
			if (iExtendedErrorInfo != null)
			{
				extendedErrorInfoEOM = new ExtendedErrorInfo
				{
					PartUId = iExtendedErrorInfo.PartUId,
					ReferenceUId = iExtendedErrorInfo.ReferenceUId.HasValue ? iExtendedErrorInfo.ReferenceUId : iExtendedErrorInfo.LabelUId,
					WireUId = iExtendedErrorInfo.WireUId,
					ConnectionName = iExtendedErrorInfo.ConnectionName,
					TemplateName = iExtendedErrorInfo.TemplateName,
					TemplateType = iExtendedErrorInfo.TemplateType,
					IdentFactoryResult = iExtendedErrorInfo.IdentFactoryResult
				};

				// The extended info is dropped when it names no connection, part, reference or
				// wire; template name, template type and ident result are not checked, so a record
				// holding only a template name becomes null.
				if (string.IsNullOrEmpty(extendedErrorInfoEOM.ConnectionName)
					&& (extendedErrorInfoEOM.PartUId == null) && (extendedErrorInfoEOM.ReferenceUId == null)
					&& (extendedErrorInfoEOM.WireUId == null))
				{
					extendedErrorInfoEOM = null;
				}
			}
			return extendedErrorInfoEOM;
		}

		private static Interfaces.ExchangeInterface.Result.ElementTypeEOM GetElementType(ElementType oldElementType)
		{
			// The starting value only satisfies definite assignment; each case overwrites it and
			// the default throws.
			Interfaces.ExchangeInterface.Result.ElementTypeEOM elementTypeEOM = Interfaces.ExchangeInterface.Result.ElementTypeEOM.Net;
			switch (oldElementType)
			{
				case ElementType.Net:
					elementTypeEOM = Interfaces.ExchangeInterface.Result.ElementTypeEOM.Net;
					break;
				case ElementType.Part:
					elementTypeEOM = Interfaces.ExchangeInterface.Result.ElementTypeEOM.Part;
					break;
				case ElementType.Reference:
					elementTypeEOM = Interfaces.ExchangeInterface.Result.ElementTypeEOM.Reference;
					break;
				case ElementType.Wire:
					elementTypeEOM = Interfaces.ExchangeInterface.Result.ElementTypeEOM.Wire;
					break;
				// Any element type other than Net, Part, Reference or Wire throws; because Convert
				// is lazy, this happens when the sequence is enumerated.
				default:
					{
						string message = String.Format("Unhandled element type enum value: '{0}'", oldElementType);
						throw new NotImplementedException(message);
					}
			}
			return elementTypeEOM;
		}

		private static Interfaces.ExchangeInterface.Result.ErrorKindEOM GetErrorKind(ErrorKind oldErrorKind)
		{
			return MapErrorKindCurrentToErrorKindEOM.GetErrorKind(oldErrorKind);
		}

		/// <summary>
		/// Convert IEnumerable<IErrorInfo> to IEnumerable<IErrorInfoEOM>
		/// </summary>
		public static IEnumerable<IErrorInfoEOM> Convert(IEnumerable<IErrorInfo> errorInfosCurrent)
		{
			// A null input gives an empty sequence, not an exception.
			if (errorInfosCurrent != null)
			{
				foreach (var errorInfo in errorInfosCurrent)
				{
					yield return new ErrorInfoEOM
					{
						ErrorKind = GetErrorKind(errorInfo.ErrorKind),
						ElementType = GetElementType(errorInfo.ElementType),

						ExtendedErrorInfo = GetExtendedErrorInfo(errorInfo.ExtendedErrorInfo)
					};
				}
			}
		}
	}
}
