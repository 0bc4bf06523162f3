namespace Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings
{
	using System;
	using System.Collections.Generic;

	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
	using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache;
	using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
	using Siemens.Welrator.Lang.Toolbox;
	using Siemens.Welrator.PlcLanguages.BlockLogic;

	/// <summary>
	/// Static class to keep some general helper methods for FLD handling related with compiler setivities.
	/// </summary>
	internal static class CompilerSettingsFLD
	{
		/// <summary>
		/// Version segment of every settings key, giving keys such as "FBD.V11_0.TargetType".
		/// </summary>
		public const string sV11_0 = "V11_0";
		public const string sChecksFlags = "ChecksFlags";
		public const string sCompilerType = "CompilerType";
		public const string sTargetType = "TargetType";
		public const string sOptimizationFlags = "OptimizationFlags";

		/// <summary>
		/// Sets up the compiler settings of an FLD Block so they reflect latest V11 settings in conjunction with the OPV st. 
		///
		/// 	Examples
		/// 	ChecksFlags := EnableAllCheck_Classic
		/// 	CompilerType := Classic
		/// 	TargetType := MC7
		/// 	ChecksFlags := EnableAllChecks_Classic
		/// 	CompilerType := Classic
		/// 	TargetType := MC7
		/// 	ChecksFlags := EnableAllChecks_IEC
		/// 	CompilerType := IEC
		/// 	TargetType := MC7Plus
		/// 	ChecksFlags := EnableAllChecks_IEC
		/// 	CompilerType := IEC
		/// 	TargetType := MC7Plus
		///
		/// This will override existing settings. This method will set all sub settings, meaning all FB settings, all FC settings, all OB settings etc. used in LAD, FBD and KOP.
		/// </summary>
		/// <param name="compilerSettings">The compiler settings</param>
		public static void SetupFLDCompilerSettings(ICompilerSettings compilerSettings)
		{
			if (compilerSettings == null)
			{
				throw new ArgumentNullException(nameof(compilerSettings));
			}

			// Neither classic nor plus PLC: nothing is written.
			if (compilerSettings.Block.PLC.IsClassicPLC)
			{
				var languagesToCareAbout = GetFLDLanguagesToCareAbout(compilerSettings);

				// Clean up first
				foreach (var language in languagesToCareAbout)
				{
					// Deleting the language key first clears every sub setting under it, so old
					// values do not survive the rewrite.
					compilerSettings.Delete(language.AsString());
				}

				// Setup for MC7
				foreach (var language in languagesToCareAbout)
				{
					compilerSettings.Set(language.AsString() + "." + sV11_0 + "." + sChecksFlags, ChecksFlags.EnableAllCheck_Classic.ToString());
					compilerSettings.Set(language.AsString() + "." + sV11_0 + "." + sCompilerType, CompilerType.Classic.AsString());
					compilerSettings.Set(language.AsString() + "." + sV11_0 + "." + sTargetType, TargetType.MC7.AsString());
				}

				// ST gets only a target type on classic PLCs, and CheckFLDCompilerSettings tests
				// only that key for it.
				compilerSettings.Delete(ProgrammingLanguage.ST.AsString());
				compilerSettings.Set(ProgrammingLanguage.ST.AsString() + "." + sV11_0 + "." + sTargetType, TargetType.MC7.AsString());
			}
			else if (compilerSettings.Block.PLC.IsPlusPLC)
			{
				var languagesToCareAbout = GetFLDLanguagesToCareAbout(compilerSettings);

				// Clean up first
				foreach (var language in languagesToCareAbout)
				{
					compilerSettings.Delete(language.AsString());
				}

				// Added after the clean up, so ST and BRIVOBEX are not deleted first; their four keys
				// are just overwritten.
				languagesToCareAbout.Add(ProgrammingLanguage.ST);
				languagesToCareAbout.Add(ProgrammingLanguage.BRIVOBEX);

				foreach (var language in languagesToCareAbout)
				{
					var languageStr = language.AsString();
					// The classic checks flag is used on plus PLCs too; only compiler and target
					// type differ.
					compilerSettings.Set(languageStr + "." + sV11_0 + "." + sChecksFlags, ChecksFlags.EnableAllCheck_Classic.ToString());
					compilerSettings.Set(languageStr + "." + sV11_0 + "." + sCompilerType, CompilerType.IEC.AsString());
					compilerSettings.Set(languageStr + "." + sV11_0 + "." + sTargetType, TargetType.MC7Plus.AsString());
					// Stored as the flags enum text, e.g. "ShortWires, NativePointer", which
					// GetOptimizationFlags parses back.
					compilerSettings.Set(languageStr + "." + sV11_0 + "." + sOptimizationFlags, (OptimizationFlags.ShortWires | OptimizationFlags.NativePointer).ToString());
				}
			}
		}

		/// <summary>
		/// Returns a new list each call, so callers may add ST and BRIVOBEX without changing later
		/// results.
		/// </summary>
		private static List<ProgrammingLanguage> GetFLDLanguagesToCareAbout(ICompilerSettings compilerSettings)
		{
			var language = compilerSettings.Block.Language;
			var languagesToCareAbout = new List<ProgrammingLanguage>();

			if (compilerSettings.Block.PLC.IsClassicPLC)
			{
				languagesToCareAbout.Add(ProgrammingLanguage.FBD);
				languagesToCareAbout.Add(ProgrammingLanguage.KOP);
				languagesToCareAbout.Add(ProgrammingLanguage.FBD_KOP);
				languagesToCareAbout.Add(ProgrammingLanguage.FBD_KHP);

				// Extra KHP variants are added only when the block itself is in one of them.
				if (language == ProgrammingLanguage.KHP_KOP || language == ProgrammingLanguage.KHP_FBD)
				{
					languagesToCareAbout.Add(ProgrammingLanguage.KHP_FBD);
					languagesToCareAbout.Add(ProgrammingLanguage.KHP_KOP);
				}
			}
			else if (compilerSettings.Block.PLC.IsPlusPLC)
			{
				languagesToCareAbout.Add(ProgrammingLanguage.FBD);
				languagesToCareAbout.Add(ProgrammingLanguage.KOP);
				languagesToCareAbout.Add(ProgrammingLanguage.BRIVOBEX_FBD);
				languagesToCareAbout.Add(ProgrammingLanguage.BRIVOBEX_KOP);

				if (language == ProgrammingLanguage.FBD_KHP || language == ProgrammingLanguage.FBD_KOP)
				{
					languagesToCareAbout.Add(ProgrammingLanguage.FBD_KOP);
					languagesToCareAbout.Add(ProgrammingLanguage.FBD_KHP);
				}
				else if (language == ProgrammingLanguage.KHP_KOP || language == ProgrammingLanguage.KHP_FBD)
				{
					languagesToCareAbout.Add(ProgrammingLanguage.KHP_FBD);
					languagesToCareAbout.Add(ProgrammingLanguage.KHP_KOP);
				}
				else if (language == ProgrammingLanguage.KHP)
				{
					languagesToCareAbout.Add(ProgrammingLanguage.FBD_KOP);
					languagesToCareAbout.Add(ProgrammingLanguage.FBD_KHP);
					languagesToCareAbout.Add(ProgrammingLanguage.KHP_FBD);
					languagesToCareAbout.Add(ProgrammingLanguage.KHP_KOP);
				}
			}

			return languagesToCareAbout;
		}

		/// <summary>
		/// Used to check that the compiler settings is set according to FLD expectations
		/// </summary>
		/// <param name="compilerSettings">The compiler settings to check</param>
		/// <returns>True if the compiler settings are as expected, else false.</returns>
		public static bool CheckFLDCompilerSettings(ICompilerSettings compilerSettings)
		{
			if (compilerSettings == null)
			{
				throw new ArgumentNullException(nameof(compilerSettings));
			}

			if (compilerSettings.Block.PLC.IsClassicPLC)
			{
				var languagesToCareAbout = GetFLDLanguagesToCareAbout(compilerSettings);
				foreach (var language in languagesToCareAbout)
				{
					var languageStr = language.AsString();
					// Only presence is tested; a key holding an unparsable value still passes.
					if (string.IsNullOrEmpty(compilerSettings.Get(languageStr + ".V11_0.ChecksFlags")) ||
						string.IsNullOrEmpty(compilerSettings.Get(languageStr + ".V11_0.CompilerType")) ||
						string.IsNullOrEmpty(compilerSettings.Get(languageStr + ".V11_0.TargetType")))
					{
						return false;
					}
				}

				// Must match the ST key written by SetupFLDCompilerSettings for classic PLCs.
				var otherLanguages = new List<ProgrammingLanguage>();
				otherLanguages.Add(ProgrammingLanguage.ST);
				foreach (var language in otherLanguages)
				{
					if (string.IsNullOrEmpty(compilerSettings.Get(language.AsString() + ".V11_0.TargetType")))
					{
						return false;
					}
				}
			}
			else if (compilerSettings.Block.PLC.IsPlusPLC)
			{
				var languagesToCareAbout = GetFLDLanguagesToCareAbout(compilerSettings);
				languagesToCareAbout.Add(ProgrammingLanguage.ST);
				languagesToCareAbout.Add(ProgrammingLanguage.BRIVOBEX);

				foreach (var language in languagesToCareAbout)
				{
					var languageStr = language.AsString();
					if (string.IsNullOrEmpty(compilerSettings.Get(languageStr + ".V11_0.ChecksFlags")) ||
						string.IsNullOrEmpty(compilerSettings.Get(languageStr + ".V11_0.CompilerType")) ||
						string.IsNullOrEmpty(compilerSettings.Get(languageStr + ".V11_0.TargetType")) ||
						string.IsNullOrEmpty(compilerSettings.Get(languageStr + ".V11_0.OptimizationFlags")))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the currently set target type
		/// </summary>
		/// <param name="net">The network to get the TargetType from</param>
		/// <returns>The target type</returns>
		public static TargetType GetTargetType(this IFLDNet net)
		{
			if (net == null)
			{
				throw new ArgumentNullException(nameof(net));
			}

			// A network with no parent block yields Undef instead of throwing.
			if (net.Dependency.Parent == null)
			{
				return TargetType.Undef;
			}

			return GetTargetType(net.Dependency.Parent, net.Language);
		}

		public static TargetType GetTargetType(IBlock block, ProgrammingLanguage language)
		{
			if (block == null)
			{
				throw new ArgumentNullException(nameof(block));
			}

			var compilerSettings = block.GetCompilerSettings();
			var typeAsString = compilerSettings.Get($"{language.AsString()}.{sV11_0}.{sTargetType}");
			if (string.IsNullOrEmpty(typeAsString))
			{
				return TargetType.Undef;
			}

			// A failed parse is ignored, leaving the default enum value in targetType.
			_ = EnumConverter.TryParse<TargetType>(typeAsString, out TargetType targetType);
			return targetType;
		}

		/// <summary>
		/// Returns the currently set ChecksFlags
		/// </summary>
		/// <param name="net">The network to get the ChecksFlags from</param>
		/// <returns>The ChecksFlags</returns>
		public static ChecksFlags GetChecksFlags(IFLDNet net)
		{
			if (net == null)
			{
				throw new ArgumentNullException(nameof(net));
			}

			// No parent check here, unlike GetTargetType and GetCompilerType.
			var block = net.Dependency.Parent;
			var language = net.Language;
			var compilerSettings = block.GetCompilerSettings();
			var checksFlagsAsString = compilerSettings.Get(language.AsString() + "." + sV11_0 + "." + sChecksFlags);
			if (string.IsNullOrEmpty(checksFlagsAsString))
			{
				return ChecksFlags.None;
			}

			// Case insensitive parse; an unknown name throws rather than falling back to None.
			return (ChecksFlags)Enum.Parse(typeof(ChecksFlags), checksFlagsAsString, true);
		}

		/// <summary>
		/// Returns the currently set CompilerType
		/// </summary>
		/// <param name="net">The network to get the CompilerType from</param>
		/// <returns>The CompilerType</returns>
		public static CompilerType GetCompilerType(IFLDNet net)
		{
			if (net == null)
			{
				throw new ArgumentNullException(nameof(net));
			}

			if (net.Dependency.Parent == null)
			{
				return CompilerType.Undef;
			}

			return GetCompilerType(net.Dependency.Parent, net.Language);
		}

		public static CompilerType GetCompilerType(IBlock block, ProgrammingLanguage language)
		{
			if (block == null)
			{
				throw new ArgumentNullException(nameof(block));
			}

			var compilerSettings = block.GetCompilerSettings();
			var typeAsString = compilerSettings.Get($"{language.AsString()}.{sV11_0}.{sCompilerType}");
			if (string.IsNullOrEmpty(typeAsString))
			{
				return CompilerType.Undef;
			}

			// A failed parse leaves the default CompilerType value.
			_ = EnumConverter.TryParse<CompilerType>(typeAsString, out CompilerType compilerType);
			return compilerType;
		}

		/// <summary>
		/// Returns the currently set OptimizationFlags
		/// </summary>
		/// <param name="net">The network to get the OptimizationFlags from</param>
		/// <returns>The OptimizationFlags</returns>
		public static OptimizationFlags GetOptimizationFlags(IFLDNet net)
		{
			if (net == null)
			{
				throw new ArgumentNullException(nameof(net));
			}

			// A null parent reaches the block overload and throws ArgumentNullException for block.
			return GetOptimizationFlags(net.Dependency.Parent, net.Language);
		}

		public static OptimizationFlags GetOptimizationFlags(IBlock block, ProgrammingLanguage language)
		{
			if (block == null)
			{
				throw new ArgumentNullException(nameof(block));
			}

			var compilerSettings = block.GetCompilerSettings();
			var optFlagsAsString = compilerSettings.Get($"{language.AsString()}.{sV11_0}.{sOptimizationFlags}");
			if (string.IsNullOrEmpty(optFlagsAsString))
			{
				return OptimizationFlags.None;
			}

			// Accepts comma separated flag names as written by SetupFLDCompilerSettings; unknown
			// names throw.
			return (OptimizationFlags)Enum.Parse(typeof(OptimizationFlags), optFlagsAsString, true);
		}

		/// <summary>
		/// Sets the OptimizationFlags to flags
		/// </summary>
		/// <param name="net">The network to set the OptimizationFlags on</param>
		/// <param name="flags"></param>
		public static void SetOptimizationFlags(IFLDNet net, OptimizationFlags flags)
		{
			if (net == null)
			{
				throw new ArgumentNullException(nameof(net));
			}

			SetOptimizationFlags(net.Dependency.Parent, net.Language, flags);
		}

		/// <summary>
		/// Sets the OptimizationFlags to flags
		/// </summary>
		/// <param name="block">The network to set the OptimizationFlags on</param>
		/// <param name="language"></param>
		/// <param name="flags"></param>
		public static void SetOptimizationFlags(IBlock block, ProgrammingLanguage language, OptimizationFlags flags)
		{
			if (block == null)
			{
				throw new ArgumentNullException(nameof(block));
			}

			var compilerSettings = block.GetCompilerSettings();
			// Overwrites only the optimization key and leaves the other settings of that language
			// alone.
			compilerSettings.Set($"{language.AsString()}.{sV11_0}.{sOptimizationFlags}", flags.ToString());
		}
	}
}
