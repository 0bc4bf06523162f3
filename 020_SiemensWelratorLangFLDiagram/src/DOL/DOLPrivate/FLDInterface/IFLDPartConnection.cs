/*
 * Describes one pin connection of a part. As IHasKey<IFLDPartConnectionInternalUId>, it is keyed
 * by the same uid type that IFLDPart.Connections uses as its dictionary key, and it is also a wire
 * connection and an external pin instance. It refers back to its part, net and pin, and carries
 * negation, comment, visibility and optional state. It also declares code generation into a plus
 * fragment or as AWL, together with fragment commands.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDPartConnection : IFLDWireConnection, IHasKey<IFLDPartConnectionInternalUId>, IExternalPinInstance
    {
        bool Negated
        {
            get;
            set;
        }

        IFLDPart Part
        {
            get;
        }

        IFLDNet Net
        {
            get;
        }

        IFLDPinInstance Pin
        {
            get;
        }

        /// <summary>
        /// Internal used property (wenn <see cref="Wire"/> not set).
        /// </summary>
        IExternalPinInstance FldPin
        {
            get;
        }

        Boolean IsOpenBranch
        {
            get;
        }

        IFLDReference NegatedReference
        {
            get;
            set;
        }

        IFLDConnectionClientData ClientData
        {
            get;
        }

        Boolean GenerateNothing
        {
            get;
            set;
        }
        int CommentId
        {
            get;
            set;
        }
        bool Visible
        {
            get;
            set;
        }
        String XMLKey
        {
            get;
        }
        Boolean Optional
        {
            get;
            set;
        }
        IFLDPartConnectionBuilderHelper ConnectionBuilder
        {
            get;
        }
        IFLDPartConnectionAccessHelper AccessHelper
        {
            get;
        }
        int Command(FLDiagram.DOL.Fragment.FragmentType t);

        void GeneratePlus(IFLDPlusFragment frag);

        void GenerateAwl();

        void Generate(IFLDPlusFragment frag);

        bool IsRoot();

        /// <summary>
        /// Part and Pin have only getters, so within this interface Set is the one member that
        /// assigns them.
        /// </summary>
        void Set(IFLDPart part, IFLDPinInstance pin);

        int CommandOrNegated(FLDiagram.DOL.Fragment.FragmentType t);

        int NegatedCommand(FLDiagram.DOL.Fragment.FragmentType t);


        void Clear();
    }
}
