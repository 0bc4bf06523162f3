namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
	using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
	using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

	using System.Collections.Generic;

	//---------------------------------------
	//  DebugUnitBreakPointSupplierSTLClassic
	//---------------------------------------
	/// <summary>
	/// Class implements the IDebugUnitBreakPointSupplier interface and provides functionality for classic Awl.
	/// </summary>
	internal class DebugUnitBreakPointSupplierSTLClassicV12_0 : DebugUnitBreakPointSupplierBaseV12_0
	{
		//---------------------------------------
		//  DebugUnitBreakPointSupplierSTLClassic
		//---------------------------------------
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="debugUnitSupplierAwlAndFldBase">DebugUnitSupplierAwlAndFldBase.</param>
		public DebugUnitBreakPointSupplierSTLClassicV12_0(DebugUnitSupplierSTLAndFldBaseV12_0 debugUnitSupplierAwlAndFldBase) : base(debugUnitSupplierAwlAndFldBase)
		{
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
		/// <returns>FoundSAC.Failed, when calculation is ailed, otherwise FoundSAC.Found.</returns>
		public override FoundSAC CalcNextBreakPointAddress(long sac, bool includedAddress, bool stepInto, out bool isVisible, out long nextBreakPointSac, out int statementLength, out int uId, out bool useBreakpointBeforeExecution)
		{
			FoundSAC result = FoundSAC.Failed;

			isVisible = true;
			// long.MaxValue marks "nothing found yet"; any candidate below it replaces the current
			// best.
			nextBreakPointSac = long.MaxValue;
			statementLength = 0;
			uId = 0;
			useBreakpointBeforeExecution = true;

			if(sac < 0)
			{
				return FoundSAC.Failed;
			}

			this.CheckDIElementsExist();

			if(this.DIElements == null ||
				this.DIElements.Count == 0)
			{
				// An empty or missing collection is NotFound, while a negative sac is Failed.
				return FoundSAC.NotFound;
			}

			// for STL breakpoints only these branch points are taken into account
			DebugInformationSTLClassicV12_0.LookAtKeyBase[] lookAtKeeys = new DebugInformationSTLClassicV12_0.LookAtKeyBase[2];
			lookAtKeeys[0] = DebugInformationSTLClassicV12_0.GetLookAtKey(DebugInformationSTLClassicV12_0.LookAtKeyEnum.BreakPoint);
			if(stepInto)
			{
				lookAtKeeys[1] = DebugInformationSTLClassicV12_0.GetLookAtKey(DebugInformationSTLClassicV12_0.LookAtKeyEnum.SingleStepIntoBreakPoint);
			}
			else
			{
				lookAtKeeys[1] = DebugInformationSTLClassicV12_0.GetLookAtKey(DebugInformationSTLClassicV12_0.LookAtKeyEnum.SingleStepOverBreakPoint);
			}

			// Over all elements the smallest qualifying SAC wins; on a tie the earliest candidate
			// found is kept, because later ones need a strictly smaller SAC.
			foreach(KeyValuePair<DIInfoPair, IDebugInformationCollectionKeyProvider> element in this.DIElements)
			{
				DebugInformationSTLClassicV12_0 debugInformationSTLClassic = element.Value as DebugInformationSTLClassicV12_0;
				if(debugInformationSTLClassic == null)
				{
					continue;
				}

				foreach(DebugInformationSTLClassicV12_0.LookAtKeyBase key in lookAtKeeys)
				{
					DebugInformationSTLClassicV12_0.LookAtPoint lookAt = debugInformationSTLClassic.LookAtPoints.Get(key);
					if(lookAt == null)
					{
						continue;
					}

					if(includedAddress)
					{
						if(lookAt.SAC >= sac && lookAt.SAC < nextBreakPointSac)
						{
							nextBreakPointSac = lookAt.SAC;
							uId = debugInformationSTLClassic.UId;
							useBreakpointBeforeExecution = (lookAt.BreakPointLocation == DebugInformationSTLClassicV12_0.BreakPointLocation.BeforeExecution);

							// Only a regular breakpoint is reported as visible; single-step points
							// are hidden.
							if(key == lookAtKeeys[0])
							{
								isVisible = true;
							}
							else
							{
								isVisible = false;
							}
						}
					}
					else if(!includedAddress)
					{
						bool condition = false;
						if(lookAt.SAC > sac && lookAt.SAC < nextBreakPointSac)
						{
							condition = true;

						}
						else if(lookAt.SAC == sac && lookAt.SAC < nextBreakPointSac && lookAt.BreakPointLocation != DebugInformationSTLClassicV12_0.BreakPointLocation.BeforeExecution)
						{
							condition = true;
						}

						if(condition)
						{
							nextBreakPointSac = lookAt.SAC;
							uId = debugInformationSTLClassic.UId;
							useBreakpointBeforeExecution = (lookAt.BreakPointLocation == DebugInformationSTLClassicV12_0.BreakPointLocation.BeforeExecution);

							if(key == lookAtKeeys[0])
							{
								isVisible = true;
							}
							else
							{
								isVisible = false;
							}
						}
					}
				}
			}
			if(nextBreakPointSac != long.MaxValue)
			{
				result = FoundSAC.Found;
				// The length is taken for the selected SAC, not for the start SAC.
				statementLength = this.GetStatementLength(nextBreakPointSac);
			}
			else
			{
				result = FoundSAC.NotFound;
			}

			return result;
		}

		/// <summary>
		/// Get UID of network from sac of breakpoint.
		/// </summary>
		/// <param name="sac">position of Breakpoint.</param>
		/// <param name="uId">uId that belonged to the nearest Breakpoint before Breakpoint at sac.</param>
		/// <returns>true if the sac et al is valid otherwise false.</returns>
		public override bool GetIdFromSac(long sac, out int uId)
		{
			bool ret = true;
			uId = 0;

			// invalid sac
			if(sac < 0)
			{
				return false;
			}

			// check if DIElements has already been loaded
			this.CheckDIElementsExist();

			if(this.DIElements == null ||
				this.DIElements.Count == 0)
			{
				return false;
			}

			// Tracks the closest breakpoint below sac so that, with no exact hit, uId is that of
			// the nearest preceding element.
			long lastBreakpointSac = -1;

			// Start exact search
			foreach(KeyValuePair<DIInfoPair, IDebugInformationCollectionKeyProvider> element in this.DIElements)
			{
				DebugInformationSTLClassicV12_0 debugInformationStlClassic = element.Value as DebugInformationSTLClassicV12_0;
				if(debugInformationStlClassic == null)
				{
					continue;
				}

				// is BreakPoint
				DebugInformationSTLClassicV12_0.LookAtPoint lookAtPoint = debugInformationStlClassic.GetLookAtPointBreakPoint();
				if(lookAtPoint != null)
				{
					if(lookAtPoint.SAC == sac)
					{
						uId = debugInformationStlClassic.UId;
						return ret;
					}
					else if(lookAtPoint.SAC < sac && lookAtPoint.SAC > lastBreakpointSac)
					{
						lastBreakpointSac = lookAtPoint.SAC;
						uId = debugInformationStlClassic.UId;
					}
				}

				// is BreakPoint for single step into
				DebugInformationSTLClassicV12_0.LookAtPoint lookAtPntSdie = debugInformationStlClassic.GetLookAtPointSingleStepIntoBreakPoint();
				if(lookAtPntSdie != null)
				{
					if(lookAtPntSdie.SAC == sac)
					{
						uId = debugInformationStlClassic.UId;
						return ret;
					}
					else if(lookAtPntSdie.SAC < sac && lookAtPntSdie.SAC > lastBreakpointSac)
					{
						lastBreakpointSac = lookAtPntSdie.SAC;
						uId = debugInformationStlClassic.UId;
					}
				}

				DebugInformationSTLClassicV12_0.LookAtPoint lookAtPntSdio = debugInformationStlClassic.GetLookAtPointSingleStepOverBreakPoint();
				if(lookAtPntSdio != null)
				{
					if(lookAtPntSdio.SAC == sac)
					{
						uId = debugInformationStlClassic.UId;
						return ret;
					}
					else if(lookAtPntSdio.SAC < sac && lookAtPntSdio.SAC > lastBreakpointSac)
					{
						lastBreakpointSac = lookAtPntSdio.SAC;
						uId = debugInformationStlClassic.UId;
					}
				}
			}

			// Returns true even when no point lies at or below sac, leaving uId as 0.
			return ret;
		}

		/// <summary>
		/// Get sac and statement length and useBreakpointBeforeExecution which belongs to the UID of network/instruction.
		/// </summary>
		/// <param name="uId">uId of network.</param>
		/// <param name="sac">sac of breakpoint. Sac is in -1 if the position of breakpoint is invalid.</param>
		/// <param name="statementLength">statement length.</param>
		/// <param name="useBreakpointBeforeExecution">position of breakpoint.</param>		
		/// <returns>true if the sac et al is valid otherwise false.</returns>
		public override bool GetSacFromId(int uId, out long sac, out int statementLength, out bool useBreakpointBeforeExecution)
		{
			sac = -1;
			statementLength = -1;
			useBreakpointBeforeExecution = true;

			DebugInformationSTLClassicV12_0 debugInformationSTLClassic = this.GetElementDI(uId) as DebugInformationSTLClassicV12_0;
			if(debugInformationSTLClassic == null)
			{
				return false;
			}

			DebugInformationSTLClassicV12_0.LookAtPoint lookAt = debugInformationSTLClassic.GetLookAtPointBreakPoint();
			if(lookAt == null)
			{
				return false;
			}

			sac = lookAt.SAC;

			// The statement length is only queried for a valid SAC and stays -1 otherwise.
			if(sac >= 0)
			{
				statementLength = ((ICodeBlock)this.DebugUnitSupplierAwlAndFldBase.CompileUnit.Parent).DebugBlockInformation.GetStatementLength(sac);
			}

			switch(lookAt.BreakPointLocation)
			{
				case DebugInformationSTLClassicV12_0.BreakPointLocation.BeforeExecution:
				{
					useBreakpointBeforeExecution = true;
					break;
				}
				case DebugInformationSTLClassicV12_0.BreakPointLocation.AfterExecution:
				{
					useBreakpointBeforeExecution = false;
					break;
				}
				default:
				{
					// An unknown breakpoint location fails the call although sac and statement
					// length were already set.
					return false;
				}
			}

			return true;
		}
	}
}
