/*
 * Gives applications a single-sign-on front end that passes every call on to a request-processing
 * provider, which is built from the injected factory on first use. Each call runs through
 * InvokeFunction, which turns the five low-level Desktop SSO exception types into
 * ConfigurationException with a matching ErrorCode. Calls that return a Result and are not Success
 * are mapped by ConvertToErrorCode and thrown as ConfigurationException as well. The two events
 * attach handlers straight to the provider's events. Dispose releases the provider only if one was
 * ever created.
 */
using System;
using System.Globalization;
using System.Security;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Common;
using Siemens.UMC.PSLSSO.Client.Exception;
using Siemens.UMC.PSLSSO.Client.Interfaces;
using Siemens.UMC.PSLSSO.Client.ServiceProvider;
using Siemens.UMC.PSLSSO.Client.ServiceProvider.Interfaces;

namespace Siemens.UMC.PSLSSO.Client
{
    internal class DesktopSsoApplication : IDesktopSsoApplication, IDisposable, IDesktopSsoApplicationTest
    {
        /// <summary>
        /// Stays null until the first member that needs the provider runs, so constructing the
        /// application opens nothing, and Dispose must check it before use.
        /// </summary>
        private IRequestProcessingServiceProvider m_RequestProcessingServiceProvider;
        private readonly IServiceFactory m_ServiceFactory;

        private IRequestProcessingServiceProvider RequestProcessingService
        {
            // Creates the provider on first access and reuses it after that, so every call and
            // every event subscription share one provider.
            get { return m_RequestProcessingServiceProvider ?? (m_RequestProcessingServiceProvider = m_ServiceFactory.CreateRequestProcessingServiceProvider()); }
        }

        /// <summary>
        /// The factory is the only dependency and is required; no provider is built here.
        /// </summary>
        internal DesktopSsoApplication(IServiceFactory serviceFactory)
        {
            if (serviceFactory == null)
            {
                throw new ArgumentNullException("serviceFactory");
            }

            m_ServiceFactory = serviceFactory;
        }

        /// <summary>
        /// Password is checked before userName, so when both are missing the exception names
        /// password. An empty userName is also reported as ArgumentNullException.
        /// </summary>
        void IDesktopSsoApplicationTest.CreateSessionByCredentials(string userName, SecureString password)
        {
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentNullException("userName");
            }

            // Exceptions from the call are translated by InvokeFunction first. A returned Result
            // other than Success is then mapped, for example Result.UserLocked becomes a
            // ConfigurationException carrying ErrorCode.UserLocked.
            Result result = InvokeFunction(() => RequestProcessingService.CreateSession(userName, password));

            if (result != Result.Success)
            {
                throw new ConfigurationException(ConvertToErrorCode(result));
            }
        }

        /// <summary>
        /// Nothing is returned, so failure is reported only through the exceptions InvokeFunction
        /// translates.
        /// </summary>
        void IDesktopSsoApplication.Logout()
        {
            InvokeFunction(() =>
            {
                RequestProcessingService.Logout();
            });
        }

        IDesktopSsoSessionInfo IDesktopSsoApplication.GetCurrentUser()
        {
            // The generic InvokeFunction overload is chosen because the lambda returns a value,
            // and the provider's session info is returned as it comes.
            return InvokeFunction(() => RequestProcessingService.GetCurrentUser());
        }

        void IDesktopSsoApplication.TriggerChangeUser(CultureInfo cultureInfo)
        {
            if (cultureInfo == null)
            {
                throw new ArgumentNullException("cultureInfo");
            }

            // Success returns normally; any other Result is thrown as ConfigurationException with
            // the mapped ErrorCode.
            Result result = InvokeFunction(() => RequestProcessingService.TriggerChangeUser(cultureInfo));

            if (result != Result.Success)
            {
                var ssoCreateSessionException = new ConfigurationException(ConvertToErrorCode(result));
                throw ssoCreateSessionException;
            }
        }

        /// <summary>
        /// Same flow as the culture-only overload, but an empty or null userName is rejected before
        /// the provider is reached.
        /// </summary>
        void IDesktopSsoApplication.TriggerChangeUser(CultureInfo cultureInfo, string userName)
        {
            if (cultureInfo == null)
            {
                throw new ArgumentNullException("cultureInfo");
            }

            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentNullException("userName");
            }

            Result result = InvokeFunction(() => RequestProcessingService.TriggerChangeUser(cultureInfo, userName));

            if (result != Result.Success)
            {
                var ssoCreateSessionException = new ConfigurationException(ConvertToErrorCode(result));
                throw ssoCreateSessionException;
            }
        }

        /// <summary>
        /// The handler is not stored here; it is attached to the provider's SessionChanged event,
        /// and adding one creates the provider if it does not exist yet.
        /// </summary>
        event EventHandler IDesktopSsoApplication.SessionUserChanged
        {
            add
            {
                SubscribeToUserChangeNotification(value);
            }
            remove
            {
                UnSubscribeToUserChangeNotification(value);
            }
        }

        event EventHandler IDesktopSsoApplication.ChangeUserUiAborted
        {
            add
            {
                SubscribeToLogonAbortNotification(value);
            }
            remove
            {
                UnSubscribeToLogonAbortNotification(value);
            }
        }

        private void SubscribeToUserChangeNotification(EventHandler eventHandler)
        {
            // Subscribing is wrapped, so any of the five connection exceptions raised while
            // attaching arrive as ConfigurationException.
            InvokeFunction(() =>
            {
                RequestProcessingService.SessionChanged += eventHandler;
            });
        }

        private void UnSubscribeToUserChangeNotification(EventHandler eventHandler)
        {
            // Removal goes straight to the provider without InvokeFunction, so exceptions here
            // surface as thrown.
            RequestProcessingService.SessionChanged -= eventHandler;
        }

        private void SubscribeToLogonAbortNotification(EventHandler eventHandler)
        {
            InvokeFunction(() =>
            {
                RequestProcessingService.LogonAborted += eventHandler;
            });
        }

        private void UnSubscribeToLogonAbortNotification(EventHandler eventHandler)
        {
            RequestProcessingService.LogonAborted -= eventHandler;
        }

        /// <summary>
        /// Exceptions of any type other than the five caught ones pass through unchanged. Each
        /// translation keeps the original message and nests the original exception as the inner
        /// exception.
        /// </summary>
        private static T InvokeFunction<T>(Func<T> function)
        {
            try
            {
                return function();
            }
            catch (DesktopSsoConnectionTimedOutException sSoException)
            {
                throw new ConfigurationException(ErrorCode.NoConnection, sSoException.Message, sSoException);
            }
            catch (DesktopSsoUnauthorizedAccessException sSoException)
            {
                throw new ConfigurationException(ErrorCode.UnauthorizedAccess, sSoException.Message, sSoException);
            }
            catch (DesktopSsoPipeBrokenException sSoException)
            {
                throw new ConfigurationException(ErrorCode.PipeBroken, sSoException.Message, sSoException);
            }
            catch (DesktopSsoNoResponseException sSoException)
            {
                throw new ConfigurationException(ErrorCode.NoResponse, sSoException.Message, sSoException);
            }
            catch (DesktopSsoNoSessionException sSoException)
            {
                throw new ConfigurationException(ErrorCode.NoSession, sSoException.Message, sSoException);
            }
        }

        /// <summary>
        /// The same mapping as the generic overload, for calls with no result. The NoSession case
        /// also writes the message to the console before rethrowing.
        /// </summary>
        private static void InvokeFunction(Action action)
        {
            try
            {
                action();
            }
            catch (DesktopSsoConnectionTimedOutException sSoException)
            {
                throw new ConfigurationException(ErrorCode.NoConnection, sSoException.Message, sSoException);
            }
            catch (DesktopSsoUnauthorizedAccessException sSoException)
            {
                throw new ConfigurationException(ErrorCode.UnauthorizedAccess, sSoException.Message, sSoException);
            }
            catch (DesktopSsoPipeBrokenException sSoException)
            {
                throw new ConfigurationException(ErrorCode.PipeBroken, sSoException.Message, sSoException);
            }
            catch (DesktopSsoNoResponseException sSoException)
            {
                throw new ConfigurationException(ErrorCode.NoResponse, sSoException.Message, sSoException);
            }
            catch (DesktopSsoNoSessionException desktopSsoNoSessionException)
            {
                Console.WriteLine("DesktopSsoApplication : InvokeFunction : DesktopSsoNoSessionException is caught and ConfigurationException is thrown. Exception : {0} ", desktopSsoNoSessionException.Message);
                throw new ConfigurationException(ErrorCode.NoSession, desktopSsoNoSessionException.Message, desktopSsoNoSessionException);
            }
        }

        /// <summary>
        /// Result.Success has no case and would fall into the default branch, which is why callers
        /// call this only after checking for a non-Success result. Names do not always match:
        /// Result.Failed becomes ErrorCode.OperationFailed.
        /// </summary>
        private static ErrorCode ConvertToErrorCode(Result result)
        {
            switch (result)
            {
                case Result.BadParameter:
                    return ErrorCode.BadParameter;
                case Result.UserLocked:
                    return ErrorCode.UserLocked;
                case Result.PasswordExpired:
                    return ErrorCode.PasswordExpired;
                case Result.UserMustChangePassword:
                    return ErrorCode.UserMustChangePassword;
                case Result.AuthenticationFailed:
                    return ErrorCode.AuthenticationFailed;
                case Result.Error:
                    return ErrorCode.Error;
                case Result.Failed:
                    return ErrorCode.OperationFailed;
                default:
                    throw new NotImplementedException(string.Format("The Result '{0}' is not implemented or supported!", result));
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // If no member ever touched the provider, the field is still null and nothing is
                // disposed.
                if (m_RequestProcessingServiceProvider != null)
                {
                    m_RequestProcessingServiceProvider.Dispose();
                }
            }
        }

        #endregion
    }
}
