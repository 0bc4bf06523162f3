using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Common.FailsafeBlockTable.TypeConverter;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using BlockSignatureConverter = global::Siemens.Welrator.Safety.Core.BlockSignatureConverter;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
	/// <summary>
	/// Represents an element with is not a folder .
	/// </summary>
	public class PlusFailsafeBlockListElement : FailsafeBlockListElement
	{
		/// <summary>
		/// Represents a item out of the block list.
		/// </summary>
		private class BlockListFunction 
		{
			private readonly MultiLanguageString m_MultiLanguageString;

			/// <summary>
			/// Initializes a new instance of the <see cref="BlockListFunction"/> class.
			/// </summary>
			/// <param name="showFSignature">if set to <c>true</c> show the f signature.</param>
			/// <param name="getClassicFunctionString">if set to <c>true</c> gets the classic function string.</param>
			/// <param name="multiLanguageString">The multi language string.</param>
			public BlockListFunction(bool showFSignature, bool getClassicFunctionString, MultiLanguageString multiLanguageString)
			{
				ShowFSignature = showFSignature;
				GetClassicFunctionString = getClassicFunctionString;
				m_MultiLanguageString = multiLanguageString;
			}

			/// <summary>
			/// Gets a value indicating whether [show f signature].
			/// </summary>
			/// <value>
			/// <c>true</c> if [show f signature]; otherwise, <c>false</c>.
			/// </value>
			public bool ShowFSignature { get; }

			/// <summary>
			/// Gets a value indicating whether [get classic function string].
			/// </summary>
			/// <value>
			/// <c>true</c> if [get classic function string]; otherwise, <c>false</c>.
			/// </value>
			public bool GetClassicFunctionString { get; }

			/// <summary>
			/// Gets the function string.
			/// </summary>
			/// <value>
			/// The function string.
			/// </value>
			public string FunctionString
			{
				// A null string yields the empty string, which marks entries that use the classic
				// function text.
				get { return m_MultiLanguageString?.ToString() ?? string.Empty; }
			}
		}

		/// <summary>
		/// Functionality to figure out is a failsafe block has specific list properties.
		/// </summary>
		private static readonly IDictionary<Type, BlockListFunction> s_BlockListFunctions;

		/// <summary>
		/// Functionality to figure out is a failsafe block has specific list properties.
		/// </summary>
		private static readonly IDictionary<Type, BlockListFunction> s_BlockListFunctionsSecondLayer;

		private long m_OfflineSignatureValue;
		private long m_OnlineSignatureValue;

		private IFBlock m_FBlock;
		private BlockListFunction m_BlockListFunction;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlusFailsafeBlockListElement"/> class.
        /// </summary>
        /// <param name="failsafeObjectFactory">The failsafe object factory.</param>
        /// <exception cref="ArgumentNullException">failsafeObjectFactory</exception>
        public PlusFailsafeBlockListElement(IFailsafeObjectFactory failsafeObjectFactory) : base(failsafeObjectFactory)
		{
			// A value of -1 means "not yet read"; the availability checks compare against -1 to
			// decide whether to fetch a signature.
			m_OfflineSignatureValue = -1;
			m_OnlineSignatureValue = -1;
		}

		/// <summary>
		/// Initializes the <see cref=" PlusFailsafeBlockListElement"/> class.
		/// </summary>
		static PlusFailsafeBlockListElement()
		{
			s_BlockListFunctions = new Dictionary<Type, BlockListFunction>();
			s_BlockListFunctionsSecondLayer = new Dictionary<Type, BlockListFunction>();

			// The tables are filled once per AppDomain and are only read after that, so they are
			// not modified while in use.
			InitBlockListFunctions();
		}

		/// <summary>
		/// Gets the f block.
		/// </summary>
		private IFBlock FBlock
		{
			get
			{
				if (m_FBlock == null && OfflineElementCoreObject != null)
				{
					if (FailsafeObjectFactory.TryCreate<IFBlock>(OfflineElementCoreObject, out var fBlock))
					{
						m_FBlock = fBlock;
					}
				}

				return m_FBlock;
			}
		}

		/// <summary>
		/// Gets the block list function.
		/// </summary>
		private BlockListFunction CurrentBlockListFunction
		{
			get
			{
				if (m_BlockListFunction == null && FBlock != null)
				{
					if (TryGetBlockListFunction(FBlock, out var currentBlockListFunction))
					{
						m_BlockListFunction = currentBlockListFunction;
					}
				}

				return m_BlockListFunction;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current element has block list function.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance has block list function; otherwise, <c>false</c>.
		/// </value>
		private bool HasBlockListFunction
		{
			get { return CurrentBlockListFunction != null;  }
		}
		
		/// <summary>
		/// Inits the block list functions.
		/// </summary>
		private static void InitBlockListFunctions()
		{
			var fob = new MultiLanguageString("MsgFunctionFOB", typeof(FailsafeBlockTableRes));
			var systemFb = new MultiLanguageString("MsgFunctionSystemFBlock", typeof(FailsafeBlockTableRes));

			// The first layer is searched before the second layer, so IFPlainBlock and IFIoBlock
			// win over any second-layer interface the same block also has.
			s_BlockListFunctions.Add(typeof(IFPlainBlock), new BlockListFunction(true, true, null));
			s_BlockListFunctions.Add(typeof(IFIoBlock), new BlockListFunction(true, false, systemFb));
			s_BlockListFunctionsSecondLayer.Add(typeof(IFOrganisationBlock), new BlockListFunction(true, false, fob));
			s_BlockListFunctionsSecondLayer.Add(typeof(IFCodedBlock), new BlockListFunction(true, false, systemFb));
			s_BlockListFunctionsSecondLayer.Add(typeof(IFLibraryBlock), new BlockListFunction(false, false, systemFb));
			s_BlockListFunctionsSecondLayer.Add(typeof(IFSystemBlock), new BlockListFunction(false, false, systemFb));
			s_BlockListFunctionsSecondLayer.Add(typeof(IDriverInstance), new BlockListFunction(false, true, null));
			s_BlockListFunctionsSecondLayer.Add(typeof(IFFrameBlock), new BlockListFunction(false, false, systemFb));
		}

		/// <summary>
		/// Determines the block function in F-Program.
		/// </summary>
		/// <returns>Returns the function of the current block.</returns>
		protected override MultiLanguageString DetermineBlockFunctionInFProgram()
		{
			MultiLanguageString result = null;
			bool stringIsDetermined = false;
			if (HasBlockListFunction)
			{
				// Entries with GetClassicFunctionString true, and blocks without an entry, fall
				// back to the KnowHow lookup.
				if (CurrentBlockListFunction.GetClassicFunctionString == false)
				{
					result = (MultiLanguageString)CurrentBlockListFunction.FunctionString;
					stringIsDetermined = true;
				}
			}
		
			if (stringIsDetermined == false)
			{
				result = this.TableInternal.KnowHow.GetFBlkFunction(BlockInternal, TableInternal, TableInternal.Runtimegroups);
			}
		
			return result;
		}

		/// <summary>
		/// Gets the compare state of the element.
		/// </summary>
		protected override FailsafeCompareState ElementCompareState
		{
			get
			{
				if (this.TableInternal.ConnectionState != ConnectionState.Online)
				{
					return FailsafeCompareState.Unknown;
				}

				// The order of checks matters: offline availability comes first, then existence
				// online, then the compile mode, then the online signature.
				if (IsOfflineSignatureAvailable())
				{
					if (this.OfflineOnlineStatus.CompareState == Automation.DomainModel.OnlineCompareState.NotExisting)
					{
						return FailsafeCompareState.OfflineOnly;
					}

					// Under CompileWithoutF, plain blocks are left Unknown, because their
					// signatures are not compared.
					if (this.FBlock.FCpu.FProgramSettings.FastCommissioningCompileKind.Equals(FastCommissioningCompileKind.CompileWithoutF))
					{
						if (this.IsPlainBlock())
						{
							return FailsafeCompareState.Unknown;
						}
					}

					if (IsOnlineSignatureAvailable())
					{
						// Blocks whose F signature is hidden are reported as Unchanged whenever
						// both signatures exist, without comparing the values.
						if (IsHideFSignature() == true)
						{
							return FailsafeCompareState.Unchanged;
						}

						if (m_OnlineSignatureValue == m_OfflineSignatureValue)
						{
							// Equal signatures greater than zero still count as Different unless
							// the block is used and fully compiled; equal zero signatures count as
							// Unchanged.
							if (m_OnlineSignatureValue > 0 && this.ElementUsedAndCompiled != FailsafeBlockUsedAndCompiledState.UsedAndCompiled)
							{
								return FailsafeCompareState.Different;
							}
							return FailsafeCompareState.Unchanged;
						}

						return FailsafeCompareState.Different;
					}
					else
					{
						return FailsafeCompareState.OfflineOnly;
					}
				}
				else if (IsOnlineSignatureAvailable())
				{
					return FailsafeCompareState.OnlineOnly;
				}

				return FailsafeCompareState.Unknown;
			}
		}

		/// <summary>
		/// Determines whether the specified F block is plain block.
		/// </summary>
		/// <returns>Returns true if the specified F block is plain block; otherwise, false.</returns>
		private bool IsPlainBlock()
		{
			return FBlock.GetFBlockExtension<IFBlockExtension>() is IFPlainBlock;
		}

		/// <summary>
		/// Gets the state if the block is used in a failsafe program and compiled.
		/// </summary>
		protected override FailsafeBlockUsedAndCompiledState ElementUsedAndCompiled
		{
			get
			{
				// This reads Block.CoreObject, while the FBlock property wraps
				// OfflineElementCoreObject.
				if (!this.FailsafeObjectFactory.TryCreate<IFBlock>(Block.CoreObject, out var fBlock))
				{
					return FailsafeBlockUsedAndCompiledState.NotUsedOrNotCompiled;
				}

				if (!fBlock.IsValid)
				{
					return FailsafeBlockUsedAndCompiledState.None;
				}

				// Blocks whose target is an online controller target report None instead of a used
				// or compiled state.
				if (fBlock.ExtractEncapsulatedCoreObject().GetTarget().GetObjectType()
				    .IsTypeOf(typeof(Welrator.HwConfiguration.Online.Model.S7ControllerOnlineTargetData)))
				{
					return FailsafeBlockUsedAndCompiledState.None;
				}

				if (fBlock.UsedInFProgram)
				{
					if (fBlock.CompileState == Welrator.Lang.BlockHandling.DOLExternal.ChangeState.Unchanged)
					{
						return FailsafeBlockUsedAndCompiledState.UsedAndCompiled;
					}
					else if (fBlock.CompileState == Welrator.Lang.BlockHandling.DOLExternal.ChangeState.Changed)
					{
						return FailsafeBlockUsedAndCompiledState.UsedAndIncompletelyCompiled;
					}
				}

				return FailsafeBlockUsedAndCompiledState.NotUsedOrNotCompiled;
			}
		}

		/// <summary>
		/// Gets the online signature.
		/// </summary>
		protected override string GetOnlineSignature()
		{
			bool showFSignature = true;
			string signatureValue = string.Empty;

			if (HasBlockListFunction)
			{
				showFSignature = CurrentBlockListFunction.ShowFSignature;
			}

			var failsafeBlockTable = TableInternal;
			if (failsafeBlockTable != null)
			{
				var onlineBlock = failsafeBlockTable.GetOnlineBlock(this);

				if (onlineBlock != null && onlineBlock.IsSpecificBlockExisting)
				{
					// The signature is cast to uint so that the stored long is never negative;
					// even an online signature of 0 is stored and counts as available.
					var signature = (uint)onlineBlock.FunctionalSignature;
					m_OnlineSignatureValue = signature;
					// A zero signature, or one configured as hidden, is still stored for
					// comparison but shown as empty text.
					if (signature != 0 && showFSignature)
					{
						BlockSignatureConverter converter = new BlockSignatureConverter();
						signatureValue = converter.ConvertSignature(signature);
					}
				}
			}

			return signatureValue;
		}

		/// <summary>
		/// Gets the block signature for a specific firmware block.
		/// </summary>
		/// <param name="block">The block to get the signature from.</param>
		/// <returns>Returns the block signature.</returns>
		protected override string GetBlockSignature(IBlock block)
		{
			string signatureValue = string.Empty;
			BlockSignatureConverter converter = new BlockSignatureConverter();

			if (block != null && block.CoreObject != null)
			{
				IObjectTypeInfo objectTypeInfo = block.CoreObject.GetObjectType();
				// Online block data takes its signature from the table's online block; this
				// updates only the online value, not the offline one.
				if (objectTypeInfo.IsTypeOf(typeof(Lang.Model.Blocks.OnlineCodeBlockData)) ||
				    objectTypeInfo.IsTypeOf(typeof(Lang.Model.Blocks.OnlineDataBlockData)))
				{
					var failsafeBlockTable = TableInternal;
					if (failsafeBlockTable != null)
					{
						var onlineBlock = failsafeBlockTable.GetOnlineBlock(this);
						if (onlineBlock != null)
						{
							signatureValue = converter.ConvertSignature((uint)onlineBlock.FunctionalSignature);
							m_OnlineSignatureValue = (uint)onlineBlock.FunctionalSignature;
						}
					}
				}
				else if (this.FBlock != null)
				{
					var signaturesup = FBlock.GetSupplement<IBlockSignatureSupplement>();

					if (HasBlockListFunction)
					{
						// Blocks with a list entry store the functional signature as the offline
						// value; blocks without one store the CRC, while the displayed text is the
						// checksum.
						m_OfflineSignatureValue = signaturesup.FunctionalSignature.Value;
						if (CurrentBlockListFunction.ShowFSignature && signaturesup.FunctionalSignature.Value != 0)
						{
							signatureValue = converter.ConvertSignature(signaturesup.FunctionalSignature.Value);
						}
					}
					else
					{
						signatureValue = FBlock.Checksum;
						m_OfflineSignatureValue = FBlock.BlockCrc.Crc;
					}
				}
			}

			return signatureValue;
		}

		/// <summary>
		/// Determines whether the offline signature is available.
		/// </summary>
		/// <returns>Returns true, if the offline signature is available.</returns>
		private bool IsOfflineSignatureAvailable()
		{
			if (IsOfflineElementCoreObjectValid == false)
			{
				return false;
			}

			// The offline signature is computed only once; after the first read, a stored value of
			// 0 or more is reused.
			if (m_OfflineSignatureValue < 0)
			{
				this.GetBlockSignature(BlockOfflineInternal);
			}
			return m_OfflineSignatureValue > -1;
		}

		/// <summary>
		/// Determines whether the online signature is available.
		/// </summary>
		/// <returns>Returns true, if the online signature is available.</returns>
		private bool IsOnlineSignatureAvailable()
		{
			// Fetched anew on every call, because GetOnlineSignature refreshes
			// m_OnlineSignatureValue as a side effect.
			m_OnlineSignatureValue = -1;
			this.GetOnlineSignature();
			return m_OnlineSignatureValue > -1;
		}

		/// <summary>
		/// Determines whether [is hide f signature].
		/// </summary>
		/// <returns>Returns true if the f signature should be hided.</returns>
		private bool IsHideFSignature()
		{
			return HasBlockListFunction && CurrentBlockListFunction.ShowFSignature == false;
		}

		/// <summary>
		/// Tries to get the block list function.
		/// </summary>
		/// <param name="fBlock">The fail safe block.</param>
		/// <param name="blockListFunction">The block list function.</param>
		/// <returns>Returns true if the block list function was found and found out for use.</returns>
		private bool TryGetBlockListFunction(IFBlock fBlock, out BlockListFunction blockListFunction)
		{
			blockListFunction = null;

			if (fBlock != null && fBlock.IsValid)
			{
				var interfaces = fBlock.GetType().GetInterfaces();
				// Level 0 checks the interfaces of the block itself; level 1 checks those of its
				// FBlockExtension. The first layer is always tried before the second layer within
				// each level.
				byte level = 0;

				while (level < 2)
				{
					foreach (var interfaceType in interfaces)
					{
						if (s_BlockListFunctions.ContainsKey(interfaceType))
						{
							blockListFunction = s_BlockListFunctions[interfaceType];
							return true;
						}
					}

					foreach (var interfaceType in interfaces)
					{
						if (s_BlockListFunctionsSecondLayer.ContainsKey(interfaceType))
						{
							blockListFunction = s_BlockListFunctionsSecondLayer[interfaceType];
							return true;
						}
					}

					interfaces = fBlock.FBlockExtension.GetType().GetInterfaces();
					level++;
				}
			}

			return false;
		}
	}
}
