using System;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Diagnostics;

using Microsoft.Win32;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	public class SmartStartState : ISmartStartState
	{
		#region Constants

		const string SilentModeCmdSwitch = "SILENTMODE";
		const string SmartStartCmdSwitch = "SMARTSTART";
		const string WaitNotificationKey = "SmartStartWaitNotification"; 

		/// <summary>
		/// This is a prefix for the created semaphore file. Following this prefix we find the process id of the 
		/// process who owns the semaphore file. By using this prefix we can detect files that really are semaphore
		/// files (even if the prefix does not guarantee this completely - but it's good enough).
		/// </summary>
		const string SmartStartSemaphoreFileNamePrefix = "HmiESSmartStartSemaphore";

		#endregion


		#region Private Members

		private IConfiguration configService = null;

		private bool isInListeningMode = false;
		private bool isCanceled = false;
		private bool isStartingSilently = false;
		/// <summary>
		/// Keeping this stream open is what holds the semaphore; with DeleteOnClose, closing it
		/// removes the file.
		/// </summary>
		private FileStream semaphoreFileStream = null;
		private string semaphoreFileFullName = null;

		#endregion


		public SmartStartState()
		{
		}

		/// <summary>
		/// Used when the semaphore was created elsewhere; the object starts out already in
		/// silent-start mode.
		/// </summary>
		public SmartStartState(string semaphoreFileFullName, FileStream semaphoreFileStream)
		{
			this.semaphoreFileFullName = semaphoreFileFullName;
			this.semaphoreFileStream = semaphoreFileStream;
			isStartingSilently = true;
		}


		#region ISmartStartState Members

		public void SetWaitNotification()
		{
			try
			{
				using(RegistryKey regKey = Registry.CurrentUser.OpenSubKey(NortaVelConfiguration.RegistryKeyPathNortaVelFlexibleVersionIndependent, true))
				{
					// OpenSubKey returns null when the key is absent; the resulting exception is
					// logged rather than raised.
					regKey.SetValue(WaitNotificationKey, 1, RegistryValueKind.DWord);
				}
			}
			catch(Exception e)
			{
				SmartStartErrorHelper.CheckRethrowGlobalExceptions( e );
				ErrorService.AddMessageToLogFile(this, e);
			}
		}


		public void RemoveWaitNotifcation()
		{
			try
			{
				using(RegistryKey regKey = Registry.CurrentUser.OpenSubKey(NortaVelConfiguration.RegistryKeyPathNortaVelFlexibleVersionIndependent, true))
				{
					// DeleteValue throws when the value is missing; that exception is logged in
					// the same way.
					regKey.DeleteValue(WaitNotificationKey);
				}
			}
			catch(Exception e)
			{
				SmartStartErrorHelper.CheckRethrowGlobalExceptions( e );
				ErrorService.AddMessageToLogFile(this, e);
			}
		}


		public bool IsWaitNotificationSet()
		{
			try
			{
				using(RegistryKey regKey = Registry.CurrentUser.OpenSubKey(NortaVelConfiguration.RegistryKeyPathNortaVelFlexibleVersionIndependent))
				{
					// Only the presence of the value counts, not its content.
					if( regKey.GetValue( WaitNotificationKey ) != null )
					{
						return true;
					}
				}
			}
			catch(Exception e)
			{
				SmartStartErrorHelper.CheckRethrowGlobalExceptions( e );
				ErrorService.AddMessageToLogFile(this, e);
			}
			return false;
		}


		/// <summary>
		/// Attaches the smart start services to IConfiguration and by that
		/// to IProjectLoaderManager
		/// </summary>
		/// <param name="configService">IConfiguration to attach</param>
		public void AttachToConfigService(IConfiguration configService)
		{
			if(configService == null)
			{
				throw new ArgumentNullException("configService", "configService is a null reference");
			}

			if( this.configService != null )
			{
				// An existing config service is dropped before the new one replaces it.
				DetachFromConfigService();
			}

			this.configService = configService;
		}


		/// <summary>
		/// Detaches the smart start services from IConfiguration and by that from the IProject
		/// </summary>
		public void DetachFromConfigService()
		{
			configService = null;
		}


		public bool UseSmartStart()
		{
			bool settings = IsSmartStartPossibleInSettings();
			bool config   = IsSmartStartPossibleInConfiguration();

			return settings && config;
		}


		public bool IsSmartStartPossibleInSettings()
		{
			bool settings = NortaVelConfiguration.NortaVelSettings.EnableSmartStart;

			if(settings)
			{
				using(RegistryKey regKey = Registry.CurrentUser.OpenSubKey(NortaVelConfiguration.RegistryKeyPathNortaVelFlexibleVersionIndependent))
				{
					if (regKey != null)
					{
						// Both the settings flag and a nonzero registry value are needed; a
						// missing value defaults to 0, which means disabled.
						settings = System.Convert.ToUInt32(regKey.GetValue(	NortaVelConfiguration.RegKey_EnableSmartStart, 0)) != 0;
					}
					else
					{
						settings = false;
					}
				}
			}

			// Smart Start shall be disabled if HmiES is run with administrator rights.
			// Though Simulator can be run with administrator rights (necessary for debugging), 
			// HmiES must not be run with administrator rights.
			if(settings && SecurityChecker.IsElevated())
			{
				settings = false;
			}

			return settings;
		}


		public bool IsSmartStartPossibleInConfiguration()
		{
			// Throws if AttachToConfigService has not been called yet.
			return !configService.SilentMode;
		}


		public void RemoveSilentBackgroundStartMarker()
		{
			isStartingSilently = false;
			// The semaphore is released before the switches are removed, so other instances see
			// the file gone at once.
			ReleaseSemaphore();
			configService.OtherArgs.Remove( SilentModeCmdSwitch );
			configService.OtherArgs.Remove( SmartStartCmdSwitch );
		}


		public void SetSilentBackgroundStartMarker()
		{
			isStartingSilently = true;
			SetSemaphore();
		}

		
		public ISmartStartSemaphore SetSemaphore()
		{
			ISmartStartSemaphore semaphore = null;

			try
			{
				semaphoreFileFullName = GetSilentStartSemaphoreFileName();

				// For security reasons we open the file to avoid denial of service attacks!
				semaphoreFileStream = File.Create(semaphoreFileFullName, 1 /*not 0*/, FileOptions.DeleteOnClose);

				semaphore = new FileSemaphore(semaphoreFileFullName);
			}
			catch( Exception e )
			{
				SmartStartErrorHelper.CheckRethrowGlobalExceptions( e );
				AddErrorToLogFile(this, "Cannot set semaphore for smart start. Error: " + e.ToString());
				semaphoreFileFullName = null;
				semaphoreFileStream = null;
			}

			return semaphore;
		}


		/// <summary>
		/// Releases the semaphore.
		/// </summary>
		public void ReleaseSemaphore()
		{
			if( semaphoreFileStream != null )
			{
				semaphoreFileStream.Close();
			}

			// The stream reference is kept after Close; calling this again closes the same stream
			// a second time.
			semaphoreFileFullName = null;
		}



		/// <summary>
		/// Checks if an other HmiES is starting by using the smart start feature.
		/// </summary>
		/// <param name="semaphore">
		/// A reference to the semaphore of the other process that is using SWE at the moment (only valid 
		/// if the function finds another process that uses SWE at the moment).
		/// </param>
		/// <returns>True, if another HmiES is starting by using the smart start feature.</returns>
		public bool IsAnotherProcessStartingSilent(out ISmartStartSemaphore semaphore)
		{
			bool anotherProcessIsRunning = false;
			semaphore = null;

			// Find all files in the current directory that match the filter.
			// It should not happen for more than 2 or 3 processes to be active, so this shouldn't get big.
			string[] semaphoreFiles = Directory.GetFiles( GetSemaphoreDirectory(), SmartStartSemaphoreFileNamePrefix + ".*" );
			if( semaphoreFiles != null && semaphoreFiles.Length != 0)
			{
				// Filter already created the pattern 'SmartStartSemaphoreFileNamePrefix.ProcessID
				// Check if the process with the process id is really one of our running processes
				// to find out if this semaphore is (still) set
				for(int i = 0; i < semaphoreFiles.Length; i++)
				{
					// If the matching semaphore file belongs to our process, do not be confused by it!
					if( String.Compare(semaphoreFiles[i], semaphoreFileFullName, true, CultureInfo.InvariantCulture) != 0)
					{
						// Extract process id. The document says an empty string can happen, too.
						string processIdStr = Path.GetExtension(semaphoreFiles[i]);
						if( processIdStr != null && processIdStr != String.Empty)
						{
							// The string contains left the '.', so we have to remove this part before
							// we use it in the conversion into a numeric value followed by GetProcessById
							// or else the call will fail with a generic exception.
							Process anotherProcess = null;
							try
							{
								if(processIdStr.StartsWith(".", StringComparison.InvariantCulture))
								{
									// Path.GetExtension keeps the leading dot, for example
									// ".1234", and it has to be removed before the number is
									// parsed.
									processIdStr = processIdStr.Substring(1);
								}
								
								// GetProcessById throws for a PID that is not running, so a stale
								// file ends up in the catch block and is only logged.
								anotherProcess = Process.GetProcessById( System.Convert.ToInt32(processIdStr) );
								if( anotherProcess != null )
								{
									// HmiES is also used by NortaVel (C) and NortaVel Professional (P), so we have to check that 
									// we have to do not anything with these products.
									if( anotherProcess.ProcessName == "HmiES" )
									{
										anotherProcessIsRunning = true;
										semaphore = new FileSemaphore(semaphoreFiles[i]);
										break;
									}
									else
									{
										anotherProcess.Dispose();
										anotherProcess = null;
									}
								}
							}
							catch(Exception e)
							{
								SmartStartErrorHelper.CheckRethrowGlobalExceptions( e );
								ErrorService.AddMessageToLogFile(this, e);
							}
							finally
							{
								if( anotherProcess != null )
								{
									anotherProcess.Dispose();
								}
							}
						}
					}
				}
			}

			return anotherProcessIsRunning;
		}


		#endregion


		#region Private Member

		private static string GetSemaphoreDirectory()
		{
			return Path.GetTempPath();
		}


		private static string GetSilentStartSemaphoreFileName()
		{
			string semaphoreFileName = Path.ChangeExtension(SmartStartSemaphoreFileNamePrefix, Process.GetCurrentProcess().Id.ToString());
			return Path.Combine( GetSemaphoreDirectory(), semaphoreFileName );
		}

		#endregion

		#region ISmartStartState Members

		public bool IsInListeningMode
		{
			get
			{
				return isInListeningMode;
			}
			set
			{
				isInListeningMode = value;
			}
		}


		public bool IsCanceled
		{
			get
			{
				return isCanceled;
			}
			set
			{
				isCanceled = value;
			}
		}


		public bool IsStartingSilently
		{
			get
			{
				return isStartingSilently;
			}
		}


		/// <summary>
		/// Parses the command line for "smartstart" argument and sets it according to command line.
		/// </summary>
		/// <param name="args">Arguments of HmiES</param>
		/// <returns>True is found. False if not found.</returns>
		public static bool IsSilentStartInCmdLineParameters(string[] args)
		{
			bool silentStart = false;

			for(int i = 0; i < args.Length; i++)
			{
				string switchName = null;
				if(CommandLineParser.IsSwitchArgument(args[i], out switchName))
				{
					// The switch counts only when a value follows it; the value is parsed with
					// Convert.ToBoolean, so only "true" or "false" are accepted.
					if(switchName != null && switchName != String.Empty && String.Compare(switchName, SmartStartCmdSwitch, true, CultureInfo.InvariantCulture) == 0 && args.Length > (i + 1))
					{
						string switchValue = args[i+1];
						try
						{
							silentStart = System.Convert.ToBoolean(switchValue);
						}
						catch(Exception e)
						{
							SmartStartErrorHelper.CheckRethrowGlobalExceptions( e );
							AddErrorToLogFile(null, "Cannot parse smart start cmd line switch value. Error: " + e.ToString());
							// An unparsable value does not stop the scan, so a later SMARTSTART
							// switch can still set the result.
							continue;
						}

						break;
					}
				}
			}
			
			return silentStart;
		}

		#endregion

		private static void AddErrorToLogFile(object sender, string message)
		{
			MultiLanguageString localizedStr = new MultiLanguageString(message);

			if( sender == null )
			{
				ErrorService.AddMessage(Assembly.GetExecutingAssembly(),
					OutputChannels.Log, 
					0, 
					MessageLevels.ThirdPriorityHint, 
					localizedStr, 
					null, 
					null, 
					null, 
					null);
			}
			else
			{
				ErrorService.AddMessage(sender,
					OutputChannels.Log, 
					0, 
					MessageLevels.ThirdPriorityHint, 
					localizedStr, 
					null, 
					null, 
					null, 
					null,
					null);
			}
		}
	}


	/// <summary>
	/// A helper class that wraps up a file semaphore.
	/// </summary>
	public class FileSemaphore : ISmartStartSemaphore
	{
		private string fileToCheck;

		public FileSemaphore(string fileToCheck)
		{
			if(fileToCheck == null)
			{
				throw new ArgumentNullException("fileToCheck", "fileToCheck is a null reference.");
			}
			else if(fileToCheck == String.Empty)
			{
				throw new ArgumentException("fileToCheck parameter is an empty string.");
			}

			this.fileToCheck = fileToCheck;
		}


		#region ISmartStartSemaphore Members

		public bool IsSet
		{
			get
			{
				return File.Exists(fileToCheck);
			}
		}

		#endregion
	}
}
