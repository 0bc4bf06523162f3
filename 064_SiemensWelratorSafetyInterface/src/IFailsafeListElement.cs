/*
 * Describes one failsafe list entry: multilingual name, timestamp, core object, used-and-compiled
 * state, and a check against a core object.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface
{
   public interface IFailsafeListElement
   {
      MultiLanguageString Name { get; }
      DateTime Timestamp { get; }
      ICoreObject CoreObject { get; }
      FailsafeBlockUsedAndCompiledState UsedAndCompiled { get; }
      bool HasObjectID(ICoreObject core);
   }
}
