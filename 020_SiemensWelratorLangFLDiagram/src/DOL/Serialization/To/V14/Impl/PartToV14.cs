/*
 * Writes general parts in the version 14 exchange format and is the base of the call-part and
 * instruction-part writers. Add methods record values in a PartDataCurrent container and return
 * true without touching the V14 object. UpdateAndFlushData then writes every value that was set,
 * skipping nulls and empty strings. The connection and template-variable helpers are protected so
 * derived flushes can reuse them, and they read the same container through PartData. The V14
 * object is fixed at construction and receives every write.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Impl
{
    using Dependency;
    using Legacy.ExchangeInterface.V12;
    using ExchangeInterface.V14;
    using PlcLanguages.FLGraphicEditor;
    using Serialization.DataContainer.Current;
    using Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using System;

    internal class PartToV14 : BaseToV14, IExchangePartCurrent, IUpdateAndFlushDataToV14
    {
        private IExchangePartV14 m_ExchangePart;
        /// <summary>
        /// Shared with derived classes through PartData, so values stored by base setters on a call
        /// or instruction part are written by that class's own flush.
        /// </summary>
        private PartDataCurrent m_PartData = new PartDataCurrent();

        public PartToV14(IExchangePartV14 exchangePart, IDependencyToV14 dependency) :
            base(dependency)
        {
            if (exchangePart == null)
            {
                throw new ArgumentNullException("exchangePart");
            }

            this.m_ExchangePart = exchangePart;
        }

        protected PartDataCurrent PartData
        {
            get
            {
                return this.m_PartData;
            }
        }

        /// <summary>
        /// Writes invisible connections first, then negated ones, each in insertion order. The
        /// runtime type of each entry picks the V14 method. Parameter connections are only created
        /// by CallPartToV14, whose constructor passes an IExchangeCallPartV14 up to this class, so
        /// the cast matches there. Other entries use the general part methods.
        /// </summary>
        protected bool UpdateAndFlushConnections()
        {
            bool isSuccessfull = true;

            if(PartData.InvisibleConnections != null)
            {
                foreach(ConnectionToPartDataCurrent connectionToPartData in this.PartData.InvisibleConnections)
                {
                    if(connectionToPartData is ConnectionToCallPartParameterDataCurrent)
                    {
                        // Invisible parameter connections use the version 14 call-part interface,
                        // as negated parameter connections below do.
                        isSuccessfull &= ((IExchangeCallPartV14)this.m_ExchangePart).AddInvisibleForParameterConnection(connectionToPartData.ConnectionName);
                    }
                    else
                    {
                        isSuccessfull &= this.m_ExchangePart.AddInvisibleForConnection(connectionToPartData.ConnectionName);
                    }
                }
            }

            if(PartData.NegatedConnections != null)
            {
                foreach (ConnectionToPartDataCurrent connectionToPartData in this.PartData.NegatedConnections)
                {
                    if (connectionToPartData is ConnectionToCallPartParameterDataCurrent)
                    {
                        isSuccessfull &= ((IExchangeCallPartV14)this.m_ExchangePart).AddNegationForParameterConnection(connectionToPartData.ConnectionName);
                    }
                    else
                    {
                        isSuccessfull &= this.m_ExchangePart.AddNegationForConnection(connectionToPartData.ConnectionName);
                    }
                }
            }

            return isSuccessfull;
        }

        /// <summary>
        /// Writes cardinalities, then types, then operations, with one V14 call per entry in
        /// insertion order; a null or empty list writes nothing.
        /// </summary>
        protected bool UpdateAndFlushTemplateVariables()
        {
            bool isSuccessfull = true;

            if(this.PartData.TemplateCardinalities != null &&
                this.PartData.TemplateCardinalities.Count > 0)
            {
                foreach(TemplateCardinalityCurrent templateCardinalityData in this.PartData.TemplateCardinalities)
                {
                    isSuccessfull &= this.m_ExchangePart.AddTemplateCardinality(templateCardinalityData.Name, templateCardinalityData.Cardinality);
                }
            }

            if(this.PartData.TemplateTypes != null)
            {
                foreach (TemplateTypeCurrent templateTypeData in this.PartData.TemplateTypes)
                {
                    isSuccessfull &= this.m_ExchangePart.AddTemplateType(templateTypeData.Name, templateTypeData.Type, templateTypeData.Auto);
                }
            }

            if(this.PartData.TemplateOperations != null)
            {
                foreach (TemplateOperationCurrent templateOperationData in this.PartData.TemplateOperations)
                {
                    isSuccessfull &= this.m_ExchangePart.AddTemplateOperation(templateOperationData.Name, templateOperationData.Operation);
                }
            }

            return isSuccessfull;
        }

        /// <summary>
        /// Flush for plain parts; derived classes that re-list the interface replace it for
        /// interface calls. It passes true to the consistency check where the derived flushes pass
        /// false, and it is the only flush here that writes a gate.
        /// </summary>
        bool IUpdateAndFlushDataToV14.UpdateAndFlushData()
        {
            bool isSuccessfull = true;

            this.PartData.CheckConsistency(true);

            if (this.PartData.CommentId != null)
            {
                isSuccessfull &= this.m_ExchangePart.AddCommentId(this.PartData.CommentId.Value);
            }

            if (string.IsNullOrEmpty(this.PartData.CommentString) == false)
            {
                isSuccessfull &= this.m_ExchangePart.AddCommentString(this.PartData.CommentString);
            }

            if (this.PartData.Layer != null)
            {
                isSuccessfull &= this.m_ExchangePart.AddLayer(this.PartData.Layer.Value);
            }

            if (this.PartData.DisableENO != null)
            {
                isSuccessfull &= this.m_ExchangePart.AddDisableENO(this.PartData.DisableENO.Value);
            }

            if (this.PartData.Equation != null)
            {
                isSuccessfull &= this.m_ExchangePart.AddEquation(this.PartData.Equation.Valid, this.PartData.Equation.Equation);
            }

            // An empty gate string is skipped just like null.
            if (string.IsNullOrEmpty(this.PartData.Gate) == false)
            {
                isSuccessfull &= this.m_ExchangePart.AddGate(this.PartData.Gate);
            }

            // Connections and template variables are written before the unique id and view info;
            // the derived flushes keep the same order.
            isSuccessfull &= this.UpdateAndFlushConnections();

            isSuccessfull &= this.UpdateAndFlushTemplateVariables();

            if(this.PartData.UId != null)
            {
                isSuccessfull &= this.m_ExchangePart.AddUId(this.PartData.UId.Value);
            }

            if(this.PartData.ViewInfo != null)
            {
                ViewInfoDataCurrent viewInfoData = this.PartData.ViewInfo;
                isSuccessfull &= this.m_ExchangePart.AddViewInfo(
                                                                      viewInfoData.Start,
                                                                      viewInfoData.Heigth,
                                                                      viewInfoData.Width,
                                                                      viewInfoData.XPos,
                                                                      viewInfoData.YPos);
            }

            return isSuccessfull;
        }

        /// <summary>
        /// Like every setter here, it overwrites the stored value, always reports success and
        /// leaves the V14 object untouched until the flush.
        /// </summary>
        public bool AddUId(int uId)
        {
            bool isSuccessfull = true;

            this.m_PartData.UId = uId;

            return isSuccessfull;
        }

        public bool AddGate(string gate)
        {
            bool isSuccessfull = true;
            
            this.m_PartData.Gate = gate;

            return isSuccessfull;
        }

        public bool AddDisableENO(bool disableENO)
        {
            bool isSuccessfull = true;

            this.m_PartData.DisableENO = disableENO;

            return isSuccessfull;
        }

        public bool AddCommentId(int commentId)
        {
            bool isSuccessfull = true;

            this.m_PartData.CommentId = commentId;

            return isSuccessfull;
        }

        public bool AddCommentString(string comment)
        {
            bool isSuccessfull = true;

            this.m_PartData.CommentString = comment;

            return isSuccessfull;
        }

        /// <summary>
        /// Entries are appended, not merged: two calls with the same variable name give two entries
        /// and two V14 writes.
        /// </summary>
        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            bool isSuccessfull = true;

            this.m_PartData.TemplateCardinalities.Add(new TemplateCardinalityCurrent
            {
                Name = variableName,
                Cardinality = cardinality
            });

            return isSuccessfull;
        }

        /// <summary>
        /// Appends in the same way as the cardinality setter; the operations are written last among
        /// the template values.
        /// </summary>
        public bool AddTemplateOperation(string variableName, string operation)
        {
            bool isSuccessfull = true;

            this.m_PartData.TemplateOperations.Add(new TemplateOperationCurrent
            {
                Name = variableName,
                Operation = operation
            });

            return isSuccessfull;
        }

        /// <summary>
        /// Stores the type object and the auto flag, which are passed to AddTemplateType at flush
        /// time in the order they were added.
        /// </summary>
        public bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto)
        {
            bool isSuccessfull = true;

            this.m_PartData.TemplateTypes.Add(new TemplateTypeCurrent
            {
                Name = variableName,
                Type = ost,
                Auto = isAuto,
            });

            return isSuccessfull;
        }

        /// <summary>
        /// Replaces any earlier equation, so only the last call is flushed, together with its valid
        /// flag.
        /// </summary>
        public bool AddEquation(bool valid, string equation)
        {
            bool isSuccessfull = true;

            this.m_PartData.Equation = new EquationContainerCurrent
            {
                Equation = equation,
                Valid = valid
            };

            return isSuccessfull;
        }

        /// <summary>
        /// Keeps all five view values as one object so the flush writes them in a single call; a
        /// later call replaces the whole set.
        /// </summary>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool isSuccessfull = true;

            this.m_PartData.ViewInfo = new ViewInfoDataCurrent
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos,
            };

            return isSuccessfull;
        }

        /// <summary>
        /// Creates a plain connection entry, which the flush routes to AddNegationForConnection.
        /// Duplicate pin names are kept and each one is written.
        /// </summary>
        public bool AddNegationForConnection(string pinName)
        {
            bool isSuccessfull = true;

            ConnectionToPartDataCurrent connectionToPartData = new ConnectionToPartDataCurrent()
            {
                ConnectionName = pinName
            };
            this.m_PartData.NegatedConnections.Add(connectionToPartData);

            return isSuccessfull;
        }

        /// <summary>
        /// Same as the negation case, but the entry goes into the invisible list, which is flushed
        /// before the negated list.
        /// </summary>
        public bool AddInvisibleForConnection(string pinName)
        {
            bool isSuccessfull = true;

            ConnectionToPartDataCurrent connectionToPartData = new ConnectionToPartDataCurrent()
            {
                ConnectionName = pinName
            };

            this.m_PartData.InvisibleConnections.Add(connectionToPartData);

            return isSuccessfull;
        }

        /// <summary>
        /// Same store-only behaviour as the other setters, written without the local success flag.
        /// </summary>
        public bool AddLayer(ElementLayer layer)
        {
            this.m_PartData.Layer = layer;
            return true;
        }
    }
}
