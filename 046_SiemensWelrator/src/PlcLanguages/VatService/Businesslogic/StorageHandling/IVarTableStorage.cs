/*
 * Persistent side of a variable table on a core object. It holds metadata such as name, author,
 * dates, optimise level, layout and comments, and keeps an id pool for lines. Ids are handed out
 * by GetNextFreeId and returned through RecycleObjectId, while FreeIds and PositionCurrentId
 * expose the pool's state. The table supplies its notifier through SetTableNotifier, and
 * CreateVarLineCollection builds lines for an IVatParent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Layout;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using IFlushable = Siemens.Welrator.PlcLanguages.BlockEditorFrame.IFlushable;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling
{
    internal interface IVarTableStorage : IFlushable, IComparable<IVarTableStorage>
    {
        #region Properties

        ICoreObject CoreObject { get; }

        ICoreObject ControllerTarget { get; }

        string Author { get; }

        long WebServerProperties { get; }

        string Name { get; }

        DateTime Created { get; }

        DateTime LastChanged { get; }

        MonOptLevel MonitorOptimizeLevel { get; }

        VarTableLayout Layout { get; }

        bool IsForceTable { get; }

        int PositionCurrentId { get; }

        IEnumerable<int> FreeIds { get; }

		bool IsReadOnly { get; set; }

		bool MunichMode { get; }

        bool IsPersistent { get; }

        #endregion

        /// <summary>
        /// Returns a string, so the name that is stored may differ from the one passed in.
        /// </summary>
        string StoreName(string name);

        void StoreMonitorOptimzeLevel(MonOptLevel optimzeLevel);

        string GetComment(CultureInfo projectLanguage);

        string GetCommentOfDefaultLanguage();

        /// <summary>
        /// Unlike the getters, it also needs the core object factory.
        /// </summary>
        void SetComment(string value, CultureInfo projectLanguage, IVatCoreObjectFactory coreObjectFactory);

        void UpdateVatIdManagerFromStorage();

        IVarLineCollection CreateVarLineCollection(IVatParent parent);

        void RecycleObjectId(int value);

        int GetNextFreeId();

        IVarLineCollectionStorage GetVarLineCollectionStorage();


#pragma warning disable 618
		/// <summary>
		/// Warning 618, the warning for using a member or type marked obsolete, is silenced for
		/// this one declaration only.
		/// </summary>
		Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess.IIdentAccess CreateIdentAccess(bool withEventing);
#pragma warning restore 618


        void StoreLayout();

        void SetTableNotifier(INotifyTable tableNotifier);
        int GetLineNumber(IVarLineStorage varLineStorage);
    }
}
