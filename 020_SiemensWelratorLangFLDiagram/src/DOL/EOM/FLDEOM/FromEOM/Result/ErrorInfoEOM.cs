/*
 * Mutable holder for one converted error: kind, element type and an optional extended info.
 * Convert fills it through an object initializer; ExtendedErrorInfo is null when the source had no
 * location details.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Result
{
	internal class ErrorInfoEOM : IErrorInfoEOM
	{
		private Interfaces.ExchangeInterface.Result.ErrorKindEOM m_ErrorKind;
		private Interfaces.ExchangeInterface.Result.ElementTypeEOM m_ElementType;
		private Interfaces.ExchangeInterface.Result.IExtendedErrorInfoEOM m_ExtendedErrorInfo;

		public ErrorInfoEOM()
		{

		}

		public Interfaces.ExchangeInterface.Result.ErrorKindEOM ErrorKind
		{
			get
			{
				return m_ErrorKind;
			}

			set
			{
				m_ErrorKind = value;
			}
		}

		public Interfaces.ExchangeInterface.Result.ElementTypeEOM ElementType
		{
			get
			{
				return m_ElementType;
			}

			set
			{
				m_ElementType = value;
			}
		}

		public Interfaces.ExchangeInterface.Result.IExtendedErrorInfoEOM ExtendedErrorInfo
		{
			get
			{
				return m_ExtendedErrorInfo;
			}

			set
			{
				m_ExtendedErrorInfo = value;
			}
		}
	}
}
