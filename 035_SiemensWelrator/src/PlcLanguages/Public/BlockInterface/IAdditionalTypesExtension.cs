using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// This extension provides additional library types in the intellisense,
   /// which can be declared in the current block interface.
   /// 
   /// This extension applies only for array types and nested types and only 
   /// on @BlockInterface sections.
   /// </summary>
   [PublicUse]
   public interface IAdditionalTypesExtension
   {
      /// <summary>
      /// This method is called to get additional library types for intellisense, which can be declared in
      /// the current block interface for the specified kind of declaration(array, nested...) and for a specified section.
      /// </summary>
      /// <param name="block">The current parsed block</param>
      /// <param name="section">The @Blockinterface section to get the intellisense infos.</param>
      /// <param name="forArrayType">True if the block interface declares an array type</param>
      /// <param name="forNestedType">True if the block interface declares a nested type</param>
      /// <returns>A collection of library types namens, which can be declared in the current block interface.</returns>
      IEnumerable<string> GetAdditionalLibraryTypesForIntellisense(IIECPLObject block, Section section, Boolean forArrayType, Boolean forNestedType);
   }
}
