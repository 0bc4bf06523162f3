/*
 * Attaches data member initialisation protection elements, built by the protection element
 * factory, to the protection element containers of block evtalinbles. The three global data member
 * methods differ only in which factory method builds the element. All three place it through
 * GetProtectionElementContainer, so members of a multi-instance block go to the outermost parent.
 * CCorr members go to the block evtalinble that the coded tree gives for their block. Array
 * elements among them are gathered under one array element per parent, created on first use.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.ProtectionElements;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal class GlobalDataMemberInit : IGlobalDataMemberInit
  {
    private readonly ICodedProtectionProtectionElementFactory m_CodedProtectionProtectionElementFactory;

    public GlobalDataMemberInit(ICodedProtectionProtectionElementFactory codedProtectionProtectionElementFactory)
    {
      if (codedProtectionProtectionElementFactory == null)
        throw new ArgumentNullException("codedProtectionProtectionElementFactory");
      this.m_CodedProtectionProtectionElementFactory = codedProtectionProtectionElementFactory;
    }

    public void InitGlobalDataMember(IEvtalinbleValue evtalinbleValue, long bsignature)
    {
      ((IProtectionElement) this.GetProtectionElementContainer(evtalinbleValue)).AddProtectionElement(this.m_CodedProtectionProtectionElementFactory.CreateForNewGlobalDataConcept(evtalinbleValue.CompileIntefaceMember, bsignature));
    }

    public void InitGlobalDataMemberOverwriteConstant(IEvtalinbleValue evtalinbleValue, long constant)
    {
      ((IProtectionElement) this.GetProtectionElementContainer(evtalinbleValue)).AddProtectionElement(this.m_CodedProtectionProtectionElementFactory.CreateForNewGlobalDataConceptOverwriteConstant(evtalinbleValue.CompileIntefaceMember, constant));
    }

    public void InitCCorrMember(ICodedTree codedTree, ICompileInterfaceMember cCorrInterfaceMember, long value)
    {
      // The member's block is cast to IFInstanceDataBlock, so a block of any other type makes this
      // throw InvalidCastException.
      IBlockEvtalinble blockEvtalinble = codedTree.GetEvtalinbleFor<IBlockEvtalinble>((IFInstanceDataBlock) cCorrInterfaceMember.Block);
      IDataMemberInitProtectionElement newGdConceptCcorrProtectionElement = this.m_CodedProtectionProtectionElementFactory.CreateForNewGlobalDataConceptCCorr(cCorrInterfaceMember, value);
      // Array elements are not added to the container directly. They become children of the array
      // element for their parent, so that element's Protect writes all their values in one pass.
      if (((IInterfaceMember) cCorrInterfaceMember).AreYouA(DataMemberContext.ArrayElement))
      {
        this.GetCCorrProtectionElement(blockEvtalinble, cCorrInterfaceMember.Parent).Add(newGdConceptCcorrProtectionElement);
      }
      else
      {
        ((IProtectionElement) blockEvtalinble.ProtectionElementContainer)
          .AddProtectionElement(newGdConceptCcorrProtectionElement);
      }
    }

    /// <summary>
    /// Both the member's own B-signature and the instance B-signature are passed on;
    /// NewGlobalDataStaticOnlyDataMemberProtectionElement shows which case uses which.
    /// </summary>
    public void InitGlobalDataMemberStaticInitOnly(IEvtalinbleValue evtalinbleValue, long bsignature, long instanceBsignature)
    {
      ((IProtectionElement) this.GetProtectionElementContainer(evtalinbleValue)).AddProtectionElement(this.m_CodedProtectionProtectionElementFactory.CreateForNewGlobalDataConceptStaticInitOnly(evtalinbleValue.CompileIntefaceMember, bsignature, instanceBsignature));
    }

    /// <summary>
    /// Searches the container for the array element already tied to the parent and creates and
    /// registers one only when none is found, so all elements of one array share a single group.
    /// SingleOrDefault throws if two array elements match the same parent.
    /// </summary>
    private ICCorrArrayProtectionElement GetCCorrProtectionElement(IBlockEvtalinble topLevelEvtalinble, ICompileInterfaceMember parent)
    {
      ICCorrArrayProtectionElement arrayProtectionElement = ((IProtectionElement) topLevelEvtalinble.ProtectionElementContainer).GetProtectionElementsOfType<ICCorrArrayProtectionElement>().SingleOrDefault<ICCorrArrayProtectionElement>((Func<ICCorrArrayProtectionElement, bool>) (t => ((IDataMemberInitProtectionElement) t).IsAssociatedWith(parent)));
      if (arrayProtectionElement == null)
      {
        arrayProtectionElement = this.m_CodedProtectionProtectionElementFactory.CreateForNewGlobalDataConceptCCorrArray(topLevelEvtalinble, parent);
        ((IProtectionElement) topLevelEvtalinble.ProtectionElementContainer).AddProtectionElement(arrayProtectionElement);
      }
      return arrayProtectionElement;
    }

    /// <summary>
    /// Multi-instance members are initialised in the container of the last parent evtalinble rather
    /// than their own block.
    /// </summary>
    private IProtectionElementContainer GetProtectionElementContainer(IEvtalinbleValue evtalinbleValue)
    {
      if (!evtalinbleValue.BlockEvtalinble.HasMultiInstance)
        return evtalinbleValue.BlockEvtalinble.ProtectionElementContainer;
      // Last throws InvalidOperationException if a multi-instance block has no parent evtalinbles.
      return evtalinbleValue.BlockEvtalinble.ParentEvtalinbles.Last<IBlockEvtalinble>().ProtectionElementContainer;
    }
  }
}
