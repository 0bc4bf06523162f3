/*
 * Builds the CALL part of an instruction block's compile signature expectations. CollectFrom
 * creates one combined input element and one combined output element. CollectForCall adds a
 * per-call child to both for every call of every callable the block references, and each child is
 * filled by the call data collectors that the factory supplies. Only combined elements that report
 * content are returned, under the INPUT and OUTPUT keys. The collector array is fetched from the
 * factory on first use and then kept for every later block this instance handles.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
  internal class CallCollector : ICompileSignatureDataCollector
  {
    private readonly ICompileSignatureDataFactory m_CompileSignatureDataFactory;
    private readonly ICompileSignatureValueBuilder m_CompileSignatureValueBuilder;
    /// <summary>
    /// Null until the first CollectForCall, then filled once and reused, so the factory's call data
    /// extractors are asked for only once per instance.
    /// </summary>
    private ICompileSignatureCallDataCollector[] m_CompileSignatureCallDataCollectors;

    /// <summary>
    /// Used as the type name of the combined elements and as the key under which the provider files
    /// what this collector returns.
    /// </summary>
    public CodeBlockExpectationDataKind Collects => CodeBlockExpectationDataKind.CALL;

    public CallCollector(ICompileSignatureDataFactory compileSignatureDataFactory, ICompileSignatureValueBuilder compileSignatureValueBuilder)
    {
      if (compileSignatureDataFactory == null)
      {
        throw new ArgumentNullException(nameof(compileSignatureDataFactory));
      }

      if (compileSignatureValueBuilder == null)
      {
        throw new ArgumentNullException(nameof(compileSignatureValueBuilder));
      }

      m_CompileSignatureDataFactory = compileSignatureDataFactory;
      m_CompileSignatureValueBuilder = compileSignatureValueBuilder;
    }

    /// <summary>
    /// Returns a dictionary with zero, one or two entries, depending on which combined element ends
    /// up with content.
    /// </summary>
    public IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>> CollectFrom(IInstructionBlock instructionBlock)
    {
      var compileSignatureData = new Dictionary<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>();

      ICodeBlockExpectationDataElement inputElement = m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(Collects.ToString(), Collects);
      ICodeBlockExpectationDataElement outputElement = m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(Collects.ToString(), Collects);

      foreach (var callable in instructionBlock.CallContext.CallReferences)
      {
        // Numbering restarts at 0 for each callable, so calls of two different callees can both be
        // #0.
        int callNumber = 0;
        // Calls are numbered in reverse of GetCallsOf order: if it yields calls A, B, C, then C
        // gets #0, B #1 and A #2. The number feeds both the element name and the BI signature.
        foreach (var call in callable.GetCallsOf(instructionBlock).Reverse())
        {
          CollectForCall(inputElement, outputElement, call, callable, instructionBlock, callNumber);
          callNumber++;
        }
      }

      // An element that reports no content is left out, so a block that calls nothing may produce
      // an empty result.
      if (inputElement.HasContent)
      {
        compileSignatureData.Add(CodeBlockExpectationKind.INPUT, inputElement);
      }

      if (outputElement.HasContent)
      {
        compileSignatureData.Add(CodeBlockExpectationKind.OUTPUT, outputElement);
      }

      return compileSignatureData;
    }

    private void CollectForCall(ICodeBlockExpectationDataElement inputElement, ICodeBlockExpectationDataElement outputElement, ICodedCall call, ICallable callee, IInstructionBlock caller, int callNumber)
    {
      // Reuses the sequence if it already is an array and copies it otherwise, so it is enumerated
      // only once.
      if (m_CompileSignatureCallDataCollectors == null)
      {
        var callDataCollectors = m_CompileSignatureDataFactory.GetAllCallDataExtractors();
        m_CompileSignatureCallDataCollectors = callDataCollectors as ICompileSignatureCallDataCollector[] ?? callDataCollectors.ToArray();
      }

      // For example, the third call (number 2) of block FB1 with instance name Inst gives "Call
      // FB1(Inst)#2". The invariant culture keeps the digits independent of the user's locale.
      var typeName = "Call " + callee.CodeBlock.Block.BlockName + "(" + callee.InstanceName + ")" + "#" + callNumber.ToString(CultureInfo.InvariantCulture);
      var callInputElement = m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(typeName, Collects);
      var callOutputElement = m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(typeName, Collects);

      // Computed once per call and passed unchanged to every call data collector.
      var biSignature = m_CompileSignatureValueBuilder.GetBISignature(callee, caller, callNumber);
      foreach (var callDataCollector in m_CompileSignatureCallDataCollectors)
      {
        var dataCollected = callDataCollector.CollectFrom(call.CallWiring, callee, caller, biSignature);
        foreach (var pair in dataCollected)
        {
          // Pairs whose key is neither INPUT nor OUTPUT are dropped.
          if (pair.Key == CodeBlockExpectationKind.INPUT)
          {
            callInputElement.AddChild(pair.Value);
          }
          else if (pair.Key == CodeBlockExpectationKind.OUTPUT)
          {
            callOutputElement.AddChild(pair.Value);
          }
        }
      }

      // Both per-call elements are attached even when they received no children, so each call is
      // listed on both sides.
      inputElement.AddChild(callInputElement);
      outputElement.AddChild(callOutputElement);
    }
  }
}
