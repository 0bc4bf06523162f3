using System;
using System.Collections;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  /// <summary>
  /// Maps each instruction block to exactly one block context group; enumeration yields the groups,
  /// not the blocks.
  /// </summary>
  internal class GlobalAndCallTree : IGlobalAndCallTree
  {
    private readonly Dictionary<IInstructionBlock , IBlockContextGroup> m_InstructionBlockMap = new Dictionary<IInstructionBlock, IBlockContextGroup>();

    public IBlockContextGroup GetGroupForInstructionBlock(IInstructionBlock instructionBlock)
    {
      if (instructionBlock == null)
      {
        throw new ArgumentNullException(nameof(instructionBlock));
      }
      // A missing block is an error rather than null, so every block must be added before lookup.
      if (!m_InstructionBlockMap.TryGetValue(instructionBlock, out var result))
      {
        throw new InvalidOperationException("No BlockContextGroup exists!");
      }
      return result;
    }

    public void Add(IInstructionBlock instructionBlock, IBlockContextGroup blockContextGroup)
    {
      if (instructionBlock == null)
      {
        throw new ArgumentNullException(nameof(instructionBlock));
      }
      if (blockContextGroup == null)
      {
        throw new ArgumentNullException(nameof(blockContextGroup));
      }
      // Dictionary.Add throws on a duplicate block, so each block can be registered only once.
      m_InstructionBlockMap.Add(instructionBlock, blockContextGroup);
    }

    public IEnumerator<IBlockContextGroup> GetEnumerator()
    {
      return m_InstructionBlockMap.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
