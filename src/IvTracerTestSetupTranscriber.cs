/*
 * Converts an IV tracer test setup into a new multi-channel IV sweep test setup. The public
 * Transcribe creates the target and passes it through an aggregate step that copies the profile,
 * then the tracer, then applies the stored options. The tracer step fills the SMU channel
 * definition first, which also stores a surrogate primary SMU in primarySurrogate. The script step
 * then reads that field to decide which setting feeds the primary sweep. Most other overloads copy
 * one setting into its matching script, finding per-SMU entries in the target's existing sequences
 * by SMU descriptor.
 */
namespace Agilent.B1500.Test.Products.Transformation
{
    using System;
    using System.Text;
    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.AgB1500A.Intrinsics;
    using Agilent.B1500.Instrumentation.Models.AgB1500A.Primitives;
    using Agilent.B1500.Instrumentation.Models.AgB1500A.Primitives.ServiceInterface;
    using Agilent.B1500.Test.Methods;
    using Agilent.B1500.Test.Methods.TracerTest;
    using Agilent.B1500.Test.Methods.TracerTest.ServiceInterface;
    using Agilent.B1500.Test.Methods.PrimitiveTest;
    using Agilent.B1500.Test.Methods.PrimitiveTest.ServiceInterface;

    public sealed partial class IvTracerTestSetupTranscriber : TracerTestSetupTranscriber
    {
        /// <summary>
        /// Builds a fresh target on each call and fills it in place; Typesafe.ThrowForNull is
        /// called on original before anything else is read.
        /// </summary>
        public MultiChannelIvSweepTestSetup Transcribe(IvTracerTestSetup original)
        {
            Typesafe.ThrowForNull(original);

            MultiChannelIvSweepTestSetup transcription = new MultiChannelIvSweepTestSetup();
            this.Transcribe(original, transcription);

            return transcription;
        }

        /// <summary>
        /// The options are stored as given and read at the end of every transcription, where only
        /// TransformToFixedRange is consulted.
        /// </summary>
        public IvTracerTestSetupTranscriber(ITracerTestOptions options)
        {
            this.options = options;
        }

        // ------------------- Aggregate -------------------

        void Transcribe(IvTracerTestSetup original, MultiChannelIvSweepTestSetup transcription)
        {
            // The order matters: the tracer step sets primarySurrogate and defines the channels,
            // and the options step runs last so it sees the completed setup.
            Transcribe(original.Profile, transcription.Profile);
            this.Transcribe(original.Tracer, transcription);
            this.Transcribe(transcription, options);
        }

        // ------------------- IvTracer -------------------

        void Transcribe(IvTracer original, MultiChannelIvSweepTestSetup transcription)
        {
            // Devices and signals
            this.Transcribe(original.ChannelConfiguration, transcription.ChannelDefinition);
            // Runs after the channel definition is filled and before the script steps, because
            // those steps only walk and match the per-SMU sequences of the transcription and never
            // add entries.
            transcription.DefineChannels();

            // The interface view gives access to the arithmetic, sweep, bias, common and scope
            // settings used below.
            IIvTracer<double, double> tracer = original;

            // Data process
            this.Transcribe(tracer.Arithmetics, transcription.DataProcessDefinition);

            // Script profiles
            this.Transcribe(tracer, transcription.Function);

            // Summary Script
            Transcribe(tracer.ScopeSetting, transcription.Output);
        }

        void Transcribe(IArithmeticOperationSetting original, DataProcessDefinition transcription)
        {
            // Disabled operations are skipped, so the macro list can be shorter than the setting
            // list and its indices need not match.
            for (int idx = 0; idx < original.Count; idx++)
            {
                ArithmeticBinomialOperation operation = original[idx];

                if (operation.Enabled)
                {
                    MacroDefinition macro = transcription.OperationMacros.Add();
                    macro.Name = operation.ID;
                    macro.Unit = operation.Unit.ToString();
                    // The procedure is "lhs op rhs" with single spaces; for example Lhs " -IA",
                    // Subtract and Rhs "VB" give "(-IA) - VB". An unknown operator symbolizes to a
                    // space, which leaves three spaces between the operands.
                    macro.Procedure =
                        new StringBuilder(TrimOperand(operation.Lhs)).Append(' ')
                                                                     .Append(Symbolize(operation.Arithmetic)).Append(' ')
                                                                     .Append(TrimOperand(operation.Rhs)).ToString();
                }
            }
        }

        void Transcribe(SmuChannelConfiguration original, MultiChannelIvSweepChannelDefinition transcription)
        {
            // Must run before the script step, which reads this field; it is null whenever some
            // channel is already assigned the primary sweep.
            primarySurrogate = SurrogatePrimary(original);

            for (int index = 0; index < original.Count; index++)
            {
                SmuChannelAssignment channel = original[index];
                // Adds one SMU per configured channel, in configuration order, with the descriptor
                // parsed from the unit name.
                IMultiChannelIvSweepChannelAssignment smu = transcription.AddSmu(SmuDescriptor.Parse(channel.Unit.Name));

                smu.IName = channel.IName;
                smu.VName = channel.VName;
                smu.Mode = Translate(channel.Mode);
                // The surrogate channel is declared as the primary sweep whatever its configured
                // function is, so the target always has a primary sweep SMU when the source had
                // none.
                smu.Function = Translate(channel.Unit.Equals(primarySurrogate) ? SmuOutputFunction.PrimarySweep : channel.Function);
            }
        }

        // ------------------- MultiChannelIvSweepScriptFunction -------------------

        void Transcribe(IIvTracer<double, double> original, IMultiChannelIvSweepScriptFunction transcription)
        {
            // Primary Script
            if (original.PrimarySweep.Channel.IsNull && primarySurrogate != null)
            {
                // Primary sweep over in-parallel(open) channels
                int countOfInparallel = original.Bias.Count;

                // The primary is taken from the secondary sweep when that channel is the surrogate.
                // With no biases and another surrogate, the primary script is left as it is.
                if (countOfInparallel == 0 || original.SecondarySweep.Channel.Unit.Equals(primarySurrogate))
                {
                    // Secondary sweep over in-parallel(open) channel
                    if (original.SecondarySweep.Channel.Unit.Equals(primarySurrogate))
                    {
                        // The secondary sweep setting becomes the primary script, taking the
                        // secondary step count and range.
                        Transcribe(original.SecondarySweep, transcription.Sweep.Primary);
                    }
                }
                else
                {
                    // With biases present, the surrogate's bias becomes a one-point primary sweep
                    // whose start and stop both equal the bias source.
                    Transcribe(original.Bias[primarySurrogate], transcription.Sweep.Primary);
                }
            }
            else
            {
                // Hold time is copied only on this branch; when a surrogate supplies the primary,
                // the target's hold time is left untouched.
                transcription.Timing.HoldTime = original.PrimarySweep.Common.HoldTime;
                Transcribe(original.PrimarySweep, transcription.Sweep.Primary);
            }

            // Secondary Script
            if (!original.SecondarySweep.Channel.IsNull)
            {
                // A null secondary channel leaves the secondary script as defined.
                Transcribe(original.SecondarySweep, transcription.Sweep.Secondary);
            }

            // Bias Script
            Transcribe(original.Bias, transcription.Bias.Sequence);

            // Adc Script
            Transcribe(original.Common, transcription.Adc.HsAdc);

            // Pulse Script
            if (original.Common.Pulsed)
            {
                // Pulse period, delay and per-SMU pulse timing are copied only for pulsed
                // measurements.
                Transcribe(original, transcription.Pulse);

                // Every SMU port filter is switched off for pulsed measurements, before the port
                // scripts below set the comparison values.
                SetSmuFilterOff(transcription.Port.Sequence);
            }

            // Port Script
            Transcribe(original.PrimarySweep.Channel,    transcription.Port.Sequence);
            // Each port step sets the output voltage comparison only on the first SMU port script
            // whose descriptor text equals the channel unit text.
            Transcribe(original.SecondarySweep.Channel,  transcription.Port.Sequence);
            Transcribe(original.Bias,                    transcription.Port.Sequence);
            // The stop condition is set last, after the primary script has been filled by one of
            // the branches above.
            Transcribe(original,                         transcription.Sweep.Primary);
        }

        /// <summary>
        /// Wraps an operand that starts with a sign in parentheses, so "-IA" becomes "(-IA)" and
        /// cannot merge with the operator. Surrounding whitespace is removed first; an empty
        /// operand has no sign and is returned empty.
        /// </summary>
        static string TrimOperand(string operand)
        {
            // IndexOfAny equal to 0 means the first character is '+' or '-'; a sign later in the
            // text leaves the operand as is.
            if ((operand = operand.Trim()).IndexOfAny(signCharacters) == 0)
            {
                return new StringBuilder(operand.Length + 2).Append('(').Append(operand).Append(')').ToString();
            }

            return operand;
        }

        static void Transcribe(IIvTracer<double, double> original, IPrimaryMultiChannelIvSweepScript transcription)
        {
            // The criterion depends on every channel's compliance and comparison settings, not
            // only on the primary sweep.
            transcription.StopCondition = PredicateSweepStopCriterion(original);
        }

        static void Transcribe(ISmuPrimarySweepSetting original, IPrimaryMultiChannelIvSweepScript transcription)
        {
            double stepCount = original.Common.StepCount.Value;
            double interlacingCount = original.Common.InterlacingCount.Value;

            // Interlacing adds points between steps: step count 11 with interlacing 3 gives 11 +
            // 10 * 2 = 31 points, and interlacing 1 leaves 11.
            transcription.Step = Qualify(stepCount + (stepCount - 1) * (interlacingCount - 1));

            SweepMode sweepMode = new SweepModeDescriptorMap().Map(original.Common.Mode);
            transcription.Locus = sweepMode.Locus;
            // A logarithmic sweep uses the 50-points-per-decade series; any other scale is linear.
            transcription.Scale = sweepMode.Scale.Equals(SweepMode.LogScale) ? (IDescriptor) new Decadal50Series()
                                                                             : (IDescriptor) new LinearSeries();

            switch (original.Channel.OutputMode)
            {
                case SmuOutputMode.VoltageOutput:
                case SmuOutputMode.VoltagePulseOutput:
                    Transcribe(original.Channel.Function, transcription.Sequence[0].VSweep);
                    break;
                case SmuOutputMode.CurrentOutput:
                case SmuOutputMode.CurrentPulseOutput:
                    Transcribe(original.Channel.Function, transcription.Sequence[0].ISweep);
                    break;
            }
        }

        static void Transcribe(ISmuChannelSetting<ISmuBiasChannelSetting> original, IPrimaryMultiChannelIvSweepScript transcription)
        {
            // A bias used as the primary sweep is a single point.
            transcription.Step = Qualify(1);
            switch (original.OutputMode)
            {
                case SmuOutputMode.VoltageOutput:
                case SmuOutputMode.VoltagePulseOutput:
                    Transcribe(original.Function, transcription.Sequence[0].VSweep);
                    break;
                case SmuOutputMode.CurrentOutput:
                case SmuOutputMode.CurrentPulseOutput:
                    Transcribe(original.Function, transcription.Sequence[0].ISweep);
                    break;
            }
        }

        static void Transcribe(ISmuSecondarySweepSetting original, IPrimaryMultiChannelIvSweepScript transcription)
        {
            // The secondary step count is reused unchanged as the primary step count, with no
            // interlacing.
            transcription.Step = original.Common.StepCount;
            switch (original.Channel.OutputMode)
            {
                case SmuOutputMode.VoltageOutput:
                case SmuOutputMode.VoltagePulseOutput:
                    Transcribe(original.Channel.Function, transcription.Sequence[0].VSweep);
                    break;
                case SmuOutputMode.CurrentOutput:
                case SmuOutputMode.CurrentPulseOutput:
                    Transcribe(original.Channel.Function, transcription.Sequence[0].ISweep);
                    break;
            }
        }

        /// <summary>
        /// Unlike the primary overloads, the step count is passed on, because the secondary script
        /// holds a start and step width rather than a stop value.
        /// </summary>
        static void Transcribe(ISmuSecondarySweepSetting original, ISecondaryIvSweepScript transcription)
        {
            switch (original.Channel.OutputMode)
            {
                case SmuOutputMode.VoltageOutput:
                case SmuOutputMode.VoltagePulseOutput:
                    Transcribe(original.Channel.Function, transcription.VSweep, original.Common.StepCount);
                    break;
                case SmuOutputMode.CurrentOutput:
                case SmuOutputMode.CurrentPulseOutput:
                    Transcribe(original.Channel.Function, transcription.ISweep, original.Common.StepCount);
                    break;
            }
        }

        /// <summary>
        /// Iterates the target's bias scripts rather than the source biases, so only SMUs already
        /// defined in the sequence receive values.
        /// </summary>
        static void Transcribe(ISmuBiasSetting original, IBiasScriptSequence transcription)
        {
            for (int index = 0; index < transcription.Count; index++)
            {
                ISmuIvBiasScript script = transcription[index] as ISmuIvBiasScript;
                // Non-SMU scripts and scripts flagged Dependent are left untouched.
                if (script == null || script.Dependent)
                {
                    continue;
                }

                // The bias setting is looked up by the script's SMU descriptor.
                ISmuChannelSetting<ISmuBiasChannelSetting> setting = original[script.SmuDscr];
                switch (setting.OutputMode)
                {
                    case SmuOutputMode.VoltageOutput:
                    case SmuOutputMode.VoltagePulseOutput:
                        Transcribe(setting.Function, script.VBias);
                        break;
                    case SmuOutputMode.CurrentOutput:
                    case SmuOutputMode.CurrentPulseOutput:
                        Transcribe(setting.Function, script.IBias);
                        break;
                }
            }
        }

        static void Transcribe(ISmuCommonSetting original, IHsAdcScript transcription)
        {
            transcription.Mode = HsAdcAveragingSetup.AveragingMode.Time;
            // The averaging time coefficient is the pulse aperture time when pulsed, and the step
            // aperture time otherwise.
            transcription.Time.Coeff = original.Pulsed ? original.Pulse.ApertureTime : original.Step.ApertureTime;
        }

        static void Transcribe(IIvTracer<double, double> original, IMultiChannelIvPulseScript transcription)
        {
            transcription.Period = original.Common.Pulse.PulsePeriod;
            // The pulse aperture delay becomes the measurement delay time.
            transcription.MeasurementDelayTime = original.Common.Pulse.ApertureDelay;
            Transcribe(original, transcription.Sequence);
        }

        static void Transcribe(ISmuPrimarySweepChannelSetting original, ISmuSweepRangeScript transcription)
        {
            transcription.Start            = original.Start;
            transcription.Stop             = original.Stop;
            transcription.Compliance       = original.Compliance;
            transcription.PowerCompliance  = original.PowerCompliance;
        }

        /// <summary>
        /// A bias has one source value, so start and stop are equal and power compliance is not
        /// set.
        /// </summary>
        private static void Transcribe(ISmuBiasChannelSetting original, ISmuSweepRangeScript transcription)
        {
            transcription.Start            = original.Source;
            transcription.Stop             = original.Source;
            transcription.Compliance       = original.Compliance;
        }

        static void Transcribe(ISmuSecondarySweepChannelSetting original, ISmuSweepRangeScript transcription)
        {
            transcription.Start           = original.Start;
            transcription.Stop            = original.Stop;
            transcription.Compliance      = original.Compliance;
            transcription.PowerCompliance = original.PowerCompliance;
        }

        /// <summary>
        /// Converts start and stop into start plus step width.
        /// </summary>
        static void Transcribe(ISmuSecondarySweepChannelSetting original, ISmuSecondarySweepScript transcription, IQualifiedDouble stepCount)
        {
            transcription.Start     = original.Start;
            transcription.StepCount = Qualify(1);
            // Width is (stop - start) / max(1, count - 1): start 0, stop 5 and count 6 give 1; a
            // count of 1 or less gives the whole span as the width.
            transcription.StepWidth = Qualify((original.Stop.Value - original.Start.Value) / Math.Max(1, stepCount.Value - 1));
            transcription.StepCount = stepCount;
            transcription.Compliance = original.Compliance;
            transcription.PowerCompliance = original.PowerCompliance;
        }

        private static void Transcribe(ISmuBiasChannelSetting original, ISmuVBiasScript transcription)
        {
            transcription.Source = original.Source;
            transcription.Compliance = original.Compliance;
        }

        private static void Transcribe(ISmuBiasChannelSetting original, ISmuIBiasScript transcription)
        {
            transcription.Source = original.Source;
            transcription.Compliance = original.Compliance;
        }

        /// <summary>
        /// Sequence entries whose SMU has no pulse setting keep their existing pulse values.
        /// </summary>
        static void Transcribe(IIvTracer<double, double> original, ISmuIvPulseChannelScriptSequence transcription)
        {
            for (int index = 0; index < transcription.Count; index++)
            {
                ISmuPulseChannelSetup script = transcription[index].Pulse;
                // The search order is primary sweep, then secondary sweep, then biases, so the
                // first channel matching the SMU supplies the setting.
                ISmuPulseChannelSetting setting = FindPulseChannelSetting(original, script.SmuDscr);

                if (setting != null)
                {
                    Transcribe(setting, script);
                }
            }
        }

        static void Transcribe(ISmuPulseChannelSetting original, ISmuPulseChannelSetup transcription)
        {
            transcription.DelayTime = original.PulseDelay;
            transcription.Duration = original.Duration;
            transcription.PulseBase = original.PulseBase;
        }

        static void Transcribe(ISmuChannelSetting<ISmuPrimarySweepChannelSetting> original, IPortScriptSequence transcription)
        {
            for (int index = 0; index < transcription.Count; index++)
            {
                ISmuPortScript script = transcription[index] as ISmuPortScript;
                // Descriptors are matched by their string forms, not by Equals.
                if (script == null || script.ResDscr.ToString() != original.Unit.ToString() )
                {
                    continue;
                }

                script.OutputVoltageComparison = original.Function.OutputVoltageComparison;
                // Only the first matching port script is updated.
                break;
            }
        }

        static void Transcribe(ISmuChannelSetting<ISmuSecondarySweepChannelSetting> original, IPortScriptSequence transcription)
        {
            for (int index = 0; index < transcription.Count; index++)
            {
                ISmuPortScript script = transcription[index] as ISmuPortScript;
                if (script == null || script.ResDscr.ToString() != original.Unit.ToString())
                {
                    continue;
                }

                script.OutputVoltageComparison = original.Function.OutputVoltageComparison;
                break;
            }
        }

        /// <summary>
        /// Applies the port comparison for each bias in source order.
        /// </summary>
        static void Transcribe(ISmuBiasSetting original, IPortScriptSequence transcription)
        {
            for (int index = 0; index < original.Count; index++)
            {
                Transcribe(original[index], transcription);
            }
        }

        static void Transcribe(ISmuChannelSetting<ISmuBiasChannelSetting> original, IPortScriptSequence transcription)
        {
            for (int index = 0; index < transcription.Count; index++)
            {
                ISmuPortScript script = transcription[index] as ISmuPortScript;
                if (script == null || script.ResDscr.ToString() != original.Unit.ToString())
                {
                    continue;
                }

                script.OutputVoltageComparison = original.Function.OutputVoltageComparison;
                break;
            }
        }

        /// <summary>
        /// Any output mode other than the four voltage and current variants maps to Common.
        /// </summary>
        static IDescriptor Translate(SmuOutputMode mode)
        {
            switch (mode)
            {
                case SmuOutputMode.VoltageOutput:
                    return MultiChannelIvSweepSmuChannelAssignment.OpMode.V;
                case SmuOutputMode.VoltagePulseOutput:
                    return MultiChannelIvSweepSmuChannelAssignment.OpMode.VPulse;
                case SmuOutputMode.CurrentOutput:
                    return MultiChannelIvSweepSmuChannelAssignment.OpMode.I;
                case SmuOutputMode.CurrentPulseOutput:
                    return MultiChannelIvSweepSmuChannelAssignment.OpMode.IPulse;
                default:
                    return MultiChannelIvSweepSmuChannelAssignment.OpMode.Common;
            }
        }

        /// <summary>
        /// Every function other than the primary and secondary sweep maps to Constant.
        /// </summary>
        static IDescriptor Translate(SmuOutputFunction function)
        {
            switch (function)
            {
                case SmuOutputFunction.PrimarySweep:
                    return MultiChannelIvSweepSmuChannelAssignment.OutputFunction.PrimarySweep;
                case SmuOutputFunction.SecondarySweep:
                    return MultiChannelIvSweepSmuChannelAssignment.OutputFunction.SecondarySweep;
                default:
                    return MultiChannelIvSweepSmuChannelAssignment.OutputFunction.Constant;
            }
        }

        /// <summary>
        /// Non-SMU port scripts keep their filter setting.
        /// </summary>
        static void SetSmuFilterOff(IPortScriptSequence transcription)
        {
            for (int index = 0; index < transcription.Count; index++)
            {
                ISmuPortScript script = transcription[index] as ISmuPortScript;
                if (script != null)
                {
                    script.Filter = Switch.Off;
                }
            }
        }

        /// <summary>
        /// Chooses the SMU to stand in as the primary sweep when no channel has that function.
        /// Returns null as soon as a channel is assigned the primary sweep, or when no secondary
        /// sweep or constant-voltage channel exists.
        /// </summary>
        static SmuDescriptor SurrogatePrimary(SmuChannelConfiguration configuration)
        {
            SmuDescriptor surrogate = null;

            for (int index = 0; index < configuration.Count; index++)
            {
                SmuChannelAssignment channel = configuration[index];

                switch (channel.Function)
                {
                    case SmuOutputFunction.PrimarySweep:
                        return null;
                    // The first secondary sweep channel is taken only when no candidate has been
                    // found yet, so a constant-voltage channel seen earlier keeps priority.
                    case SmuOutputFunction.SecondarySweep:
                        if (surrogate == null)
                        {
                            surrogate = channel.Unit;
                        }
                        break;
                    // Each constant-voltage channel overwrites the candidate, so the last one
                    // wins: secondary SMU1, constant SMU2, constant SMU3 yields SMU3.
                    case SmuOutputFunction.ConstantVoltageOutput:
                        surrogate = channel.Unit;
                        break;
                }
            }

            return surrogate;
        }

        /// <summary>
        /// Returns the pulse setting of the first channel whose unit equals smu, or null when none
        /// matches.
        /// </summary>
        static ISmuPulseChannelSetting FindPulseChannelSetting(IIvTracer<double, double> tracer, ISmuDescriptor smu)
        {
            ISmuPrimarySweepSetting primary = tracer.PrimarySweep;

            if (!primary.Channel.IsNull && primary.Channel.Unit.Equals(smu))
            {
                return primary.Channel.Pulse;
            }

            ISmuSecondarySweepSetting secondarySweep = tracer.SecondarySweep;

            if (!secondarySweep.Channel.IsNull && secondarySweep.Channel.Unit.Equals(smu))
            {
                return secondarySweep.Channel.Pulse;
            }

            ISmuBiasSetting biases = tracer.Bias;

            for (int i = 0; i < biases.Count; ++i)
            {
                ISmuChannelSetting<ISmuBiasChannelSetting> setting = biases[i];
                if (setting.Unit.Equals(smu))
                {
                    return setting.Pulse;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns SkipAnyAbnormal when an abnormal-output check is configured, and None otherwise.
        /// </summary>
        static IDescriptor PredicateSweepStopCriterion(IIvTracer<double, double> original)
        {
            if (!original.PrimarySweep.Channel.IsNull)
            {
                // For a sweep channel, either a non-zero power compliance or a non-zero output
                // voltage comparison is enough.
                if (original.PrimarySweep.Channel.Function.PowerCompliance.Value != 0 ||
                    original.PrimarySweep.Channel.Function.OutputVoltageComparison.Value != 0)
                {
                    return SweepStopCriterion.SkipAnyAbnormal;
                }
            }

            if (!original.SecondarySweep.Channel.IsNull)
            {
                if (original.SecondarySweep.Channel.Function.PowerCompliance.Value != 0 ||
                    original.SecondarySweep.Channel.Function.OutputVoltageComparison.Value != 0)
                {
                    return SweepStopCriterion.SkipAnyAbnormal;
                }
            }

            // Biases are checked only for output voltage comparison; their power compliance is not
            // considered.
            for (int index = 0; index < original.Bias.Count; index++)
            {
                ISmuBiasChannelSetting item = original.Bias[index].Function;
                if (item.OutputVoltageComparison.Value != 0)
                {
                    return SweepStopCriterion.SkipAnyAbnormal;
                }
            }

            return SweepStopCriterion.None;
        }

        static char Symbolize(ArithmeticBinomialOperation.Arithmetics arithmetic)
        {
            switch(arithmetic)
            {
                case ArithmeticBinomialOperation.Arithmetics.Add:
                    return '+';
                case ArithmeticBinomialOperation.Arithmetics.Subtract:
                    return '-';
                case ArithmeticBinomialOperation.Arithmetics.Multiply:
                    return '*';
                case ArithmeticBinomialOperation.Arithmetics.Divide:
                    return '/';
                // Unknown operators become a space.
                default:
                    return ' ';
            }
        }

        /// <summary>
        /// Without TransformToFixedRange the transcribed setup is returned unchanged.
        /// </summary>
        void Transcribe(MultiChannelIvSweepTestSetup transcription, ITracerTestOptions options)
        {
            if (options.TransformToFixedRange)
            {
                TransformToFixedRange(transcription);
            }
        }

        /// <summary>
        /// Returns the first primary sequence entry whose descriptor compares == to smuDscr, or
        /// null.
        /// </summary>
        private SmuIvSweepRangeSetup FindPrimarySetup(PrimaryMultiChannelIvSweepSetup primary, ISmuDescriptor smuDscr)
        {
            for (int index = 0; index < primary.Sequence.Count; ++index)
            {
                if (primary.Sequence[index].SmuDscr == smuDscr)
                {
                    return primary.Sequence[index];
                }
            }

            return null;
        }

        /// <summary>
        /// The secondary setup has a single sweep, so this yields either the setup itself or null.
        /// </summary>
        private SecondaryIvSweepSetup FindSecondarySetup(SecondaryIvSweepSetup secondary, ISmuDescriptor smuDscr)
        {
            if (secondary.Sweep.SmuDscr == smuDscr)
            {
                return secondary;
            }

            return null;
        }

        private SmuIvBiasSetup FindBiasSetup(MultiChannelBiasSetup bias, ISmuDescriptor smuDscr)
        {
            for (int index = 0; index < bias.Sequence.Count; ++index)
            {
                if (bias.Sequence[index].ResDscr == smuDscr)
                {
                    // Only the first descriptor match is considered; if that entry is not an
                    // SmuIvBiasSetup, the result is null and later entries are not searched.
                    return bias.Sequence[index] as SmuIvBiasSetup;
                }
            }

            return null;
        }

        /// <summary>
        /// The leading signs that make TrimOperand add parentheses.
        /// </summary>
        static char[] signCharacters = new char[] { '+', '-' };
        /// <summary>
        /// Set by each channel configuration transcription and read by the script step, so one
        /// instance holds the value of its latest setup.
        /// </summary>
        SmuDescriptor primarySurrogate;
        /// <summary>
        /// Supplied through the constructor and passed to the final options step of every
        /// transcription.
        /// </summary>
        ITracerTestOptions options;
    }
}
