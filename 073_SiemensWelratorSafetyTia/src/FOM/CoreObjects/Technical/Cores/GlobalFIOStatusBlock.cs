/*
 * Treats a standard code block as a global F-I/O status block. It reads and writes the hardware
 * signature fields on the object linked through the CodeBlockToGlobalFIOStatusBlock relation, not
 * on the block itself. Each property get or set resolves the link again and goes through the
 * IGlobalFIOStatusBlockInfo attribute set, so nothing is cached here.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
  internal class GlobalFIOStatusBlock : StandardCodeBlock, IGlobalFIOStatusBlock
  {
    public GlobalFIOStatusBlock(ICoreObject iecplBlock, BlockData blockData)
      : base(iecplBlock, blockData)
    {
    }

    /// <summary>
    /// Resolved again on every access, so each property read or write sees the link's current
    /// target.
    /// </summary>
    private ICoreObject GlobalIOStatusBlockCoreOBject
    {
      get
      {
        return
          CoreObject
          .GetLinkedObject(
            GlobalFIOStatusBlockInfo.InRelations.CodeBlockToGlobalFIOStatusBlock);
      }
    }

    public uint HardwareSignatureDuringGeneration
    {
      get
      {
        return
          GlobalIOStatusBlockCoreOBject
          .GetAttributeSet<IGlobalFIOStatusBlockInfo>()
          .HardwareSignatureDuringGeneration;
      }
      set
      {
        GlobalIOStatusBlockCoreOBject
          .GetAttributeSet<IGlobalFIOStatusBlockInfo>()
          .HardwareSignatureDuringGeneration = value;
      }
    }

    /// <summary>
    /// Stored as an int in the attribute set. The cast to HardwareSignatureTypes does not check
    /// that the stored number is a defined member.
    /// </summary>
    public HardwareSignatureTypes HardwareSignatureType
    {
      get
      {
        return
          (HardwareSignatureTypes)GlobalIOStatusBlockCoreOBject
          .GetAttributeSet<IGlobalFIOStatusBlockInfo>()
          .HardwareSignatureType;
      }
      set
      {
        GlobalIOStatusBlockCoreOBject
          .GetAttributeSet<IGlobalFIOStatusBlockInfo>()
          .HardwareSignatureType = (int)value;
      }
    }
  }
}
