namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
	using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
	using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
	using System;
	using System.Collections.Generic;

	//---------------------------------------
	//  DebugUnitBreakPointSupplierBase
	//---------------------------------------
	/// <summary>
	/// Base class for the break point supplier which supports FLD and AWL language.
	/// </summary>
	internal abstract class DebugUnitBreakPointSupplierBaseV12_0 : IDebugUnitBreakPointSupplier
	{
		/// <summary>
		/// Never null after construction; the constructor rejects null.
		/// </summary>
		private DebugUnitSupplierSTLAndFldBaseV12_0 m_DebugUnitSupplierAwlAndFldBase;

		//---------------------------------------
		//  DebugUnitBreakPointSupplierBase
		//---------------------------------------
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="debugUnitSupplierAwlAndFldBase">DebugUnitSupplierAwlAndFldBase.</param>
		public DebugUnitBreakPointSupplierBaseV12_0(DebugUnitSupplierSTLAndFldBaseV12_0 debugUnitSupplierAwlAndFldBase)
		{
			if(debugUnitSupplierAwlAndFldBase == null)
			{
				throw new ArgumentNullException("debugUnitSupplierAwlAndFldBase");
			}

			this.m_DebugUnitSupplierAwlAndFldBase = debugUnitSupplierAwlAndFldBase;
		}

		/// <summary>
		/// DebugUnitSupplierAwlAndFldBase.
		/// </summary>
		protected DebugUnitSupplierSTLAndFldBaseV12_0 DebugUnitSupplierAwlAndFldBase
		{
			get { return this.m_DebugUnitSupplierAwlAndFldBase; }
		}

		/// <summary>
		/// DebugBreakpoint information of statements. <uId, statement,>
		/// </summary>
		public Dictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> DIElements
		{
			get
			{
				if(this.m_DebugUnitSupplierAwlAndFldBase != null)
				{
					return this.m_DebugUnitSupplierAwlAndFldBase.DIElements;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Get the debug information of a language element.
		/// </summary>
		/// <param name="uid">Unique identifier of the language element. Used as key in the parent collection.</param>
		/// <returns>The debug information of the language element identified by uId.</returns>
		public IDebugInformationCollectionKeyProvider GetElementDI(int uid)
		{
			this.CheckDIElementsExist();
			return this.m_DebugUnitSupplierAwlAndFldBase.GetElementDI(uid);
		}

		/// <summary>
		/// Checks if DIElements collection exists.
		/// </summary>
		public void CheckDIElementsExist()
		{
			// With no supplier this does nothing, so GetElementDI would then throw on the null
			// field.
			if(this.m_DebugUnitSupplierAwlAndFldBase != null)
			{
				this.m_DebugUnitSupplierAwlAndFldBase.CheckDIElementsExist();
			}
		}

		/// <summary>
		/// obtains a statement length out of a given sac.
		/// </summary>
		/// <param name="sac">sac</param>
		/// <returns>the statement length</returns>
		public int GetStatementLength(long sac)
		{
			int result = -1;

			if(this.DebugUnitSupplierAwlAndFldBase != null)
			{
				// The statement length comes from the block-level debug information of the compile
				// unit's parent; -1 without a supplier.
				result = ((ICodeBlock)this.DebugUnitSupplierAwlAndFldBase.CompileUnit.Parent).DebugBlockInformation.GetStatementLength(sac);
			}

			return result;
		}

		/// <summary>
		/// Calculate next SAC with onBreakpoint.
		/// </summary>
		/// <param name="sac">To start searching the next SAC, which contains a breakpoint</param>
		/// <param name="includedAddress">search the next sac, which contains a breakpoint including the given one.</param>
		/// <param name="stepInto">Does it want to stop at the function call.</param>
		/// <param name="isVisible">To indicate if the next sac is a visible breakpoint.</param>
		/// <param name="nextBreakPointSac">Next sac, which contains a breakpoint.</param>
		/// <param name="statementLength">Length of the statement around the next sac.</param>
		/// <param name="uId">UID of language element containing the next sac.</param>
		/// <param name="useBreakpointBeforeExecution">breakpoint in before execution mode</param>
		/// <returns>>FoundSAC, when calculation is ailed, otherwise FoundSAC.Found.</returns>
		public abstract FoundSAC CalcNextBreakPointAddress(long sac, bool includedAddress, bool stepInto, out bool isVisible, out long nextBreakPointSac, out int statementLength, out int uId, out bool useBreakpointBeforeExecution);

		/// <summary>
		/// Get UID of network from sac of breakpoint.
		/// </summary>
		/// <param name="sac">position of Breakpoint.</param>
		/// <param name="uId">uId that belonged to the nearest Breakpoint before Breakpoint at sac.</param>
		/// <returns>true if the sac et al is valid otherwise false.</returns>
		/// <remarks>In case of AWL and structured FBD this can return another uId from the same network as giving the same sac to GetSacFromId(uid).</remarks>
		public abstract bool GetIdFromSac(long sac, out int uId);

		/// <summary>
		/// Get sac and statement length and useBreakpointBeforeExecution which belongs to the UID of network/instruction.
		/// </summary>
		/// <param name="uId">uId of network.</param>
		/// <param name="sac">sac of breakpoint. Sac is in -1 if the position of breakpoint is invalid.</param>
		/// <param name="statementLength">statement length.</param>
		/// <param name="useBreakpointBeforeExecution">position of breakpoint.</param>
		/// <returns>true if the sac et al is valid otherwise false.</returns>
		public abstract bool GetSacFromId(int uId, out long sac, out int statementLength, out bool useBreakpointBeforeExecution);
	}
}
