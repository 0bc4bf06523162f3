namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    using Interface.CompileInterface;
    using Interface.FOM.Supplements.DriverConcepts.F_COVER;
    using Interface.Trees.Coded;
    using ICallable = global::Siemens.Welrator.Safety.Interface.Trees.Coded.ICallable;
    using ICompileInterfaceMember = global::Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember;
    using ICoverChannel = global::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.ICoverChannel;

    /// <summary>
    /// Wiring support for special covers
    /// </summary>
    internal interface IWiringCoverSupply
    {
        /// <summary>
        /// Checks the constraints.
        /// </summary>
        /// <param name="wire">The wire.</param>
        /// <returns></returns>
        bool CheckConstraints(BaseWire wire);

        /// <summary>
        /// Gets the Q Analog Data Byte member.
        /// </summary>
        /// <param name="dataByte">The data byte.</param>
        /// <param name="inMember">The in member.</param>
        /// <returns>The q analog data byte member used as source.</returns>
        ICompileInterfaceMember GetQAnalogDataByteMember(ICompileInterfaceMember dataByte, ICompileInterfaceMember inMember);

        /// <summary>
        /// Gets the cover channel.
        /// </summary>
        /// <param name="member">The member.</param>
        /// <returns></returns>
        ICoverChannel GetCoverChannel(ICompileInterfaceMember member, ICallable callable);

        /// <summary>
        /// Gets the index of the channel on QAnalog.
        /// </summary>
        /// <param name="member">The member.</param>
        /// <returns></returns>
        uint GetIndexOfChannelOnQAnalog(ICompileInterfaceMember member);

        /// <summary>
        /// Gets the value channel member.
        /// </summary>
        /// <param name="wire">The wire.</param>
        /// <param name="inMember">The inMember.</param>
        /// <returns>
        ///   It returns to a value channel ParamInput the corresponding ValueChannel member needed for wiring if desired and found
        ///   null if here are not corresponding ValueChannel member
        /// </returns>
        ICompileInterfaceMember GetValueChannelMember(Wire wire, ICompileInterfaceMember inMember);

        /// <summary>
        /// Gets the qualifier channel member.
        /// </summary>
        /// <param name="wire">The wire.</param>
        /// <param name="inMember">The inMember.</param>
        /// <returns>It returns to a value channel ParamInput the corresponding qualifier channel member needed for wiring if desired and found
        ///null if here are not corresponding qualifier channel member</returns>
        ICompileInterfaceMember GetQualifierChannelMember(Wire wire, ICompileInterfaceMember inMember);
    }
}
