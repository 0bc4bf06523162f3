using System;
using Siemens.Automation.Basics.Managed;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.CommonServices.SourceRetrieval;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Services.BrowsableInterface
{
    /// <summary>
    /// <see cref="ICommonObjectIdProvider"/> implementation for retrieving the block container and the item id.
    /// </summary>
    public class CommonObjectIdInstance : IStrongCommonObjectIdSupport
    {
        /// <summary>
        /// The Browsable id resolver; only used by static ids; changes generated with the dlc file are not propagated to this const.
        /// </summary>
        private const string s_ResolverDlcId = "Siemens.Simatic.Lang.BlockInterface.Browsable.CommonObjectIDResolver";

        /// <summary>
        /// Singleton is throwing away state information
        /// </summary>
        public static readonly CommonObjectIdInstance Instance = new CommonObjectIdInstance();

        /// <summary>
        /// All calls are passed on to the singleton of the other CommonObjectIdInstance class of
        /// the same name, which is why this wrapper keeps no state of its own.
        /// </summary>
        private readonly Siemens.Welrator.PlcLanguages.BlockInterface.CommonObjectIdInstance m_CommonObjectIdInstance = PlcLanguages.BlockInterface.CommonObjectIdInstance.Instance;
        
        /// <summary>
        /// Protect against multiple instantiations.
        /// </summary>
        private CommonObjectIdInstance()
        {
        }

        /// <see cref="IStrongCommonObjectIdSupport.ResolverDlcId"/>
        string IStrongCommonObjectIdSupport.ResolverDlcId
        {
            // This constant is not updated from the dlc file, so a change to the resolver id must
            // be made here by hand.
            get { return s_ResolverDlcId; }
        }

        /// <summary>
        /// The identity of the provided <see cref="CommonObject"/> is written with the provided <see cref="ICommonObjectIdWriter"/>
        /// if the object can be identified. E.g. A database is identified by the engineering object id of the database.
        /// </summary>
        /// <param name="commonObject">the <see cref="CommonObject"/> to write an ID for; Besides an empty implementation this must not be null</param>
        /// <param name="writer">the <see cref="ICommonObjectIdWriter"/> to use for writing the object's id; Besides an empty implementation this must not be null</param>
        /// <returns>the block id object</returns>
        /// <exception cref="ArgumentNullException">If writer is null</exception>
        /// <exception cref="InvalidOperationException">If no id could be written with the provided <see cref="ICommonObjectIdWriter"/></exception>
        object IStrongCommonObjectIdSupport.WriteId(object commonObject, ICommonObjectIdWriter writer)
        {
            // The writer is checked before the object, so if both are null the exception names
            // "writer", although the documentation mentions only writer.
            if ((null == writer))
            {
                throw new ArgumentNullException("writer");
            }
            if (null == commonObject)
            {
                throw new ArgumentNullException("commonObject");
            }
            return m_CommonObjectIdInstance.WriteId(commonObject, writer);
        }

        /// <summary>
        /// The identity of the provided <see cref="CommonObject"/> is written with the provided <see cref="ICommonObjectIdWriter"/>
        /// by using the <paramref name="baseObject"/> as its reference.
        /// </summary>
        /// <param name="commonObject">the CommonObject to write an Id for; Besides an empty implementation this must not be null</param>
        /// <param name="writer">the CommonObjectIdWriter to use for writing the object's id; Besides an empty implementation this must not be null</param>
        /// <param name="baseObject">the object to use as the reference for writing a relative id; Besides an empty implementation this must not be null</param>
        /// <returns>the block id object</returns>
        /// <exception cref="ArgumentNullException">If writer is null</exception>
        /// <exception cref="InvalidOperationException">If no id could be written with the provided <see cref="ICommonObjectIdWriter"/></exception>
        /// <remarks>
        /// The id is written in a resource that is appropriate for the <paramref name="baseObject"/>, no matter whether the
        /// <paramref name="baseObject"/> is visible.
        /// </remarks>
        object IStrongCommonObjectIdSupport.WriteRelativeId(object commonObject, ICommonObjectIdWriter writer, object baseObject)
        {
            // All three arguments must be non-null before the call is passed on; they are checked
            // in the order writer, commonObject, baseObject.
            if ((null == writer))
            {
                throw new ArgumentNullException("writer");
            }
            if (null == commonObject)
            {
                throw new ArgumentNullException("commonObject");
            }
            if (null == baseObject)
            {
                throw new ArgumentNullException("baseObject");
            }

            // Where the relative id is written depends on baseObject, whether or not baseObject is
            // visible.
            return m_CommonObjectIdInstance.WriteRelativeId(commonObject, writer, baseObject);
        }
    }
}
