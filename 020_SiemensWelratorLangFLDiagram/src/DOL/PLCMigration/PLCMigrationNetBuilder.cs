/*
 * Implements the migration net builder interface over one net by forwarding each create call to
 * the net's builder helper. A gate type is first mapped to its internal form through the net's
 * gate type mapper. Every element is added with ElementAddMode.Append and -1, and the result is
 * cast to the matching migration type. The members are explicit interface implementations, so
 * callers reach them only through a VELVOTROMigrationNetBuilder reference.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PLCMigration
{
	class PLCMigrationNetBuilder : VELVOTROMigrationNetBuilder
	{
		public PLCMigrationNetBuilder(IFLDNet net)
		{
			if (net == null)
				throw new ArgumentNullException("net");
			Net = net;
		}

		/// <summary>
		/// Set once in the constructor, which rejects null.
		/// </summary>
		private IFLDNet						Net							{ get; }
		/// <summary>
		/// Read from the net on each access rather than cached here.
		/// </summary>
		private IFLDNetBuilderHelper		NetBuilder					{ get { return Net.NetBuilder; } }
		private GateTypeInternal GetGateTypeInternal(GateType gateType)
			=>	Net.AccessHelper.GateTypeMapper.GetGateTypeInternal(gateType);

		#region VELVOTROMigrationNetBuilder
		/// <summary>
		/// numberOfOutputs is forwarded unchanged; the cast throws InvalidCastException if the
		/// created part does not implement VELVOTROMigrationPart.
		/// </summary>
		VELVOTROMigrationPart VELVOTROMigrationNetBuilder.CreatePartForMove(int? uId, GateType gateType, int numberOfOutputs)
			=> (VELVOTROMigrationPart)NetBuilder.CreatePartForMove(uId, GetGateTypeInternal(gateType), numberOfOutputs, ElementAddMode.Append, -1);
		VELVOTROMigrationPart VELVOTROMigrationNetBuilder.CreatePartForReturn(int? uId, GateType gateType)
			=> (VELVOTROMigrationPart)NetBuilder.CreatePartForReturn(uId, GetGateTypeInternal(gateType), ElementAddMode.Append, -1);
		VELVOTROMigrationPart VELVOTROMigrationNetBuilder.CreatePartForNot(int? uId, GateType gateType)
			=> (VELVOTROMigrationPart)NetBuilder.CreatePartForNot(uId, GetGateTypeInternal(gateType), ElementAddMode.Append, -1);
		VELVOTROMigrationPart VELVOTROMigrationNetBuilder.CreatePartForCompareContact(int? uId, GateType gateType, ISplSwType compareOperandType)
			=> (VELVOTROMigrationPart)NetBuilder.CreatePartForCompareContact(uId, GetGateTypeInternal(gateType), compareOperandType, ElementAddMode.Append, -1);		
		/// <summary>
		/// The instance and callee references are cast back to IFLDReference, which throws
		/// InvalidCastException for an object that does not implement it; null passes through the
		/// cast.
		/// </summary>
		VELVOTROMigrationCallPart VELVOTROMigrationNetBuilder.CreatePartForCallPart(int? uId, GateType gateType, IBlockInterfaceInfo blockInterface, VELVOTROMigrationReference instance, VELVOTROMigrationReference callee)
			=> (VELVOTROMigrationCallPart)NetBuilder.CreatePartForCallPart(uId, GetGateTypeInternal(gateType), blockInterface, (IFLDReference)instance, (IFLDReference)callee, ElementAddMode.Append, -1);
		VELVOTROMigrationWire VELVOTROMigrationNetBuilder.CreateWire(int? uId)
			=>(VELVOTROMigrationWire)NetBuilder.CreateWire(uId, ElementAddMode.Append, -1);
		VELVOTROMigrationLabel VELVOTROMigrationNetBuilder.CreateLabel(int? uId)
			=> (VELVOTROMigrationLabel)NetBuilder.CreateLabel(uId, ElementAddMode.Append, -1);
		VELVOTROMigrationReference VELVOTROMigrationNetBuilder.CreateReference(int? uId)
			=>  (VELVOTROMigrationReference)NetBuilder.CreateReference(uId, ElementAddMode.Append, -1);
		/// <summary>
		/// Takes no gate type, so no mapping is done; it reaches the builder through
		/// Net.NetBuilder, the same object the NetBuilder property returns.
		/// </summary>
		VELVOTROMigrationInstructionPart VELVOTROMigrationNetBuilder.CreatePartForInstructionPart(int? uId, IInstruction instruction)
			=> (VELVOTROMigrationInstructionPart)Net.NetBuilder.CreatePartForInstructionPart(uId, instruction, ElementAddMode.Append, -1);
		#endregion VELVOTROMigrationNetBuilder
	}
}
