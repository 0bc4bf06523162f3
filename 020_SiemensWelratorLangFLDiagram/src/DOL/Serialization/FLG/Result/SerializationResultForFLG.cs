/*
 * Exposes a serialization result through the FLG result interface. Error, Success and the
 * debugging message are read from the wrapped result on every access, with nothing cached, so they
 * follow any later change to that result. The constructor rejects a null result.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.Result
{
  internal class SerializationResultForFLG : ISerializationResultForFLG
  {
    private ISerializationResult m_Result;

    public bool Error
    {
      get
      {
        return this.m_Result.Error;
      }
    }

    public bool Success
    {
      get
      {
        return this.m_Result.Success;
      }
    }

    public SerializationResultForFLG(ISerializationResult result)
    {
      if (result == null)
        throw new ArgumentNullException(nameof (result));
      this.m_Result = result;
    }

    public string GetErrorMessageForDebugging()
    {
      return this.m_Result.GetErrorMessageForDebugging();
    }
  }
}
