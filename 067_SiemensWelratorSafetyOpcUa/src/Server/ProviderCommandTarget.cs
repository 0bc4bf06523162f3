/*
 * Handles three command IDs that edit a safety OPC UA provider: generating its base id, setting
 * its base id and setting its provider id. ExecutionTable maps each ID to a handler and
 * DescriptionTable maps it to a resource name, both keyed by the same strings. Handlers read the
 * CPU from the "ControllerTarget" argument, pick the provider whose node id matches
 * "ProviderNodeId", and take the new value from "ValueArgument". After a change, the provider's
 * server interface is passed to AddMultiuserAutomarkObject on the command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI;
using Siemens.Welrator.Safety.OpcUa.Provider;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    public class ProviderCommandTarget : AbstractDlc, ICommandTarget
    {
        private Dictionary<string, Func<ICommand, CommandResult>> ExecutionTable
        {
            get;
        }
        private Dictionary<string, string> DescriptionTable
        {
            get;
        }


        /// <summary>
        /// Both tables are filled only here. A new command ID needs an entry in each, otherwise it
        /// executes but GetDescription leaves all outputs null.
        /// </summary>
        private ProviderCommandTarget()
        {
            ExecutionTable = new Dictionary<string, Func<ICommand, CommandResult>>
            {
                { "S7FP.OpcUa.Provider.CreateBaseId", CreateBaseId },
                { "S7FP.OpcUa.Provider.SetBaseId", SetBaseId},
                { "S7FP.OpcUa.Provider.SetProviderId", SetProviderId},
            };
            DescriptionTable = new Dictionary<string, string>
            {
                { "S7FP.OpcUa.Provider.CreateBaseId", nameof(UiResources.Description_Create_BaseId) },
                { "S7FP.OpcUa.Provider.SetBaseId", nameof(UiResources.Description_Set_BaseId)},
                { "S7FP.OpcUa.Provider.SetProviderId", nameof(UiResources.Description_Set_ProviderId) },
            };
        }
        public bool IsResponsible( ICommand command )
        {
            return ( command != null ) && ExecutionTable.ContainsKey( command.CommandID );
        }

        public bool UpdateCommandUI( ICommand command, ICommandUIUpdate updateUi )
        {
            return false;
        }

        public CommandResult Execute( ICommand command )
        {
            // The handler's own CommandResult is discarded. Any known ID reports Success, even
            // when its arguments did not resolve and nothing changed.
            if ( ( command != null ) && ExecutionTable.TryGetValue( command.CommandID, out var action ) )
            {
                action( command );
                return new CommandResult( CommandReturnCodes.Success, true );
            }
            return new CommandResult( CommandReturnCodes.IsNotResponsible );
        }

        public TargetUndoBehavior GetUndoBehavior( ICommand command )
        {
            return TargetUndoBehavior.UndoTransactionGrouping;
        }

        public string CreateMacro( ICommand command )
        {
            return String.Empty;
        }

        public void GetDescription( ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText )
        {
            // All three outputs start as null and stay null for a null or unknown command. A known
            // command sets all three to the same MultiLanguageString built from the resource name.
            detailedDescription = simpleDescription = tooltipText = null;
            if ( ( command != null ) && DescriptionTable.TryGetValue( command.CommandID, out var resourceId ) )
            {
                var result = new MultiLanguageString( resourceId, typeof(UiResources) );
                detailedDescription = simpleDescription = tooltipText = result;
            }
        }

        private CommandResult CreateBaseId( ICommand command )
        {
            if ( TryGetProvider( command, out var provider ) )
            {
                // The id is produced by the V1 calculator, so generated ids follow that
                // calculator's scheme.
                provider.SetGenerateBaseId( BaseIdCalculatorV1.BaseIdCalculator );
                command.AddMultiuserAutomarkObject( provider.ServerInterface );
            }
            return new CommandResult( CommandReturnCodes.Success, true );
        }
        private CommandResult SetBaseId( ICommand command )
        {
            // BaseIdActive is set to match the new value. The generator version is copied from
            // another provider on the same CPU whose generated base id equals the new one, and is
            // 0 when there is none. For example, pasting a generated id from a provider with
            // version 1 gives version 1, while a fresh GUID gives 0. SingleOrDefault throws if two
            // such providers match.
            return SetValue<Guid>( command, ( p, v ) =>
            {
                p.BaseId = v;
                p.BaseIdActive = p.BaseId;
                
                var other = p.FCpu.FOpcUaProviders().Except( p.AsEnumerable() ).SingleOrDefault( o => o.BaseIdIsGenerated && o.BaseId.Equals( p.BaseId ) );
                p.BaseIdGeneratorVersion = other?.BaseIdGeneratorVersion ?? 0;
            } );
        }

        private CommandResult SetProviderId( ICommand command )
        {
            return SetValue<uint>( command, ( p, v ) =>
            {
                p.ProviderId = v;
                p.ProviderIdActive = v;
            } );
        }

        /// <summary>
        /// The value is checked before the provider is looked up. If either check fails, nothing is
        /// changed or marked.
        /// </summary>
        private CommandResult SetValue<T>( ICommand command, Action<IFOpcUaProvider, T> action )
        {
            if ( TryGetValueAs<T>( command, out T value ) && 
                 TryGetProvider( command, out var provider ) )
            {
                action?.Invoke( provider, value );
                command.AddMultiuserAutomarkObject( provider.ServerInterface );
            }
            return new CommandResult( CommandReturnCodes.Success, true );
        }

        private bool TryGetProvider( ICommand command, out IFOpcUaProvider provider )
        {
            provider = null;
            if ( TryGetFCpu( command, out var fCpu ) )
            {
                // An argument of another type makes this cast throw. When several providers share
                // the node id, the first one is used.
                var node = (NodeId)command.Arguments[ "ProviderNodeId" ];
                provider = fCpu.FOpcUaProviders().FirstOrDefault( x => x.UaNodeId.Equals( node ) );
            }
            return provider != null;
        }

        private bool TryGetValueAs<T>( ICommand command, out T value )
        {
            value = default;
            // The pattern only matches a value whose runtime type is T. A null value, or a boxed
            // int when T is uint, returns false.
            if ( command.Arguments?[ "ValueArgument" ] is T obj )
            {
                value = obj;
                return true;
            }
            return false;
        }

        private bool TryGetFCpu( ICommand command, out IFCpu fCpu )
        {
            // Using `as` turns a missing or differently typed target into a false result instead
            // of an exception.
            fCpu = command.Arguments[ "ControllerTarget" ] as IFCpu;
            return fCpu != null;
        }
    }
}
