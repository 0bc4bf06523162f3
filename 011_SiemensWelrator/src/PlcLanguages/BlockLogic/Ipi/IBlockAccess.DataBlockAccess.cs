/*
 * Read access to block properties on top of core object access. The data block variant adds its
 * derived type and an unlinked flag, and TypeCategoryEnum classifies type categories.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    internal interface IBlockAccess : ICoreObjectAccess
    {
        string BlockTypeString { get; }

        BlockClass BlockClass { get; }

        bool IsOptimizedBlock { get; }

        string GetInterfaceXml();

        bool GetIsUpToDate();

        IList<IBlockAccess> GetUsedTypes();

        int GetNumber();

        TypeCategoryEnum GetTypeCategory();

        Guid GetTypeId();

        Guid GetVersionId();

        IDictionary<CultureInfo, string> GetBlockComment();

        /// <summary>
        /// Outer keys are strings; each inner map goes from culture to comment text, giving the
        /// comment in every language for each key.
        /// </summary>
        IDictionary<string, IDictionary<CultureInfo, string>> GetBlockInterfaceComments();
    }

    internal interface IDataBlockAccess : IBlockAccess
    {
        IBlockAccess GetDerivedType();

        bool IsUnlinkedBlock { get; }
    }

    internal enum TypeCategoryEnum
    {
        None,
        Standard,
        System,
        Custom
    }
}
