/*
 * Holds one logged import error: its kind, the element type it concerns and optional extended
 * details. The constructor sets all three, and each can be replaced later through its read-write
 * property.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.ErrorHandling
{
    internal class ErrorInfoEOM : IErrorInfoEOM
	{

		private IExtendedErrorInfoEOM m_ExtendedErrorInfo;

		private ElementTypeEOM m_ElementType;

		private ErrorKindEOM m_ErrorKind;
		
		/// <summary>
		/// The extended info defaults to null, so callers without statement or operand details can
		/// omit it. The object is kept by reference, so later changes to it show through this
		/// error.
		/// </summary>
		public ErrorInfoEOM(ErrorKindEOM errorKind, ElementTypeEOM elementType, IExtendedErrorInfoEOM extendedErrorInfo = null)
		{
			m_ErrorKind = errorKind;
			m_ElementType = elementType;
			m_ExtendedErrorInfo = extendedErrorInfo;
		}

		public ElementTypeEOM ElementType
		{
			get { return m_ElementType; }
			set { m_ElementType = value; }
		}

		public ErrorKindEOM ErrorKind
		{
			get { return m_ErrorKind; }
			set { m_ErrorKind = value; }
		}

		public IExtendedErrorInfoEOM ExtendedErrorInfo
		{
			get { return m_ExtendedErrorInfo; }
			set { m_ExtendedErrorInfo = value; }
		}
	}
}
