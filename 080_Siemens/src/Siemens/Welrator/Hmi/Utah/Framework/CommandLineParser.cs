/*
 * Turns the process argument array into typed startup settings. Parse walks the arguments once.
 * IsSwitchArgument decides whether each argument is a switch and normalizes it. GetArgumentValue
 * takes a switch's value either from after a colon or from the next argument. The loop index is a
 * field so that GetArgumentValue can move it past a value it consumes. Known switches set
 * properties; a fixed set of import and export prefixes and any unknown switch land in OtherArgs,
 * and a non-switch argument naming an existing file becomes ProjectFile. Problems do not stop
 * parsing; they are collected into one newline-separated message that Parse returns.
 */
using System;
using System.Collections;
using System.Text;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using System.IO;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Properties have private setters and are filled only by Parse, so a new instance carries the
	/// constructor defaults until Parse runs.
	/// </summary>
	[UtahSerializable]
	public class CommandLineParser : ICommandLineArgs
	{
		/// <summary>
        /// -TEST
		/// </summary>
		public const string CmdRunTest = "TEST";

		/// <summary>
        /// -SCRIPT
		/// </summary>
		public const string CmdScriptCmdSwitch = "SCRIPT";

		/// <summary>
        /// -HIDDEN
		/// </summary>
		public const string CmdHiddenCmdSwitch = "HIDDEN";

		/// <summary>
        /// -NEW
		/// </summary>
		public const string CmdNewProject = "NEW";

		/// <summary>
        /// -CLEAN
		/// </summary>
		public const string CmdCleanCachesAndTemplates = "CLEAN";

		/// <summary>
        /// -RESET
		/// </summary>
		public const string CmdCleanCachesForCurrentUser = "RESET";

		/// <summary>
        /// -USERCFGFILE
		/// </summary>
		public const string CmdUserConfigFile = "USERCFGFILE";

		/// <summary>
        /// -TEMPLATE
		/// </summary>
		public const string CmdCreateTemplate = "TEMPLATE";

		/// <summary>
        /// -CMD:
		/// </summary>
		public const string CmdExecuteCommand = "CMD";

		/// <summary>
        /// -CREATE_ALL_TEMPLATES:
		/// </summary>
		public const string CmdCreateAllTemplatesFromSubdirectories = "CREATE_ALL_TEMPLATES";

		/// <summary>
        /// -CREATE_ALL_USER_FILES_STANDALONE:
		/// </summary>
		public const string CmdCreateAllUserFilesStandalone = "CREATE_ALL_USER_FILES_STANDALONE";

        /// <summary>
        /// -SUPPRESS_ERROR_DLG
        /// </summary>
        public const string CmdSuppressErrorDlg = "SUPPRESS_ERROR_DLG";

		/// <summary>
		/// -NOSMARTSTART
		/// </summary>
		public const string CmdNoSmartStart = "NOSMARTSTART";

		/// <summary>
		/// -CLEAR_CACHES
		/// </summary>
		public const string CmdClearCaches = "CLEAR_CACHES";

        /// <summary>
        /// Kept unsigned so that uint.Parse rejects negative input; the public NumberOfAttachTries
        /// casts it to int.
        /// </summary>
        private uint numberOfAttachTries;

        /// <summary>
        /// Loop position shared between Parse and GetArgumentValue; GetArgumentValue increments it
        /// when it consumes the following argument as a value, so that argument is never examined
        /// as a switch.
        /// </summary>
        private int currentArg;

        /// <summary>
        /// cmd -AUTOMATEDIMPORT
        /// </summary>
        public const string CmdAutomatedImport = "AUTOMATEDIMPORT";

        /// <summary>
        /// cmd -AUTOMATEDEXPORT
        /// </summary>
        public const string CmdAutomatedExport = "AUTOMATEDEXPORT";

        /// <summary>
        /// cmd -EXPORTFACEPLATETYPEINFO
        /// </summary>
        public const string CmdFaceplateTypesExport = "EXPORTFACEPLATETYPEINFO";
      
        /// <summary>
        /// cmd -IMPORTLIB
        /// </summary>
        public const string CmdLibraryImport = "IMPORTLIB";

        /// <summary>
        /// cmd -OPTION
        /// </summary>
        public const string CmdLibraryImportOptions = "OPTION";

        /// <summary>
        /// cmd -HIDESPLASHSCREEN
        /// </summary>
        public const string CmdHIDESPLASHSCREENSwitch = "HIDESPLASHSCREEN";

        ///<summary>
        ///cmd -OUTPUT_SPLASH_PATH
        ///</summary>
        public const string CmdOutputSplashPath = "OUTPUT_SPLASH_PATH";

		/// <summary>
		/// Constructor.
		/// </summary>
		public CommandLineParser()
		{
			// All string settings start empty rather than null, and OtherArgs starts as an empty
			// Hashtable; OutputSplashPath is not assigned here, so it stays null unless
			// -OUTPUT_SPLASH_PATH is parsed.
			ApplicationMode		= ApplicationModes.Default;
			InvisibleUI			= false;
			ProjectFile			= String.Empty;
			ProjectNew			= false;
			InitialCommand		= String.Empty;
			UserConfigFile		= String.Empty;
			OtherArgs			= new Hashtable();
			TemplateCreation	= false;
			CleanStartup		= false;
			Reset				= false;
			CreateAllUserFilesStandalone = false;
			CreateAllDatabaseTemplates = false;
			PathOutput			= String.Empty;
			SuppressErrorDialog = false;
			NoSmartStart		= false;
			ClearCaches			= false;
			numberOfAttachTries	= 0;
			RunTest				= false;
		}

        /// <summary>
        /// Returns string.Empty when every argument was understood; otherwise each problem appends
        /// one line naming its argument index. Settings parsed before a problem stay set.
        /// </summary>
        internal string Parse(string[] args)
		{
			string strArg;
            string stringNotUnderstoodArguments = string.Empty;
            for (currentArg = 0; currentArg < args.Length; ++currentArg)
            {
				//  Command line entry is a switch ?
                if (IsSwitchArgument(args[currentArg], out strArg))
                {
                    // 1st search for switches with multiple minus signs in it.

                    // As long it is not clearly defined how to handle autoimprt from the command line
                    // we do it the hard way here.
                    bool foundMultipleMinusSignInFront = true;
                    // These are matched by prefix on the normalized switch, so -AutomatedImport:x
                    // and -AUTOMATEDIMPORTFOO both hit AUTOMATEDIMPORT; the stored key is the
                    // constant, and the value keeps its original case because GetArgumentValue
                    // reads the raw argument.
                    string[] stringsWithMultipleMinusSign = new string[] { CmdAutomatedImport,
                                                                           CmdAutomatedExport,
                                                                           CmdFaceplateTypesExport,
                                                                           CmdLibraryImport,
                                                                           CmdLibraryImportOptions};

                    foreach (string str in stringsWithMultipleMinusSign)
                    {
                        if (strArg.StartsWith(str))
                        {
                            // Hashtable.Add throws ArgumentException for a key already present, so
                            // giving the same prefix switch twice ends Parse with that exception.
                            OtherArgs.Add(str, GetArgumentValue(args, currentArg, ref stringNotUnderstoodArguments));
                            NoSmartStart = true; // autoimport always means no smartstart
                            foundMultipleMinusSignInFront = false;
                            break;
                        }
                    }

                    // we have already found a command in the switches before, so go ahead with the next argument
                    if (foundMultipleMinusSignInFront == false)
                    {
                        continue;
                    }

                    // Only the text before the first colon selects the case; for example,
                    // -cmd:Open becomes CMD:OPEN and matches CMD, while GetArgumentValue returns
                    // Open from the raw argument.
                    switch (strArg.Split(':')[0])
					{
						case CmdRunTest:
							RunTest			= true;
                            break;

                        case CmdScriptCmdSwitch:
							ApplicationMode = ApplicationModes.Script;
                            break;

                        case CmdNewProject:
							ProjectNew		= true;
                            break;

						case CmdCleanCachesAndTemplates:
							CleanStartup	= true;
                            break;

						case CmdCleanCachesForCurrentUser:
							Reset			= true;
							// RESET implies CLEAN, so CleanStartup is true for either switch.
							CleanStartup	= true;
                            break;

                        case CmdUserConfigFile:
							UserConfigFile	= GetArgumentValue(args, currentArg, ref stringNotUnderstoodArguments);
                            break;

                        case CmdCreateTemplate:
							TemplateCreation = true;
                            break;

                        case CmdExecuteCommand:
							InitialCommand	= GetArgumentValue(args, currentArg, ref stringNotUnderstoodArguments);
                            break;

                        case CmdHiddenCmdSwitch:
							InvisibleUI		= true;
                            break;

						case CmdCreateAllTemplatesFromSubdirectories:
							CreateAllDatabaseTemplates = true;
							CleanStartup = true;
                            string pathOutput = GetArgumentValue(args, currentArg, ref stringNotUnderstoodArguments);
						    PathOutput = pathOutput;
                            break;

						case CmdCreateAllUserFilesStandalone:
							CreateAllUserFilesStandalone = true;
							CleanStartup = true;
							ProjectNew = true;
							// Besides setting the flags, this switch puts AUTOCLOSE=TRUE into
							// OtherArgs; repeating the switch makes the second Add throw.
							OtherArgs.Add("AUTOCLOSE", "TRUE");
						    string pathOutput2 = GetArgumentValue(args, currentArg, ref stringNotUnderstoodArguments);
						    PathOutput = pathOutput2;
                            break;

						case CmdSuppressErrorDlg:
							SuppressErrorDialog = true;
                            break;

						case CmdNoSmartStart:
							NoSmartStart = true;
                            break;

						case CmdClearCaches:
							ClearCaches = true;
							break;

						case ConfigurationService.CMD_NUMBER_OF_ATTACH_TRIES:
							// The value goes through uint.Parse. An empty value or text gives
							// FormatException, and a negative or too-large number gives
							// OverflowException; both leave the count at 0 and add an error line.
							// For example, 5 sets 5 and -1 sets 0.
							bool error = false;
                            string strNumberOfAttachTries
							  = GetArgumentValue(args, currentArg, ref stringNotUnderstoodArguments);
							try
							{
								numberOfAttachTries= uint.Parse(strNumberOfAttachTries);
							}
							catch(FormatException) 
							{
								error = true;
							}
							catch(System.OverflowException) 
							{
								error = true;
							}
							if (error)
							{
								numberOfAttachTries = 0;
								stringNotUnderstoodArguments += ("Error argument " + currentArg
									+ ": Argument is not a valid number'" + strNumberOfAttachTries + "' \n");
							}
							break;

                        case CmdOutputSplashPath:
                            string outputSplashPath = GetArgumentValue(args, currentArg, ref stringNotUnderstoodArguments);
                            OutputSplashPath = outputSplashPath;
                            break;

						default:
						 
							// Unknown switches are reported but still kept. The key is the whole
							// normalized text including any colon part; for example, -Foo:Bar is
							// stored as FOO:BAR with the value Bar.
							string strDummyError = "Error argument " + currentArg + ": Unknown argument '" + strArg + "'.\n";
							stringNotUnderstoodArguments += strDummyError;
                            // Without a colon, the next argument is consumed as the value even if
                            // it is itself a switch. For example, -NOWIZARD -HIDDEN stores -HIDDEN
                            // as the value of NOWIZARD, and HIDDEN is never evaluated; as the last
                            // argument the value is empty and an extra error line is added.
                            string strSwitchValue = GetArgumentValue(args, currentArg, ref stringNotUnderstoodArguments);
                            OtherArgs.Add(strArg, strSwitchValue);
                            break;
					}
				}
                else
				// No, was a file name
				{
                    strArg = args[currentArg];
					// A non-switch argument counts only if File.Exists is true at parse time; a
					// later existing file replaces an earlier one with a warning.
					if (File.Exists(strArg))
					{
						if (!String.IsNullOrWhiteSpace(ProjectFile))
						{
							stringNotUnderstoodArguments += $"Warning argument {currentArg}: Duplicate project file.\n";
						}
						ProjectFile = strArg;
					}
					else
					{
						stringNotUnderstoodArguments += $"Error argument {currentArg}: No value for switch '{strArg}' found.\n";
					}
            	}
			}

			return stringNotUnderstoodArguments;
        }

        /// <summary>
        /// Reads args[index] in its original case. With a colon, everything after the first colon
        /// is the value and nothing more is consumed; a trailing colon gives an empty value and a
        /// warning. Without a colon, args[index + 1] is the value and the currentArg field is
        /// advanced, so callers must pass currentArg as index. At the end of the array the value is
        /// empty and an error line is appended. It never returns null.
        /// </summary>
        internal string GetArgumentValue(string[] args, int index, ref string errors)
        {
            string valueOfArgument = string.Empty;
            string argument = args[index];
            int pos = argument.IndexOf(':');
            if (-1 < pos)
            {
                if (pos + 1 < argument.Length)
                {
                    // check old version
                    valueOfArgument = argument.Substring(pos + 1);
                }
                else
                {
                    errors = errors + $"Warning argument {index}: No value for switch '{ argument}' found.\n";
                }
            }
            else
            {
                if (index + 1 < args.Length)
                {
                    valueOfArgument = args[index + 1];
                    currentArg++;
                }
                else
                {
                    errors = errors + $"Error argument {index}: No value for switch '{ argument}' found.\n";
                }
            }

            return valueOfArgument;
        }

        /// <summary>
        /// Null or empty input is not a switch. A switch starts with '-', '/' or a first byte of
        /// 150 in the system default encoding. Its first character is dropped and the rest is
        /// upper-cased with the invariant culture; for example, /hidden gives HIDDEN. For a
        /// non-switch, trimmedArg is the argument unchanged.
        /// </summary>
        public static bool IsSwitchArgument(string arg, out string trimmedArg)
        {
            bool isSwitch = false;
            trimmedArg = arg;
            if (arg == null)
            {
                return false;
            }
            if (arg.Length < 1)
            {
                return false;
            }
            if (arg.StartsWith("-")
              || arg.StartsWith("/")
              || (150 == Encoding.Default.GetBytes(arg)[0]))  // 150 = minus als unicode character
            {
                isSwitch = true;
                trimmedArg = arg.Substring(1).ToUpper(
                    System.Globalization.CultureInfo.InvariantCulture);
            }
            return isSwitch;
        }

        public ApplicationModes ApplicationMode
		{
			get;
			private set;
		}

		public bool InvisibleUI
		{
			get;
			private set;
		}
        /// <summary>
        /// 0 when the switch is absent or its value was invalid.
        /// </summary>
        public int NumberOfAttachTries
		{
			get
			{
				return (int)numberOfAttachTries;
			}
		}
        public string ProjectFile 
		{
			get;
			private set;
		}
        public bool ProjectNew
		{
			get;
			private set;
		}
		
        public bool RunTest
		{
			get;
			private set;
		}

		public bool CleanStartup
		{
			get;
			private set;
		}

		public bool Reset
		{
			get;
			private set;
		}

        public string InitialCommand
		{
			get;
			private set;
		}
        public string UserConfigFile
		{
			get;
			private set;
		}
        /// <summary>
        /// Get-only: the Hashtable is created once in the constructor and filled by Parse, so
        /// callers see every key Parse added.
        /// </summary>
        public IDictionary OtherArgs
		{
			get;
		}
        public bool TemplateCreation
		{
			get;
			private set;
		}

		public bool CreateAllDatabaseTemplates
		{
			get;
			private set;
		}

		public bool CreateAllUserFilesStandalone
		{
			get;
			private set;
		}

		public string PathOutput
		{
			get;
			private set;
		}

		public bool SuppressErrorDialog
		{
			get;
			private set;
		}
        public bool NoSmartStart
		{
			get;
			private set;
		}

		public bool ClearCaches
		{
			get;
			private set;
		}

        public string OutputSplashPath
        {
            get;
            private set;
        }
	}

}
