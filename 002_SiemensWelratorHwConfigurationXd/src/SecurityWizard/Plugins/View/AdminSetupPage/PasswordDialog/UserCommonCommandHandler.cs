using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.UserManagement.Administration;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System.Security;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog
{
	/// <summary>
	/// UserCommonCommandHandler class for creating a new user.
	/// </summary>
	internal class UserCommonCommandHandler : IAddUserCommandHandler
	{
		/// <summary>Common CPU module.</summary>
		private readonly ICoreObject m_CpuCommonModule;

		/// <summary>Cached common command factory.</summary>
		private IHwcnCommonCommandFactory m_CommonCommandFactory;

		/// <summary>The user created by the last command.</summary>
		private IUser m_User;

		/// <summary>
		/// Gets or sets Common command factory.
		/// </summary>
		/// <value>
		/// An instance of the factory that helps in creating common interface command class.
		/// </value>
		public IHwcnCommonCommandFactory CommonCommandFactory
		{
			// Loaded on first use and cached. A failed cast leaves the factory null, so it is
			// retried on the next access.
			get
			{
				return m_CommonCommandFactory ?? (m_CommonCommandFactory = m_CpuCommonModule.GetWorkingContext().DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory", true) as IHwcnCommonCommandFactory);
			}
		}

		/// <summary>
		/// Null until CallSetUserCommand has run; after that it holds the user from the latest
		/// call.
		/// </summary>
		IUser IAddUserCommandHandler.NewUser
		{
			get
			{
				return m_User;
			}
		}

		/// <summary>
		/// Parameterized constructor.
		/// </summary>
		/// <param name="cpuCommonModule">Active CPU module.</param>
		internal UserCommonCommandHandler(ICoreObject cpuCommonModule)
		{
			m_CpuCommonModule = cpuCommonModule;
		}

		/// <summary>
		/// Method for calling common set password command.
		/// </summary>
		/// <param name="coreObject">a core object</param>
		/// <param name="userName">A string user name</param>
		/// <param name="password">Secure string new password</param>
		/// <returns>Returns common command result</returns>
		CommonCommandResult IAddUserCommandHandler.CallSetUserCommand(ICoreObject coreObject, string userName, SecureString password)
		{
			// Each call creates a fresh command from the cached factory.
			var umcUserCommonCommand = CommonCommandFactory.CreateCommand<ICreateUmcUserCommand>();

			umcUserCommonCommand.CreateUmcUserCommandItem(coreObject, userName, password);

			var result = umcUserCommonCommand.Execute();

			// The user is read from the command's arguments even when the result indicates
			// failure. The cast throws if the value is not an IUser.
			m_User = (IUser)umcUserCommonCommand.Arguments["User"];

			return result;
		}
	}
}
