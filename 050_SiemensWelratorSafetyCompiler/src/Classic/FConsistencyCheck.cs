using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
	/// <summary>
	/// Consistency check and feedback generation management class.
	/// </summary>
	internal class FConsistencyCheck
	{
		#region Enumerations

		internal enum CheckType
		{
			None,			// no current consistency check
			Partial,		// consistency check is done for a single block
			Global,			// consistency check is done for all relevant blocks			
		}

		#endregion Enumerations

		#region Class Attributes

		private FConsistencyCheck.CheckType m_CheckType;
		
		/// <summary>
		/// Get the knowhow management type.
		/// </summary>
		internal ILibraryKnowHow KnowHow { get; }

		/// <summary>
		/// Factory to create failsafe features dependent on the class.
		/// </summary>
		public IFailsafeObjectFactory FailsafeObjFactory { get; private set; }

        /// <summary>
        /// This member variable describes whether the FLibProxy-Check in the
        /// FBlockConsistencyChecker is activated. Used to suppress an empty consistency
        /// check - especially FLibProxy-Check - for Motorola Libs.
        /// </summary>
        private readonly bool m_FlibProxyCheckActive;

		private readonly IFeedbackContext m_Feedback;

		private int m_ErrorCount;
		private int m_WarnCount;

		/// <summary>
		/// Gets or sets the message cell.
		/// </summary>
		/// <value>The message cell.</value>
		internal IMessageCell ParentMessageCell { get; set; }


		internal int ErrCount { get { return m_ErrorCount; } }
		internal int WarnCount { get { return m_WarnCount; } }

		/// <summary>
		/// Gets a compileFactory
		/// </summary>
		/// <value>The compileFactory interface.</value>
		internal IClassicCompileFactory CompileFactory { get; }
		
		#endregion Class Attributes

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		internal FConsistencyCheck(IFailsafeProgram prog, IClassicCompileFactory compileFactory)
		{
			this.m_CheckType = CheckType.None;
            // Always false, because nothing in this class sets it afterwards.
            this.m_FlibProxyCheckActive = false;
			this.Program = prog;
			this.CompileFactory = compileFactory;
			// With a null program, feedback and know-how stay null. The know-how queries then
			// return false, but LogHint needs m_Feedback.
			if (prog != null)
			{
				this.m_Feedback = prog.FeedbackContext;
				this.KnowHow = prog.KnowHow;
			}
		}

		#endregion Constructor

		/// <summary>
		/// Gets the type of the current consistency check.
		/// </summary>
		internal FConsistencyCheck.CheckType GetCheckType()
		{
			return this.m_CheckType;
		}

		/// <summary>
		/// Gets the failsafe program.
		/// </summary>
		/// <value>The program interface.</value>
		internal IFailsafeProgram Program { get; }

		/// <summary>
		/// Ask the failsafe program whether this block as F_Block type.
		/// </summary>
		/// <param name="block">The block to query.</param>
		/// <returns></returns>
		internal FailsafeBlockType GetS7FBlkType(IOfflineBlockBase block)
		{
			IFailsafeInternProgram failsafeInternProgram = this.Program as IFailsafeInternProgram;
			if (failsafeInternProgram != null) {
				return failsafeInternProgram.GetS7FBlkType(block);
			}
			// Without the internal program interface the type is unknown.
			return FailsafeBlockType.unknown;
		}

		/// <summary>
		/// Ask the failsafe program whether this block has one of the F_Block sub types.
		/// </summary>
		/// <param name="block">The block to query.</param>
		/// <returns></returns>
		internal FailsafeBlockSubtype GetSubBlkType(IOfflineBlockBase block)
		{
			IFailsafeInternProgram failsafeInternProgram = this.Program as IFailsafeInternProgram;
			if (failsafeInternProgram != null) {
				return failsafeInternProgram.GetSubBlkType(block);
			}
			// Without the internal program interface the subtype defaults to any.
			return FailsafeBlockSubtype.any;
		}
		
		/// <summary>
		/// Ask the failsafe knowhow management class whether a block parameter is relevant 
		/// within the framework of consistency checking.
		/// </summary>
		/// <param name="author">Author of the F_Block.</param>
		/// <param name="blkName">Name of the F_Block.</param>
		/// <param name="paramName">Name of the F_Block parameter.</param>
		/// <returns></returns>
		internal bool IsRelevantFLibBlkParam(string author, string blkName, string paramName)
		{
			// The first know-how argument is always passed as null here.
			return (this.KnowHow != null) && this.KnowHow.IsRelevantFLibBlkParam(null, author, blkName, paramName);
		}


		/// <summary>
		/// Ask the failsafe knowhow management class whether a block type is considered
		/// as 'F_Application Block'.
		/// </summary>
		/// <param name="type">Type of the block to query.</param>
		/// <returns></returns>
		internal bool IsFApplicationBlk(FailsafeBlockType type)
		{
			return (this.KnowHow != null) && this.KnowHow.IsFApplicationBlk(type);
		}


		/// <summary>
		/// Ask the failsafe knowhow management class whether a datatype can be used within
		/// F_Blocks.
		/// </summary>
		/// <param name="dataType">The datatype to query.</param>
		/// <returns></returns>
		internal bool CanUseDataType(TypeClass dataType)
		{
			return (this.KnowHow != null) && this.KnowHow.CanUseDataType(dataType);
		}


		/// <summary>
		/// Ask the failsafe knowhow management class whether this operation type
		/// has ENable and ENableOutput pins.
		/// </summary>
		/// <param name="treeID">The operation to query.</param>
		/// <returns></returns>
		internal bool HasEnEno(GateType treeID)
		{
			return (this.KnowHow != null) && this.KnowHow.HasEnEno(treeID);
		}


		/// <summary>
		/// Ask the failsafe knowhow management class whether this operation/function
		/// is allowed to used within F_Blocks.
		/// </summary>
		/// <param name="commandID">The operation/subroutine to query.</param>
		/// <returns></returns>
		internal bool CanUseTreeOp(GateType commandID)
		{
			return (this.KnowHow != null) && this.KnowHow.CanUseTreeOp(commandID);
		}


        /// <summary>
        /// Logs a hint in the pane and returns a new feedback context whose ParentMessageCell is
        /// the logged cell, so follow-up messages can nest under it. m_Feedback must not be null,
        /// so a program must have been given at construction.
        /// </summary>
        internal void LogHint(string text, string subText, IOfflineBlockBase blk, IFObject pathInfo, IMessageCell parentMessageCell, out IFProgFeedbackContext failsafeFeedback)
        {
            object[] args = null;
			string[] subTextArray = null;
            ILocationNavigator failsafeLocationNavigator = null;
			if (blk != null)
			{
				if (pathInfo != null)
				{
                    // With a block, navigation opens the block; pathInfo, if present, adds a
                    // sub-location by its name.
                    failsafeLocationNavigator = new Automation.Basics.Goto.CommandLocationNavigator(this.Program.CreateEditCommand(blk, null),
                        new FailsafeLocationNavigator(pathInfo.Name));
				}
				else
				{
					failsafeLocationNavigator = new CommandLocationNavigator(this.Program.CreateEditCommand(blk, null));
				}
			}
			else
			{
				if (pathInfo != null)
				{
					ICommand command = null;
					IFRuntimegroup runtimeGroup = pathInfo as IFRuntimegroup;
					// Runtime groups with valid failsafe info get a dedicated edit command; all
					// others fall back to the program tree entry.
					if (runtimeGroup != null && runtimeGroup.HasValidFailsafeInfo)
					{
						IFailsafeInternProgram internalProgram = this.Program as IFailsafeInternProgram;
						if (internalProgram != null)
						{
							command = internalProgram.CreateEditCommand(runtimeGroup.FailsafeInfo, null,
                                FailsafeLeaf.RuntimeGroup, pathInfo);
						}
					}
					if (command == null)
					{
						command = this.Program.CreateEditCommand(pathInfo.ExtractEncapsulatedCoreObject(), null,
						                                         FailsafeLeaf.F_ProgTree, null);
					}
				    failsafeLocationNavigator = new CommandLocationNavigator(command, new FailsafeLocationNavigator(pathInfo.Name));
				}
			}
			// The sub-text is passed both as message argument and as sub-text line.
			if (subText != null)
			{
				subTextArray = new [] {subText};
				args = new object[] { subText };
			}
			var mc = new MessageCellParameters(failsafeLocationNavigator, args);

			failsafeFeedback = new FProgFeedbackContext();
		    failsafeFeedback.AttachedFeedbackContext = this.m_Feedback;
			failsafeFeedback.ParentMessageCell =
				this.m_Feedback.Log("FeedbackFCompiler", text, DisplayStrategy.InPane, mc, subTextArray, parentMessageCell);

			// The navigator is set again on the returned cell as well as being passed in the
			// parameters.
			failsafeFeedback.ParentMessageCell.LocationNavigator = failsafeLocationNavigator;

        }


		internal void LogMessageForFModule(IFeedbackContext feedback, MessageClass messType, 
			string messageId, IFModule fModule, IFObject gotoObject, params object[] myParams)
		{
			IFeedbackContext fb = feedback;
			if (fb == null)
			{
				fb = this.m_Feedback;
			}

			// Without a program nothing is logged or counted, because edit commands cannot be
			// created.
			if (this.Program != null)
			{
				// Asks the safety client service for a module-specific navigator first. fModule
				// and its FCpu must not be null.
				var locationNavigator = CompileFactory.GetSafetyClientService().GetLocationNavigatorForModule(fModule.FCpu.ExtractEncapsulatedCoreObject(),
				                                                                                              fModule.ExtractEncapsulatedCoreObject(),
				                                                                                              messageId);

				// The fallback uses gotoObject, which must not be null when the service returns no
				// navigator.
				if (locationNavigator == null)
				{
					locationNavigator = new CommandLocationNavigator(this.Program.CreateEditCommand(gotoObject.ExtractEncapsulatedCoreObject(), null,
					                                                                                FailsafeLeaf.F_ProgTree, null));
				}

				var mc = new MessageCellParameters(locationNavigator, myParams);

				switch (messType)
				{
					case MessageClass.Error:
					case MessageClass.InternalError:
						this.m_ErrorCount++;
						break;

					case MessageClass.Warning:
						this.m_WarnCount++;
						break;

					default: break;
				}

				// Immediate display with ParentMessageCell as parent, so module messages nest
				// under the current check's cell.
				fb.Log("FeedbackFCompiler", messageId, DisplayStrategy.Immediate, mc, null, this.ParentMessageCell);
			}
		}

		
		internal void LogMessage(IFeedbackContext feedback, MessageClass messType, string messageId, IFObject gotoObject, params object[] myParams)
		{
			IFeedbackContext fb = feedback;
			if (fb == null) {
				fb = this.m_Feedback;
			}

			if (this.Program != null)
			{
				ILocationNavigator editCommand = null;
				// A null gotoObject yields a message without navigation instead of failing.
				if (gotoObject != null)
				{
					editCommand = new CommandLocationNavigator(this.Program.CreateEditCommand(gotoObject.ExtractEncapsulatedCoreObject(), null,
					                                                                          FailsafeLeaf.F_ProgTree, null));
				}
				
				var mc = new MessageCellParameters(editCommand, myParams);

				// Error and InternalError both raise the error count, Warning raises the warning
				// count, and all other classes are logged without counting.
				switch (messType)
				{
					case MessageClass.Error:
					case MessageClass.InternalError:
						this.m_ErrorCount++;
						break;

					case MessageClass.Warning:
						this.m_WarnCount++;
						break;

					default: break;
				}

				fb.Log("FeedbackFCompiler", messageId, DisplayStrategy.Immediate, mc, null, this.ParentMessageCell);
			}
		}


		internal void LogMessage(IFeedbackContext feedback, MessageClass messType, string messageId, IFailsafeNet net, int uid, params object[] myParams)
		{
			if (net != null)
			{
				var fCompileUnit = net.Unit;
				IFailsafeProxyBlock parentProxy = net.Parent;
				IFCodeBlock failsafeBlockWithoutShadow = null;
				if (parentProxy != null)
				{
					// Net, uid and the shadow-free block decide where this message navigates;
					// without a parent proxy the message still logs, but against net.Unit and with
					// no location.
					var block = parentProxy.Block;
					failsafeBlockWithoutShadow = parentProxy.BlockWithoutShadow;
					if ((block != null) && (failsafeBlockWithoutShadow != null))
					{
						// NetNum indexes the shadow-free block's compile units. If it is past
						// their end, net.Unit is kept, so the message never fails on a short list;
						// for example, NetNum 3 with 3 units keeps net.Unit.
						int netIndex = net.NetNum;
						var compileUnits = failsafeBlockWithoutShadow.GetCompileUnits();
						if (compileUnits.Count() > netIndex)
						{
							fCompileUnit = compileUnits.ElementAt(netIndex);
						}
					}
				}
				
				// Counting happens before the null check on the compile unit, so errors and
				// warnings count even when no message is logged.
				switch (messType)
				{
					case MessageClass.Error:
					case MessageClass.InternalError:
						this.m_ErrorCount++;
						break;

					case MessageClass.Warning:
						this.m_WarnCount++;
						break;

					default: break;
				}
				// Without a compile unit nothing is logged. Without the shadow-free block the
				// message is logged with a null navigator.
				if (fCompileUnit != null) {
					ILocationNavigator locationNavigator = null;
					ILocationNavigator subLocationNavigator = new FailsafeLocationNavigator(net);
					if (failsafeBlockWithoutShadow != null) {
						var parameters = new NameObjectCollection();
						parameters.Add("NetId", fCompileUnit.RefId);
						parameters.Add("UId", uid);

						locationNavigator = new CommandLocationNavigator(this.Program.CreateEditCommand(failsafeBlockWithoutShadow,
						                                                                                parameters),
						                                                 subLocationNavigator);
					}
					var mc = new MessageCellParameters(locationNavigator, myParams);
					// Unlike the other overloads, a null feedback context does not fall back to
					// m_Feedback here, and there is no parent message cell.
					feedback.Log("FeedbackFCompiler", messageId, DisplayStrategy.Immediate, mc);
				}
			}
			else {
				// A null net is logged as a message without a goto target through the IFObject
				// overload.
				this.LogMessage(feedback, messType, messageId, null, myParams);
			}
		}

		#region Consistency Check

		/// <summary>
		/// Consistency check for the whole program.
		/// </summary>
		/// <param name="program">The program to check.</param>
		/// <param name="parentMessageCell">The parent level of the message cell.</param>
		/// <param name="failsafeKnowHowFactory">The failsafe knowhow management class.</param>
		/// <param name="failsafeObjectFactory">The failsafe object factory.</param>
		internal void Check(IFailsafeProgram program, IMessageCell parentMessageCell,
		                    IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeObjectFactory failsafeObjectFactory)
		{
			// The factory is stored even when program is null.
			this.FailsafeObjFactory = failsafeObjectFactory;
			if (program != null)
			{
				// The check type is Global only while the checker runs, so checkers can query
				// GetCheckType. An exception in the checker leaves it set, because there is no
				// finally.
				this.m_CheckType = CheckType.Global;
				var checker = new FProgramConsistencyChecker(this);
				checker.Check(program, parentMessageCell, failsafeKnowHowFactory, failsafeObjectFactory);
				this.m_CheckType = CheckType.None;
			}
		}


		/// <summary>
		/// Consistency check for the F_Block.
		/// </summary>
		/// <param name="proxyBlk">The F_Block to check.</param>
		/// <param name="parentMessageCell">The parent level of the message cell.</param>
		/// <param name="failsafeObjectFactory">The failsafe object factory.</param>
		internal void Check(F_ProxyBlock proxyBlk, IMessageCell parentMessageCell, IFailsafeObjectFactory failsafeObjectFactory)
		{
			this.FailsafeObjFactory = failsafeObjectFactory;
			if (proxyBlk != null) {
				// Partial marks a single-block check for the duration of the call.
				this.m_CheckType = CheckType.Partial;
				var checker = new FBlockConsistencyChecker(this, null);
				checker.Check(proxyBlk, null, parentMessageCell);
				this.m_CheckType = CheckType.None;
			}
		}


		/// <summary>
		/// Consistency check for a F_User_UDT block and all referenced UDTs.
		/// </summary>
		/// <param name="userDB">The user DB to check.</param>
		/// <param name="parentMessageCell">The parent level of the message cell.</param>
		internal void Check(IFDataBlock userDB, IMessageCell parentMessageCell)
		{
			if (userDB != null) {
				this.m_CheckType = CheckType.Partial;
				var checker = new FBlockConsistencyChecker(this, null);
				checker.Check(userDB, null, parentMessageCell);
				this.m_CheckType = CheckType.None;
			}
		}


		/// <summary>
		/// Query whether the FLibProxy-Check is activated.
		/// </summary>
		/// <returns>TRUE, if FLibProxy-Check is activated.<br/>
		///          FALSE, otherwise.</returns>
		internal bool GetFLibProxyCheckActive()
		{
			return this.m_FlibProxyCheckActive;
		}


		#endregion Consistency Check

		/// <summary>
		/// ask whether the given blk is a fLib blk in the safety or applicationspace.
		/// </summary>
		/// <param name="blk">the blk to check</param>
		/// <param name="prog">the fsprog</param>
		/// <returns></returns>
		internal static bool IsFLibBlk(IOfflineBlockBase blk, IFailsafeProgram prog) {
			// Blocks written in the F system or F application language count as F library blocks
			// without further queries.
			if (blk.Language == ProgrammingLanguage.S7_F_System || blk.Language == ProgrammingLanguage.S7_F_Application)
			{
				return true;
			}
			if (blk.IsValid) {
				var s7FBlkType = FailsafeBlockType.unknown; // default
				// Without the internal program interface the type stays unknown, and the know-how
				// is asked about that.
				if (prog is IFailsafeInternProgram fsip) {
					s7FBlkType=fsip.GetS7FBlkType(blk);
				}
				// prog must not be null. When KnowHow is null, the second branch reads KnowHow
				// again through the internal interface.
				if (prog.KnowHow != null) {
					if (prog.KnowHow.IsFSystemBlk(s7FBlkType) || prog.KnowHow.IsFApplicationBlk(s7FBlkType)) {
						return true;
					}
				} else if (prog is IFailsafeInternProgram prt) {
					if (prt.KnowHow.IsFSystemBlk(s7FBlkType) || prt.KnowHow.IsFApplicationBlk(s7FBlkType)) {
						return true;
					}
				}
			}
			return false;
		}
	}
}
