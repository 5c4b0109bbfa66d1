/*
 * Holds the script model of a multi-channel IV sweep: the sweep, timing, bias, ADC, pulse and port
 * parts of a script function. Parts are created together with their owner and exposed get-only, so
 * code fills them in place rather than replacing them. The per-SMU lists derive from List<T>, and
 * List's own Count and indexer satisfy the read-only sequence interfaces. Qualified values stay
 * null until they are set, except HoldTime. On SmuRangeSetup a null range means auto ranging.
 */
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.AgB1500A.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Test.Methods.PrimitiveTest.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
    /// <summary>
    /// Descriptors for what stops a sweep early. The primary sweep starts with None.
    /// </summary>
    public static class SweepStopCriterion
    {
        public static readonly IDescriptor None = new Descriptor("None");
        public static readonly IDescriptor SkipAnyAbnormal = new Descriptor("SkipAnyAbnormal");
    }

    /// <summary>
    /// The scripts of a multi-channel IV sweep.
    /// </summary>
    public class MultiChannelIvSweepScriptFunction : IMultiChannelIvSweepScriptFunction
    {
        /// <summary>
        /// DefineChannels appends to the Port, Primary, Bias and Pulse lists of these parts. It
        /// never replaces the parts.
        /// </summary>
        public MultiChannelIvSweepSetup Sweep { get; } = new MultiChannelIvSweepSetup();
        public TimingSetup Timing { get; } = new TimingSetup();
        public MultiChannelBiasSetup Bias { get; } = new MultiChannelBiasSetup();
        public AdcSetup Adc { get; } = new AdcSetup();
        public MultiChannelIvPulseSetup Pulse { get; } = new MultiChannelIvPulseSetup();
        public PortSetup Port { get; } = new PortSetup();
    }

    public class MultiChannelIvSweepSetup
    {
        public PrimaryMultiChannelIvSweepSetup Primary { get; } = new PrimaryMultiChannelIvSweepSetup();
        public SecondaryIvSweepSetup Secondary { get; } = new SecondaryIvSweepSetup();
    }

    public class TimingSetup
    {
        /// <summary>
        /// This is the only qualified value in this file that starts at a value instead of null.
        /// </summary>
        public IQualifiedDouble HoldTime { get; set; } = new QualifiedDouble(0);
    }

    /// <summary>
    /// The primary sweep: its point count, locus, point series and the SMUs that sweep.
    /// </summary>
    public class PrimaryMultiChannelIvSweepSetup : IPrimaryMultiChannelIvSweepScript
    {
        /// <summary>
        /// The number of points, so 0 to 5 V in 0.5 V steps is 11. It is null until set.
        /// </summary>
        public IQualifiedDouble Step { get; set; }
        /// <summary>
        /// The defaults are a single locus, a new linear series and no stop condition, until a
        /// caller changes them.
        /// </summary>
        public IDescriptor Locus { get; set; } = SweepMode.SingleLocus;
        public IDescriptor Scale { get; set; } = new LinearSeries();
        public IDescriptor StopCondition { get; set; } = SweepStopCriterion.None;
        /// <summary>
        /// Holds one entry per SMU that sweeps as primary, in channel order.
        /// </summary>
        public List<SmuIvSweepRangeSetup> Sequence { get; } = new List<SmuIvSweepRangeSetup>();
    }

    /// <summary>
    /// The fixed output and measurement ranges of an SMU; null is auto ranging.
    /// </summary>
    public abstract class SmuRangeSetup
    {
        /// <summary>
        /// A null value on either property means auto ranging for that property, which is what
        /// Program's Ranges prints.
        /// </summary>
        public IQualifiedDouble OutputRange { get; set; }
        public IQualifiedDouble MeasurementRange { get; set; }
    }

    public class SmuIvSweepRangeSetup : SmuRangeSetup
    {
        public ISmuDescriptor SmuDscr { get; set; }
        /// <summary>
        /// Each entry keeps both a voltage sweep and a current sweep, next to the SMU's descriptor
        /// and ranges.
        /// </summary>
        public SmuSweepRangeSetup VSweep { get; } = new SmuSweepRangeSetup();
        public SmuSweepRangeSetup ISweep { get; } = new SmuSweepRangeSetup();
    }

    public class SmuSweepRangeSetup : ISmuSweepRangeScript
    {
        public IQualifiedDouble Start { get; set; }
        public IQualifiedDouble Stop { get; set; }
        public IQualifiedDouble Compliance { get; set; }
        public IQualifiedDouble PowerCompliance { get; set; }
    }

    /// <summary>
    /// The secondary sweep, stepped by the SMU of its Sweep.
    /// </summary>
    public class SecondaryIvSweepSetup : SmuRangeSetup, ISecondaryIvSweepScript
    {
        /// <summary>
        /// The stepping SMU's descriptor is set on Sweep, while its ranges are set on this object
        /// through SmuRangeSetup.
        /// </summary>
        public SmuIvSecondarySweepSetup Sweep { get; } = new SmuIvSecondarySweepSetup();
        /// <summary>
        /// VSweep and ISweep forward to Sweep's objects, so values set through either path end up
        /// in the same object.
        /// </summary>
        public SmuSecondarySweepSetup VSweep => Sweep.VSweep;
        public SmuSecondarySweepSetup ISweep => Sweep.ISweep;
    }

    public class SmuIvSecondarySweepSetup
    {
        public ISmuDescriptor SmuDscr { get; set; }
        public SmuSecondarySweepSetup VSweep { get; } = new SmuSecondarySweepSetup();
        public SmuSecondarySweepSetup ISweep { get; } = new SmuSecondarySweepSetup();
    }

    public class SmuSecondarySweepSetup : ISmuSecondarySweepScript
    {
        public IQualifiedDouble Start { get; set; }
        public IQualifiedDouble StepCount { get; set; }
        public IQualifiedDouble StepWidth { get; set; }
        public IQualifiedDouble Compliance { get; set; }
        public IQualifiedDouble PowerCompliance { get; set; }
    }

    public class MultiChannelBiasSetup
    {
        /// <summary>
        /// Holds one entry per constant SMU, which DefineChannels appends in channel order.
        /// </summary>
        public SmuIvBiasSetupSequence Sequence { get; } = new SmuIvBiasSetupSequence();
    }

    /// <summary>
    /// List's Count and indexer already satisfy IBiasScriptSequence, so this class adds nothing.
    /// </summary>
    public class SmuIvBiasSetupSequence : List<SmuIvBiasSetup>, IBiasScriptSequence { }

    /// <summary>
    /// A constant SMU. A dependent one sources nothing of its own.
    /// </summary>
    public class SmuIvBiasSetup : SmuRangeSetup, ISmuIvBiasScript
    {
        /// <summary>
        /// Returns the same descriptor under the name that port entries use.
        /// </summary>
        public ISmuDescriptor ResDscr => SmuDscr;
        public ISmuDescriptor SmuDscr { get; set; }
        /// <summary>
        /// DefineChannels sets this to true for a Common-mode channel.
        /// </summary>
        public bool Dependent { get; set; }
        /// <summary>
        /// The voltage and current sources are separate objects, so setting one leaves the other
        /// unset.
        /// </summary>
        public ISmuVBiasScript VBias { get; } = new SmuBiasSourceSetup();
        public ISmuIBiasScript IBias { get; } = new SmuBiasSourceSetup();
    }

    /// <summary>
    /// One shape serves both the voltage and the current source interfaces.
    /// </summary>
    public class SmuBiasSourceSetup : ISmuVBiasScript, ISmuIBiasScript
    {
        public IQualifiedDouble Source { get; set; }
        public IQualifiedDouble Compliance { get; set; }
    }

    public class AdcSetup
    {
        public HsAdcAveragingSetup HsAdc { get; } = new HsAdcAveragingSetup();
    }

    /// <summary>
    /// The high-speed ADC: Time mode integrates over Time.Coeff seconds, Manual mode averages
    /// Averaging.Coeff samples.
    /// </summary>
    public class HsAdcAveragingSetup : IHsAdcScript
    {
        /// <summary>
        /// Values for Mode.
        /// </summary>
        public static class AveragingMode
        {
            public static readonly IDescriptor Time = new Descriptor("Time");
            public static readonly IDescriptor Manual = new Descriptor("Manual");
        }

        /// <summary>
        /// Null until set, so no averaging mode is chosen by default.
        /// </summary>
        public IDescriptor Mode { get; set; }
        public HsAdcCoefficient Time { get; } = new HsAdcCoefficient();
        public HsAdcCoefficient Averaging { get; } = new HsAdcCoefficient();
    }

    public class HsAdcCoefficient
    {
        public IQualifiedDouble Coeff { get; set; }
    }

    public class MultiChannelIvPulseSetup : IMultiChannelIvPulseScript
    {
        /// <summary>
        /// The period and measurement delay are held once here. Each pulsing SMU's delay, duration
        /// and base are held in its own Sequence entry.
        /// </summary>
        public IQualifiedDouble Period { get; set; }
        public IQualifiedDouble MeasurementDelayTime { get; set; }
        /// <summary>
        /// DefineChannels adds an entry only for a channel in VPulse or IPulse mode.
        /// </summary>
        public SmuIvPulseChannelSequence Sequence { get; } = new SmuIvPulseChannelSequence();
    }

    public class SmuIvPulseChannelSequence : List<SmuIvPulseChannelSetup>, ISmuIvPulseChannelScriptSequence { }

    public class SmuIvPulseChannelSetup
    {
        /// <summary>
        /// This is get-only, so DefineChannels fills it with Pulse = { SmuDscr = ... } rather than
        /// assigning it.
        /// </summary>
        public SmuPulseChannelSetup Pulse { get; } = new SmuPulseChannelSetup();
    }

    public class SmuPulseChannelSetup : ISmuPulseChannelSetup
    {
        public ISmuDescriptor SmuDscr { get; set; }
        public IQualifiedDouble DelayTime { get; set; }
        public IQualifiedDouble Duration { get; set; }
        public IQualifiedDouble PulseBase { get; set; }
    }

    public class PortSetup
    {
        /// <summary>
        /// Holds one entry per defined SMU, whatever its function, in channel order.
        /// </summary>
        public SmuPortSetupSequence Sequence { get; } = new SmuPortSetupSequence();
    }

    public class SmuPortSetupSequence : List<SmuPortSetup>, IPortScriptSequence { }

    public class SmuPortSetup : ISmuPortScript
    {
        /// <summary>
        /// DefineChannels sets this from the channel's descriptor.
        /// </summary>
        public IDescriptor ResDscr { get; set; }
        public IQualifiedDouble OutputVoltageComparison { get; set; }
        /// <summary>
        /// May stay null, which Program prints as "-".
        /// </summary>
        public IDescriptor Filter { get; set; }
    }
}
