/*
 * Builds an editor access control from editor arguments and turns it into an open mode. If either
 * rights key is present, EditorAccessControl reads the values; otherwise a null object grants
 * write access. Write access is refused only when a defined right other than Granted is present.
 * Missing or Undefined rights allow editing, and a refusal yields the read-only open mode.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.Utilities;
using AccessControlResult = Siemens.Automation.CommonServices.AccessControl.AccessControlResult;
using AccessRight = Siemens.Automation.CommonServices.AccessControl.AccessRight;
using AcpCheckResult = Siemens.Automation.CommonServices.AccessControl.AcpCheckResult;

namespace Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure
{
	public static class AcpSupport
	{
		public static IEditorAccessControl CreateEditorAccessControl(NameObjectCollection arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException(nameof(arguments));
			}

			// Key presence alone selects EditorAccessControl. A value of another type is then
			// ignored as if absent, which grants write access.
			if (arguments.Keys.Contains("CompareAccessRights")
				|| arguments.Keys.Contains("AccessRights"))
			{
				return new EditorAccessControl(arguments);
			}

			return new NullEditorAccessControl();
		}
	}

	internal class EditorAccessControl : IEditorAccessControl
	{
		private readonly AccessControlResult m_AccessControlResult;
		private readonly AcpCheckResult m_AcpCheckResult;
		private readonly bool m_IsCompareMode;

		internal EditorAccessControl(NameObjectCollection arguments)
		{
			// When compare rights are present, compare mode is set and IsWriteAccessGranted
			// ignores the access rights result.
			if (arguments["CompareAccessRights"] is AcpCheckResult acpRight)
			{
				m_AcpCheckResult = acpRight;
				m_IsCompareMode = true;
			}

			if (arguments["AccessRights"] is AccessControlResult accessControlResult)
			{
				m_AccessControlResult = accessControlResult;
			}
		}

		public bool IsWriteAccessGranted()
		{
			if (m_IsCompareMode)
			{
				// Granted gives true, any other defined right gives false, and Undefined falls
				// through to true.
				if (m_AcpCheckResult.AccessRight != AccessRight.Undefined)
				{
					return m_AcpCheckResult.AccessRight == AccessRight.Granted;
				}

				// This gives write permission in case of compare mode
				return true;
			}
			else
			{
				// The null check covers a missing AccessRights entry or a value that is not an
				// AccessControlResult.
				if (m_AccessControlResult != null
				    && m_AccessControlResult.CommandTargetAccessControlResult.Access
				    != AccessRight.Undefined)
				{
					return m_AccessControlResult.CommandTargetAccessControlResult.Access
					       == AccessRight.Granted;
				}

				return true;
			}
		}

		public IOpenMode CreateAcpMode()
		{
			if (IsWriteAccessGranted())
			{
				return new OpenEditable();
			}

			// A refused right gives the read-only mode with an empty descriptor.
			return new AcpReadOnlyOpenMode();
		}
	}

	/// <summary>
	/// Used when neither rights key is given: it always grants write access and opens editable.
	/// </summary>
	internal class NullEditorAccessControl : IEditorAccessControl
	{
		bool IEditorAccessControl.IsWriteAccessGranted()
		{
			return true;
		}

		IOpenMode IEditorAccessControl.CreateAcpMode()
		{
			return new OpenEditable();
		}
	}
}
