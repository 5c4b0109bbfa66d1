/*
 * Holds the tracer screen's data: a setup owns one tracer, and the tracer owns a channel table, a
 * list of operations and one setting object per role (primary sweep, secondary sweep, biases,
 * common). Each role wraps an SMU channel setting together with the parameters its channels share.
 * The generic classes take the channel-table and unit types, so instruments can reuse them; the
 * non-generic classes near the top close them for the B1500A. A new tracer puts no SMU in any role
 * and has one sweep step, interlacing count one, zero hold time and a single linear sweep.
 * SweepModeDescriptorMap turns the sweep-mode descriptor into an instrument's locus and scale.
 */
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Analysis.Methods.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.AgB1500A.Intrinsics;
using Agilent.B1500.Instrumentation.Models.AgB1500A.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Test.Methods.TracerTest.ServiceInterface;

namespace Agilent.B1500.Test.Methods.TracerTest
{
    public abstract class TracerTestSetup
    {
        /// <summary>
        /// Every setup starts with a Profile object, so code that reads Profile.Name needs no null
        /// check on Profile; Name itself stays null until it is set.
        /// </summary>
        public ITracerTestSetupProfile Profile { get; set; } = new TracerTestSetupProfile();
    }

    public class TracerTestSetupProfile : ITracerTestSetupProfile
    {
        public string Name { get; set; }
    }

    // ------------------- Generic B1500A tracer -------------------

    public class IvTracerTestSetup : IvTracerTestSetup<IvTracer> { }

    public class IvTracer : IvTracer<SmuChannelConfiguration> { }

    /// <summary>
    /// The channel table is a plain list, and its rows stay in the order they were added.
    /// </summary>
    public class SmuChannelConfiguration : List<SmuChannelAssignment> { }

    public class SmuChannelAssignment : SmuChannelAssignment<SmuDescriptor> { }

    /// <summary>
    /// Closes the map over the B1500A SweepMode, so Map returns that type directly.
    /// </summary>
    public class SweepModeDescriptorMap : SweepModeDescriptorMap<SweepMode> { }

    // ------------------- Shared by the instruments -------------------

    public class IvTracerTestSetup<TTracer> : TracerTestSetup where TTracer : new()
    {
        /// <summary>
        /// The tracer is made once with the setup and has no setter, so callers change its contents
        /// in place and never replace it.
        /// </summary>
        public TTracer Tracer { get; } = new TTracer();
    }

    /// <summary>
    /// The tracer screen: the channel table and the settings of each role. A new tracer has no
    /// primary or secondary sweep channel, no bias and no operation.
    /// </summary>
    public class IvTracer<TConfiguration> : IIvTracer<double, double> where TConfiguration : new()
    {
        public TConfiguration ChannelConfiguration { get; } = new TConfiguration();
        public IArithmeticOperationSetting Arithmetics { get; set; } = new ArithmeticOperationSetting();
        /// <summary>
        /// ScopeSetting and Common have no initializer and stay null on a new tracer until they are
        /// assigned, unlike the other settings.
        /// </summary>
        public IScopeSetting<double, double> ScopeSetting { get; set; }
        public ISmuPrimarySweepSetting PrimarySweep { get; set; } = new SmuPrimarySweepSetting();
        public ISmuSecondarySweepSetting SecondarySweep { get; set; } = new SmuSecondarySweepSetting();
        public ISmuBiasSetting Bias { get; set; } = new SmuBiasSetting();
        public ISmuCommonSetting Common { get; set; }
    }

    /// <summary>
    /// One row of the channel table.
    /// </summary>
    public class SmuChannelAssignment<TUnit>
    {
        public TUnit Unit { get; set; }
        public string IName { get; set; }
        public string VName { get; set; }
        /// <summary>
        /// Mode and Function start as Common and Constant, the zero values of their enums.
        /// </summary>
        public SmuOutputMode Mode { get; set; }
        public SmuOutputFunction Function { get; set; }
    }

    /// <summary>
    /// Turns the tracer's sweep-mode descriptors into an instrument's sweep mode. An unknown mode
    /// is a single linear sweep.
    /// </summary>
    public class SweepModeDescriptorMap<TMode> where TMode : SweepMode, new()
    {
        public TMode Map(IDescriptor mode)
        {
            // Both flags are true only for DoubleLog, which gives a double locus on a log scale;
            // SingleLinear and any descriptor that matches none of the four leave both false.
            bool log = SweepModeDescriptor.SingleLog.Equals(mode) || SweepModeDescriptor.DoubleLog.Equals(mode);
            bool twoWay = SweepModeDescriptor.DoubleLinear.Equals(mode) || SweepModeDescriptor.DoubleLog.Equals(mode);

            // A new TMode is built on each call, so callers can change the result without
            // affecting other results.
            return new TMode
            {
                Locus = twoWay ? SweepMode.DoubleLocus : SweepMode.SingleLocus,
                Scale = log ? SweepMode.LogScale : SweepMode.LinearScale,
            };
        }
    }

    /// <summary>
    /// List supplies the Count and position indexer that the interface asks for; operations keep
    /// their insertion order.
    /// </summary>
    public class ArithmeticOperationSetting : List<ArithmeticBinomialOperation>, IArithmeticOperationSetting { }

    /// <summary>
    /// An SMU in a role. Until a Unit is given the role has no SMU: IsNull is true and the output
    /// mode is Common.
    /// </summary>
    public class SmuChannelSetting<T> : ISmuChannelSetting<T>
    {
        /// <summary>
        /// A static field of a generic class exists once per closed type, so each T has its own
        /// sentinel.
        /// </summary>
        static readonly ISmuDescriptor NoUnit = new SmuDescriptor(string.Empty);

        /// <summary>
        /// With interfaces, == compares references, so IsNull is true only while Unit is this very
        /// sentinel; another descriptor with the same name counts as a unit.
        /// </summary>
        public bool IsNull => Unit == NoUnit;
        public ISmuDescriptor Unit { get; set; } = NoUnit;
        public SmuOutputMode OutputMode { get; set; }
        public T Function { get; set; }
        public ISmuPulseChannelSetting Pulse { get; set; }
    }

    /// <summary>
    /// A primary or secondary sweep channel. A zero power compliance or voltage comparison is off.
    /// </summary>
    public class SmuSweepChannelSetting : ISmuPrimarySweepChannelSetting, ISmuSecondarySweepChannelSetting
    {
        public IQualifiedDouble Start { get; set; }
        public IQualifiedDouble Stop { get; set; }
        public IQualifiedDouble Compliance { get; set; }
        /// <summary>
        /// Power compliance and voltage comparison start at zero, which means off; Start, Stop and
        /// Compliance stay null until they are set.
        /// </summary>
        public IQualifiedDouble PowerCompliance { get; set; } = new QualifiedDouble(0);
        public IQualifiedDouble OutputVoltageComparison { get; set; } = new QualifiedDouble(0);
    }

    public class SmuBiasChannelSetting : ISmuBiasChannelSetting
    {
        public IQualifiedDouble Source { get; set; }
        public IQualifiedDouble Compliance { get; set; }
        /// <summary>
        /// The comparison starts at zero (off); Source and Compliance stay null until they are set.
        /// </summary>
        public IQualifiedDouble OutputVoltageComparison { get; set; } = new QualifiedDouble(0);
    }

    public class SmuPulseChannelSetting : ISmuPulseChannelSetting
    {
        public IQualifiedDouble PulseDelay { get; set; }
        public IQualifiedDouble Duration { get; set; }
        public IQualifiedDouble PulseBase { get; set; }
    }

    public class SmuPrimarySweepSetting : ISmuPrimarySweepSetting
    {
        public ISmuChannelSetting<ISmuPrimarySweepChannelSetting> Channel { get; set; } = new SmuChannelSetting<ISmuPrimarySweepChannelSetting>();
        public SmuPrimarySweepCommonSetting Common { get; set; } = new SmuPrimarySweepCommonSetting();
    }

    public class SmuPrimarySweepCommonSetting
    {
        /// <summary>
        /// The step count starts at one, so a new primary sweep has a single point.
        /// </summary>
        public IQualifiedDouble StepCount { get; set; } = new QualifiedDouble(1);
        public IQualifiedDouble InterlacingCount { get; set; } = new QualifiedDouble(1);
        public IQualifiedDouble HoldTime { get; set; } = new QualifiedDouble(0);
        public IDescriptor Mode { get; set; } = SweepModeDescriptor.SingleLinear;
    }

    public class SmuSecondarySweepSetting : ISmuSecondarySweepSetting
    {
        public ISmuChannelSetting<ISmuSecondarySweepChannelSetting> Channel { get; set; } = new SmuChannelSetting<ISmuSecondarySweepChannelSetting>();
        public SmuSecondarySweepCommonSetting Common { get; set; } = new SmuSecondarySweepCommonSetting();
    }

    public class SmuSecondarySweepCommonSetting
    {
        /// <summary>
        /// A new secondary sweep has one step.
        /// </summary>
        public IQualifiedDouble StepCount { get; set; } = new QualifiedDouble(1);
    }

    /// <summary>
    /// The bias channels, found by position or by the unit they drive.
    /// </summary>
    public class SmuBiasSetting : List<ISmuChannelSetting<ISmuBiasChannelSetting>>, ISmuBiasSetting
    {
        /// <summary>
        /// List.Find returns the first bias whose Unit equals the one asked for, or null when none
        /// matches; if two biases share a unit, only the first can be reached here, and the
        /// position indexer comes from List.
        /// </summary>
        public ISmuChannelSetting<ISmuBiasChannelSetting> this[ISmuDescriptor unit] => Find(bias => bias.Unit.Equals(unit));
    }

    public class SmuCommonSetting : ISmuCommonSetting
    {
        public bool Pulsed { get; set; }
        /// <summary>
        /// Step and Pulse always exist, but their aperture and timing values stay null until they
        /// are set.
        /// </summary>
        public SmuStepCommonSetting Step { get; set; } = new SmuStepCommonSetting();
        public SmuPulseCommonSetting Pulse { get; set; } = new SmuPulseCommonSetting();
    }

    public class SmuStepCommonSetting
    {
        public IQualifiedDouble ApertureTime { get; set; }
    }

    public class SmuPulseCommonSetting
    {
        public IQualifiedDouble ApertureTime { get; set; }
        public IQualifiedDouble PulsePeriod { get; set; }
        public IQualifiedDouble ApertureDelay { get; set; }
    }
}
