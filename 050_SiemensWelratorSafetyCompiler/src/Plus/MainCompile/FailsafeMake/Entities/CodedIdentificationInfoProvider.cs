/*
 * Resolves the knowledge base coded identification input for an evtalinble from the library
 * know-how of its code block, using the Definition or Instanciation context. The info is cached
 * per block after the first successful lookup. A missing library element or missing info throws
 * FailsafeException and is not cached, so a later call for the same block looks it up again.
 */
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
  internal class CodedIdentificationInfoProvider
  {
    private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
    private readonly IDictionary<IOfflineBlockBase, ICodedIdentificationInfo> m_CodedIdentificationInfos;

    public CodedIdentificationInfoProvider(ILibraryKnowHowPlus libraryKnowHowPlus)
    {
      m_LibraryKnowHowPlus = libraryKnowHowPlus;
      m_CodedIdentificationInfos = new Dictionary<IOfflineBlockBase, ICodedIdentificationInfo>();
    }

    internal ICodedIdentificationInput GetKbCodedIdentificationInput(IBlockEvtalinble evtalinble)
    {
      // An evtalinble with a data block uses the Instanciation context. Without a data block it
      // uses the Definition context.
      return GetCodedIdentificationInfoFor(evtalinble.CodeBlock.Block)
        .GetCodedIdentification(evtalinble.HasDataBlock
                                                       ? CodedIdentificationContext.Instanciation
                                                       : CodedIdentificationContext.Definition);
    }

    private ICodedIdentificationInfo GetCodedIdentificationInfoFor(IOfflineBlockBase fBlock)
    {
      ICodedIdentificationInfo codeIdentificationInfo;
      // A cache hit skips the library lookup and its checks.
      if (m_CodedIdentificationInfos.TryGetValue(fBlock, out codeIdentificationInfo))
      {
        return codeIdentificationInfo;
      }

      ILibElementInfo libElementInfo;
                                                    
      if (false == m_LibraryKnowHowPlus.TryGetLibElementInfo(fBlock, out libElementInfo, false))
      {
        throw new FailsafeException("Cannot get libElementInfo for: " + fBlock.Name);
      }

      codeIdentificationInfo = libElementInfo.CodedIdentificationInfo;

      if (codeIdentificationInfo == null)
      {
        throw new FailsafeException("Cannot get codedIdentificationInfo for: " + fBlock.Name);
      }

      // Stored only after both checks succeed, so the cache never holds null.
      m_CodedIdentificationInfos.Add(fBlock, codeIdentificationInfo);

      return codeIdentificationInfo;
    }
  }
}
