/*
 * Declares the interfaces that the classes in Spa.Primitives and PrimitiveTest implement. Several
 * members return the concrete setup classes rather than interfaces, so the two namespaces depend
 * on each other. The sequence interfaces expose only Count and an indexer, which the List-derived
 * classes already provide.
 */
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Test.Methods.PrimitiveTest.ServiceInterface
{
    public interface IPrimitiveTestSetupProfile
    {
        string Name { get; set; }
    }

    /// <summary>
    /// SmuDscr is not part of this view. Through AddSmu's result, a caller can set a channel's
    /// names, mode and function, but not which SMU it is.
    /// </summary>
    public interface IMultiChannelIvSweepChannelAssignment
    {
        string IName { get; set; }
        string VName { get; set; }
        IDescriptor Mode { get; set; }
        IDescriptor Function { get; set; }
    }

    /// <summary>
    /// Every part is get-only, so a script function's parts are filled, not swapped.
    /// </summary>
    public interface IMultiChannelIvSweepScriptFunction
    {
        MultiChannelIvSweepSetup Sweep { get; }
        TimingSetup Timing { get; }
        MultiChannelBiasSetup Bias { get; }
        AdcSetup Adc { get; }
        MultiChannelIvPulseSetup Pulse { get; }
        PortSetup Port { get; }
    }

    public interface IPrimaryMultiChannelIvSweepScript
    {
        /// <summary>
        /// The number of points of the primary sweep.
        /// </summary>
        IQualifiedDouble Step { get; set; }
        IDescriptor Locus { get; set; }
        IDescriptor Scale { get; set; }
        IDescriptor StopCondition { get; set; }
        List<SmuIvSweepRangeSetup> Sequence { get; }
    }

    public interface ISmuSweepRangeScript
    {
        IQualifiedDouble Start { get; set; }
        IQualifiedDouble Stop { get; set; }
        IQualifiedDouble Compliance { get; set; }
        IQualifiedDouble PowerCompliance { get; set; }
    }

    /// <summary>
    /// Exposes only the two sweeps. The stepping SMU and the ranges are reached through the class.
    /// </summary>
    public interface ISecondaryIvSweepScript
    {
        SmuSecondarySweepSetup VSweep { get; }
        SmuSecondarySweepSetup ISweep { get; }
    }

    public interface ISmuSecondarySweepScript
    {
        IQualifiedDouble Start { get; set; }
        IQualifiedDouble StepCount { get; set; }
        IQualifiedDouble StepWidth { get; set; }
        IQualifiedDouble Compliance { get; set; }
        IQualifiedDouble PowerCompliance { get; set; }
    }

    /// <summary>
    /// Read-only: entries are added through the List-derived class, not through this interface.
    /// </summary>
    public interface IBiasScriptSequence
    {
        int Count { get; }
        SmuIvBiasSetup this[int index] { get; }
    }

    /// <summary>
    /// A read-only view; the implementing class also lets SmuDscr and Dependent be set.
    /// </summary>
    public interface ISmuIvBiasScript
    {
        ISmuDescriptor SmuDscr { get; }
        bool Dependent { get; }
        ISmuVBiasScript VBias { get; }
        ISmuIBiasScript IBias { get; }
    }

    /// <summary>
    /// Has the same members as ISmuIBiasScript. One class implements both, but each bias holds
    /// separate instances.
    /// </summary>
    public interface ISmuVBiasScript
    {
        IQualifiedDouble Source { get; set; }
        IQualifiedDouble Compliance { get; set; }
    }

    public interface ISmuIBiasScript
    {
        IQualifiedDouble Source { get; set; }
        IQualifiedDouble Compliance { get; set; }
    }

    /// <summary>
    /// Time and Averaging are get-only, so only their coefficients change.
    /// </summary>
    public interface IHsAdcScript
    {
        IDescriptor Mode { get; set; }
        HsAdcCoefficient Time { get; }
        HsAdcCoefficient Averaging { get; }
    }

    public interface IMultiChannelIvPulseScript
    {
        IQualifiedDouble Period { get; set; }
        IQualifiedDouble MeasurementDelayTime { get; set; }
        SmuIvPulseChannelSequence Sequence { get; }
    }

    public interface ISmuIvPulseChannelScriptSequence
    {
        int Count { get; }
        SmuIvPulseChannelSetup this[int index] { get; }
    }

    public interface IPortScriptSequence
    {
        int Count { get; }
        SmuPortSetup this[int index] { get; }
    }

    /// <summary>
    /// ResDscr is read-only here; the class sets it when DefineChannels creates the port.
    /// </summary>
    public interface ISmuPortScript
    {
        IDescriptor ResDscr { get; }
        IQualifiedDouble OutputVoltageComparison { get; set; }
        IDescriptor Filter { get; set; }
    }
}
