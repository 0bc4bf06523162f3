/*
 * Maps each of fourteen section values to a fixed display string and back, and offers the symbol's
 * possible sections as the drop-down list.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding
{
	internal sealed class SectionTypeConverter : TypeConverterBase<Section>
	{
		#region Const's

		/// <summary>
		/// These strings are both what the grid shows and the only text ConvertFrom accepts, so
		/// changing one of them also changes the accepted input.
		/// </summary>
		private const string c_GlobalMemory = "Global Memory";
		private const string c_GlobalInput = "Global Input";
		private const string c_GlobalOutput = "Global Output";
		private const string c_GlobalTimer = "Global Timer";
		private const string c_GlobalCounter = "Global Counter";
		private const string c_LocalTemp = "Local Temp";
		private const string c_LocalConst = "Local Const";
		private const string c_LocalInOut = "Local InOut";
		private const string c_LocalIn = "Local In";
		private const string c_LocalOut = "Local Out";
		private const string c_LocalStatic = "Local Static";
		private const string c_LocalReturn = "Local Return";
		private const string c_ClassStatic = "Class Static";
        private const string c_ClassConst = "Class Const";
        #endregion

        #region Construction

        public SectionTypeConverter(NewSymbolObject newSymbolObject)
			: base(newSymbolObject)
		{}

		#endregion

		#region TypeConverterBase<Section> overrides

		protected override string ConvertTo(Section value)
		{
			// Each case here needs a matching case in ConvertFrom; otherwise a value that can be
			// shown could not be parsed back.
			switch (value)
			{
				case Section.LocalInput:
					// Enum names and display strings differ, for example LocalInput is shown as
					// "Local In".
					return c_LocalIn;
				case Section.LocalOutput:
					return c_LocalOut;
				case Section.LocalInOut:
					return c_LocalInOut;
				case Section.LocalStatic:
					return c_LocalStatic;
				case Section.LocalTemp:
					return c_LocalTemp;
                case Section.LocalReturn:
                    return c_LocalReturn;
                case Section.LocalConst:
					return c_LocalConst;
				case Section.ClassStatic:
					return c_ClassStatic;
                case Section.ClassConst:
                    return c_ClassConst;
                case Section.GlobalInput:
					return c_GlobalInput;
				case Section.GlobalOutput:
					return c_GlobalOutput;
				case Section.GlobalTimer:
					return c_GlobalTimer;
				case Section.GlobalCounter:
					return c_GlobalCounter;
				case Section.GlobalMemory:
					return c_GlobalMemory;

				// Any Section value without a case throws instead of showing fallback text.
				default: throw new NotSupportedException(value + " is not supported as section value.");
			}
		}

		protected override Section ConvertFrom(string value)
		{
			// The string switch compares ordinally and is case-sensitive. "Local In" gives
			// LocalInput, while "local in", or "Local In" with a trailing space, throws
			// NotSupportedException.
			switch (value)
			{
				case c_LocalIn:
					return Section.LocalInput;
				case c_LocalOut:
					return Section.LocalOutput;
				case c_LocalInOut:
					return Section.LocalInOut;
				case c_LocalStatic:
					return Section.LocalStatic;
				case c_LocalTemp:
					return Section.LocalTemp;
				case c_LocalConst:
					return Section.LocalConst;
                case c_LocalReturn:
                    return Section.LocalReturn;
                case c_ClassStatic:
					return Section.ClassStatic;
				case c_ClassConst:
                    return Section.ClassConst;
                 case c_GlobalInput:
					return Section.GlobalInput;
				case c_GlobalOutput:
					return Section.GlobalOutput;
				case c_GlobalTimer:
					return Section.GlobalTimer;
				case c_GlobalCounter:
					return Section.GlobalCounter;
				case c_GlobalMemory:
					return Section.GlobalMemory;

				default: throw new NotSupportedException(value + " is not supported as section value.");
			}
		}

		protected override bool GetStandardValuesSupportedInternal()
		{
			return true;
		}

		protected override IEnumerable<Section> GetStandardValuesInternal()
		{
			// The list comes directly from NewSymbolObject, so every entry must be one of the
			// fourteen sections handled above, or displaying it throws.
			return NewSymbolObject.PossibleSections;
		}

		#endregion
	}
}
