/*
 * Defines the abstract base for strategies that commit a new symbol object and report success as a
 * bool. Subclasses get the nested TagInformation helper, which exposes a symbol's tag data through
 * ITagInformation. Its GetValues builds a dictionary keyed by fully qualified tag property names
 * and reads from the symbol object on each call.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Utilities
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades;

    internal abstract class CommitStrategyBase
    {
        protected CommitStrategyBase()
        {
        }

        #region Public services

        /// <summary>
        /// Subclasses decide what the returned bool means for a given symbol object.
        /// </summary>
        public abstract bool Commit(INewSymbolObject newSymbolObject);

        #endregion

        #region Helpers

        #region Definition of TagInformation

        /// <summary>
        /// Instances can only be made through CreateFor, which rejects a null symbol object up
        /// front.
        /// </summary>
        protected class TagInformation : ITagInformation
        {
            #region Constants

            private const string c_TagName = "Siemens.Automation.DomainServices.IBLTag.Name";
            private const string c_TagDataType = "Siemens.Automation.DomainServices.IBLTag.DataType";
            private const string c_TagAddress = "Siemens.Automation.DomainServices.IBLTag.LogicalAddress";
            private const string c_TagCommet = "Siemens.Automation.DomainServices.IBLTag.Comment";
            private const string c_TagTable = "Siemens.Automation.DomainServices.IBLTag.TagTable";

            #endregion

            #region Data members

            private readonly INewSymbolObject m_NewSymbolObject;

            #endregion

            #region Constructor

            private TagInformation(INewSymbolObject newSymbolObject)
            {
                m_NewSymbolObject = newSymbolObject;
            }

            #endregion

            #region Public services

            internal static ITagInformation CreateFor(INewSymbolObject newSymbolObject)
            {
                if (newSymbolObject == null)
                {
                    throw new ArgumentNullException("newSymbolObject");
                }

                return new TagInformation(newSymbolObject);
            }

            #endregion

            #region ITagInformation Members

            /// <summary>
            /// Reachable only through ITagInformation, since it is an explicit interface
            /// implementation. Each call builds a new dictionary from the symbol object's current
            /// values, so later edits show up on the next call. DataType must be non-null, because
            /// its Name is read.
            /// </summary>
            IDictionary<string, object> ITagInformation.GetValues()
            {
                var dict = new Dictionary<string, object>
                    {
                        {c_TagName, m_NewSymbolObject.Name},
                        {c_TagDataType, m_NewSymbolObject.DataType.Name},
                        {c_TagAddress, m_NewSymbolObject.Address},
                        {c_TagCommet, m_NewSymbolObject.Comment},
                        {c_TagTable, m_NewSymbolObject.TagTable}
                    };

                return dict; 
            }

            #endregion
        }

        #endregion

        #endregion
    }
}
