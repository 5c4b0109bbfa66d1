/*
 * Converts an IV tracer test setup into a multi-channel IV sweep test setup for the AgE5270B. The
 * public Transcribe creates the target and fills it in a fixed order: the profile, then the
 * tracer's channel configuration, arithmetic macros, sweep function and scope output, then an
 * optional fixed-range pass chosen by the constructor's options. The channel step must come first
 * because it stores the primarySurrogate field, which the function step reads. That field holds a
 * secondary-sweep unit promoted to primary sweep when no channel has the primary sweep function.
 * Many private Transcribe overloads, picked by argument types, each copy one group of settings
 * into the matching script.
 */
namespace Agilent.B1500.Test.Products.Transformation
{
	using System;
	using Agilent.B1500.Instrumentation.Models.Spa;
	using Agilent.B1500.Test.Methods;
	using Agilent.B1500.Test.Methods.ServiceInterface;
	using Agilent.B1500.Test.Methods.TracerTest.AgE5270B;
	using Agilent.B1500.Test.Methods.TracerTest.ServiceInterface;
	using AgE5270B = Agilent.B1500.Instrumentation.Models.AgE5270B;
	using Pri = Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives.ServiceInterface;
	using SpaPri = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
	using SweepMode = Agilent.B1500.Instrumentation.Models.AgE5270B.Intrinsics.SweepMode;
	using SweepStopCriterion = Agilent.B1500.Instrumentation.Models.Spa.Primitives.SweepStopCriterion;
	using DataProcessDefinition = Agilent.B1500.Test.Methods.PrimitiveTest.DataProcessDefinition;
	using Agilent.B1500.Test.Methods.PrimitiveTest.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives;
	using Agilent.B1500.DataModels;
	using Agilent.B1500.Test.Methods.PrimitiveTest.AgE5270B;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
    using Mapper = Agilent.B1500.Test.Methods.TracerTest.AgE5270B.SweepModeDescriptorMap;

    /// <summary>
    /// The surrogate unit is kept in an instance field between steps of one Transcribe call, so two
    /// calls running at once on one instance would overwrite each other's value.
    /// </summary>
    public sealed class AgE5270BIvTracerTestSetupTranscriber : TracerTestSetupTranscriber
    {
        /// <summary>
        /// Only the TransformToFixedRange flag of these options is read, and only after the tracer
        /// has been fully transcribed.
        /// </summary>
        public AgE5270BIvTracerTestSetupTranscriber(ITracerTestOptions options)
        {
            this.options = options;
        }

		/// <summary>
		/// Throws through Typesafe.ThrowForNull when original is null; otherwise builds a new setup
		/// on every call and returns it.
		/// </summary>
		public MultiChannelIvSweepTestSetup Transcribe(IvTracerTestSetup original)
		{
			Typesafe.ThrowForNull(original);
			var transcription = new MultiChannelIvSweepTestSetup();
			this.Transcribe(original, transcription);
			return transcription;
		}

		private void Transcribe(IvTracerTestSetup original, MultiChannelIvSweepTestSetup transcription)
		{
            Transcribe(original.Profile, transcription.Profile);
			this.Transcribe(original.Tracer, transcription);
            // Runs last so the fixed-range pass sees channel modes, sweep ranges and bias values
            // already filled in.
            this.Transcribe(transcription, options);
        }

		private void Transcribe(IvTracer original, MultiChannelIvSweepTestSetup transcription)
		{
            // Must run before the function step below, because it sets primarySurrogate, which
            // that step uses to decide what feeds the primary sweep.
            Transcribe(original.ChannelConfiguration, transcription.ChannelDefinition);
            // Called once every SMU has been added and before macros, function and output are
            // filled.
            transcription.DefineChannels();
            // Assigning to the interface type makes the calls below bind to the overloads that
            // take IIvTracer<double,double>.
            IIvTracer<double,double> tracer = original;
            this.Transcribe(tracer.Arithmetics, transcription.DataProcessDefinition);
			this.Transcribe(tracer, transcription.Function);
            Transcribe(tracer.ScopeSetting, transcription.Output);
        }

        /// <summary>
        /// Each enabled operation becomes one macro, so the macro count can be lower than
        /// original.Count; disabled operations leave no trace.
        /// </summary>
        private void Transcribe(IArithmeticOperationSetting original, DataProcessDefinition transcription)
        {
            for (int index=0; index<original.Count; ++index)
            {
                ArithmeticBinomialOperation operation = original[index];
                if (operation.Enabled)
                {
                    MacroDefinition macro = transcription.OperationMacros.Add();
                    macro.Name = operation.ID;
                    macro.Unit = operation.Unit.ToString();
                    // The procedure is "lhs op rhs" with single spaces, e.g. Lhs " -I1 ", Subtract
                    // and Rhs "V2" give "(-I1) - V2".
                    macro.Procedure = new System.Text.StringBuilder(TrimOperand(operation.Lhs))
                    .Append(' ')
                    .Append(Symbolize(operation.Arithmetic))
                    .Append(' ')
                    .Append(TrimOperand(operation.Rhs))
                    .ToString();
                }
            }
        }

        /// <summary>
        /// Trims the operand and wraps it in parentheses only when its first character is '+' or
        /// '-'; IndexOfAny returns -1 for no sign or an empty string, so those pass through
        /// unchanged.
        /// </summary>
        private static string TrimOperand(string operand)
        {
            operand = operand.Trim();
            return
                operand.IndexOfAny(signCharacters) != 0
                ? operand
                : new System.Text.StringBuilder(operand.Length + 2).Append('(').Append(operand).Append(')').ToString();
        }

        /// <summary>
        /// Adds one SMU per assignment, in configuration order, parsing the descriptor from the
        /// unit's name.
        /// </summary>
        private void Transcribe(SmuChannelConfiguration original, MultiChannelIvSweepChannelDefinition transcription)
		{
            // Computed before the loop so each assignment can be compared with the surrogate while
            // it is added.
            this.primarySurrogate = SurrogatePrimary(original);
            for (int index = 0; index < original.Count; ++index)
			{
				SmuChannelAssignment resource = original[index];
				var smu = transcription.AddSmu(Pri.SmuDescriptor.Parse(resource.Unit.Name));
				smu.IName = resource.IName;
				smu.VName = resource.VName;
				smu.Mode = Translate(resource.Mode);
				// The surrogate unit is recorded as a primary sweep channel whatever its own
				// function says; every other unit keeps its translated function.
				smu.Function = Translate(resource.Unit.Equals(this.primarySurrogate) ? SmuOutputFunction.PrimarySweep : resource.Function);
			}
		}

        /// <summary>
        /// Fills the sweep function in this order: primary, secondary, bias values, ADC averaging,
        /// pulse settings, port voltage comparison, and finally the stop condition.
        /// </summary>
        private void Transcribe(IIvTracer<double,double> original, IMultiChannelIvSweepScriptFunction transcription)
        {
            // With no primary sweep channel, the surrogate unit supplies the primary sweep: the
            // secondary sweep when the surrogate drives it, else its bias value when biases exist.
            if (original.PrimarySweep.Channel.IsNull && this.primarySurrogate != null)
            {
                // When biases exist and the secondary sweep is driven by another unit, the
                // surrogate's bias value becomes a one-step primary sweep; with no biases and a
                // secondary on another unit, the primary script is not filled here.
                if (original.Bias.Count == 0 || original.SecondarySweep.Channel.Unit.Equals(this.primarySurrogate))
                {
                    if (original.SecondarySweep.Channel.Unit.Equals(this.primarySurrogate))
                    {
                        Transcribe(original.SecondarySweep, transcription.Sweep.Primary);
                    }
                }
                else
                {
                    Transcribe(original.Bias[this.primarySurrogate], transcription.Sweep.Primary);
                }
            }
            else
            {
                // The hold time is copied only on this path; the surrogate paths leave it unset.
                transcription.Timing.HoldTime = original.PrimarySweep.Common.HoldTime;
                Transcribe(original.PrimarySweep, transcription.Sweep.Primary);
            }

            // A secondary sweep is written as the secondary script even when it was already used
            // above as the surrogate primary.
            if (!original.SecondarySweep.Channel.IsNull)
            {
                Transcribe(original.SecondarySweep, transcription.Sweep.Secondary);
            }

            Transcribe(original.Bias, transcription.Bias.Sequence);
            Transcribe(original.Common, transcription.Adc.HsAdc);
            // Pulse timing and the SMU filter are touched only for pulsed measurement; with
            // pulsing off, the pulse script keeps whatever it already holds.
            if (original.Common.Pulsed)
            {
        	    Transcribe(original, transcription.Pulse);
                // Turns the filter off on every SMU port before the voltage comparison values
                // below are written; those steps change only the comparison.
                SetSmuFilterOff(transcription.Port.Sequence);
            }
            // Each of these copies an output voltage comparison onto the port script of the same
            // unit; a null channel simply matches no port.
            Transcribe(original.PrimarySweep.Channel, transcription.Port.Sequence);
            Transcribe(original.SecondarySweep.Channel, transcription.Port.Sequence);
            Transcribe(original.Bias, transcription.Port.Sequence);
            // Done last because the stop criterion reads primary, secondary and bias settings
            // together.
            Transcribe(original, transcription.Sweep.Primary);
        }

        private static void Transcribe(IIvTracer<double,double> original, IPrimaryMultiChannelIvSweepScript transcription)
		{
            transcription.StopCondition = PredicateSweepStopCriterion(original);
		}

        /// <summary>
        /// Fills the primary script from a real primary sweep: point count, locus, scale and the
        /// first sequence entry's range.
        /// </summary>
        private static void Transcribe(ISmuPrimarySweepSetting original, IPrimaryMultiChannelIvSweepScript transcription)
        {
            double stepCount = original.Common.StepCount.Value;
            double interlacingCount = original.Common.InterlacingCount.Value;
            // Interlacing adds points between each pair of steps, e.g. 11 steps with interlacing 3
            // give 11 + 10 × 2 = 31 points; an interlacing of 1 leaves the step count unchanged.
            transcription.Step = Qualify(stepCount + (stepCount - 1.0) * (interlacingCount - 1.0));
            SweepMode mode = new Mapper().Map(original.Common.Mode);
            transcription.Locus = mode.Locus;
            // A log-scale mode selects the Decadal50Series descriptor; every other scale falls
            // back to LinearSeries.
            transcription.Scale 
                = mode.Scale.Equals(SweepMode.LogScale) ? Typesafe.Cast<IDescriptor>(new Decadal50Series())
                : Typesafe.Cast<IDescriptor>(new LinearSeries())
                ;
            // Writes to sequence entry 0 only; an output mode outside the four listed leaves that
            // entry's range untouched.
            switch (original.Channel.OutputMode)
            {
                case SmuOutputMode.Voltage:
                case SmuOutputMode.PulsedVoltage:
                    Transcribe(original.Channel.Function, transcription.Sequence[0].VSweep);
                    break;

                case SmuOutputMode.Current:
                case SmuOutputMode.PulsedCurrent:
                    Transcribe(original.Channel.Function, transcription.Sequence[0].ISweep);
                    break;
            }
        }

        /// <summary>
        /// A bias used as the primary sweep becomes a single-point sweep, with start and stop both
        /// set to the bias source value.
        /// </summary>
        private static void Transcribe(ISmuChannelSetting<ISmuBiasChannelSetting> original, IPrimaryMultiChannelIvSweepScript transcription)
        {
            transcription.Step = Qualify(1.0);
            switch (original.OutputMode)
            {
                case SmuOutputMode.Voltage:
                case SmuOutputMode.PulsedVoltage:
                    Transcribe(original.Function, transcription.Sequence[0].VSweep);
                    break;

                case SmuOutputMode.Current:
                case SmuOutputMode.PulsedCurrent:
                    Transcribe(original.Function, transcription.Sequence[0].ISweep);
                    break;
            }
        }
        
        /// <summary>
        /// Uses the secondary step count directly as the primary point count, with no interlacing
        /// term.
        /// </summary>
        private static void Transcribe(ISmuSecondarySweepSetting original, IPrimaryMultiChannelIvSweepScript transcription)
		{
            transcription.Step = original.Common.StepCount;
            switch(original.Channel.OutputMode)
            {
                case SmuOutputMode.Voltage:
                case SmuOutputMode.PulsedVoltage:
                    Transcribe(original.Channel.Function, transcription.Sequence[0].VSweep);
                    break;

                case SmuOutputMode.Current:
                case SmuOutputMode.PulsedCurrent:
                    Transcribe(original.Channel.Function, transcription.Sequence[0].ISweep);
                    break;
            }
        }

        /// <summary>
        /// The secondary script takes start and step width, not stop, so the step count is passed
        /// along to derive the width.
        /// </summary>
        private static void Transcribe(ISmuSecondarySweepSetting original, ISecondaryIvSweepScript transcription)
        {
            switch(original.Channel.OutputMode)
            {
                case SmuOutputMode.Voltage:
                case SmuOutputMode.PulsedVoltage:
                    Transcribe(original.Channel.Function, transcription.VSweep, original.Common.StepCount);
                    break;

                case SmuOutputMode.Current:
                case SmuOutputMode.PulsedCurrent:
                    Transcribe(original.Channel.Function, transcription.ISweep, original.Common.StepCount);
                    break;
            }
        }

        /// <summary>
        /// Walks the target's bias scripts rather than the source list, fills only independent SMU
        /// bias scripts, and looks each one up by its SMU descriptor.
        /// </summary>
        private static void Transcribe(ISmuBiasSetting original, IBiasScriptSequence transcription)
        {
            for(int index=0; index<transcription.Count; ++index)
            {
                var script = transcription[index] as ISmuIvBiasScript;
                if (script != null && !script.Dependent)
                {
                    var bias = original[script.SmuDscr];
                    switch (bias.OutputMode)
                    {
                        case SmuOutputMode.Voltage:
                        case SmuOutputMode.PulsedVoltage:
                            Transcribe(bias.Function, script.VBias);
                            // Inside the for loop, continue just moves on to the next script, the
                            // same as break would.
                            continue;

                        case SmuOutputMode.Current:
                        case SmuOutputMode.PulsedCurrent:
                            Transcribe(bias.Function, script.IBias);
                            continue;
                    }
                }
            }
        }

        /// <summary>
        /// Averaging is always manual: the coefficient is 1.0 for pulsed measurement, otherwise the
        /// step aperture time value.
        /// </summary>
        private static void Transcribe(ISmuCommonSetting original, IHsAdcScript transcription)
        {
            transcription.Mode = HsAdcAveragingSetup.AveragingMode.Manual;
            transcription.Averaging.Coeff 
                = original.Pulsed 
                ? new QualifiedDouble(1.0)
                : new QualifiedDouble(original.Step.ApertureTime.Value)
                ;
        }

        private static void Transcribe(IIvTracer<double,double> original, IMultiChannelIvPulseScript transcription)
        {
            // The measurement delay is taken from the pulse aperture delay.
            transcription.Period = original.Common.Pulse.PulsePeriod;
            transcription.MeasurementDelayTime = original.Common.Pulse.ApertureDelay;
    		Transcribe(original, transcription.Sequence);
        }

        private static void Transcribe(ISmuPrimarySweepChannelSetting original, ISmuSweepRangeScript transcription)
        {
            transcription.Start = original.Start;
            transcription.Stop = original.Stop;
            transcription.Compliance = original.Compliance;
            transcription.PowerCompliance = original.PowerCompliance;
        }

        /// <summary>
        /// Start and stop are both the source value, giving a flat range; no power compliance is
        /// copied for a bias.
        /// </summary>
        private static void Transcribe(ISmuBiasChannelSetting original, ISmuSweepRangeScript transcription)
        {
            transcription.Start = original.Source;
            transcription.Stop = original.Source;
            transcription.Compliance = original.Compliance;
        }

        private static void Transcribe(ISmuSecondarySweepChannelSetting original, ISmuSweepRangeScript transcription)
        {
            transcription.Start = original.Start;
            transcription.Stop = original.Stop;
            transcription.Compliance = original.Compliance;
            transcription.PowerCompliance = original.PowerCompliance;
        }

        /// <summary>
        /// Converts start and stop into start plus step width for a secondary sweep.
        /// </summary>
        private static void Transcribe(ISmuSecondarySweepChannelSetting original, ISmuSecondarySweepScript transcription, IQualifiedDouble stepCount)
        {
			transcription.Start = original.Start;
            transcription.StepCount = Qualify(1.0);
            // Width is (stop − start) / max(1, count − 1), e.g. 0 to 5 V in 6 steps gives 1.0 V; a
            // count of 1 gives divisor 1, so the width is the full span.
            transcription.StepWidth = Qualify((original.Stop.Value - original.Start.Value) / Math.Max(1.0, (stepCount.Value - 1.0)));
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
        /// Pulse scripts whose SMU matches no primary, secondary or bias channel are skipped.
        /// </summary>
        private static void Transcribe(IIvTracer<double,double> original, ISmuIvPulseChannelScriptSequence transcription)
		{
            for (int index = 0; index < transcription.Count; ++index)
            {
                var pulse = transcription[index].Pulse;
                var setting = FindPulseChannelSetting(original, pulse.SmuDscr);
                if (setting != null)
                {
                    Transcribe(setting, pulse);
                }
            }
		}

        private static void Transcribe(ISmuPulseChannelSetting original, SpaPri.ISmuPulseChannelSetup transcription)
        {
            transcription.DelayTime = original.PulseDelay;
            transcription.Duration = original.Duration;
            transcription.PulseBase = original.PulseBase;
        }

        /// <summary>
        /// Matches the port script by comparing descriptor strings and updates only the first
        /// match.
        /// </summary>
        private static void Transcribe(ISmuChannelSetting<ISmuPrimarySweepChannelSetting> original, IPortScriptSequence transcription)
		{
			for (int index = 0; index < transcription.Count; ++index)
			{
				if (transcription[index] is ISmuPortScript script && script.ResDscr.ToString().Equals(original.Unit.ToString()))
				{
					script.OutputVoltageComparison = original.Function.OutputVoltageComparison;
					return;
				}
			}
		}

        /// <summary>
        /// Same string-matching rule as the primary overload, applied to the secondary channel.
        /// </summary>
        private static void Transcribe(ISmuChannelSetting<ISmuSecondarySweepChannelSetting> original, IPortScriptSequence transcription)
		{
			for (int index = 0; index < transcription.Count; ++index)
			{
				if (transcription[index] is ISmuPortScript script && script.ResDscr.ToString().Equals(original.Unit.ToString()))
				{
					script.OutputVoltageComparison = original.Function.OutputVoltageComparison;
					return;
				}
			}
		}

        /// <summary>
        /// Applies the bias overload once for each bias channel, so every bias unit's port gets its
        /// comparison value.
        /// </summary>
        private static void Transcribe(ISmuBiasSetting original, IPortScriptSequence transcription)
        {
            for (int index = 0; index < original.Count; ++index)
            {
                Transcribe(original[index], transcription);
            }
        }

        /// <summary>
        /// Same first-match string rule as the sweep overloads.
        /// </summary>
        private static void Transcribe(ISmuChannelSetting<ISmuBiasChannelSetting> original, IPortScriptSequence transcription)
        {
            for (int index = 0; index < transcription.Count; ++index)
            {
                if (transcription[index] is ISmuPortScript script && script.ResDscr.ToString().Equals(original.Unit.ToString()))
                {
                    script.OutputVoltageComparison = original.Function.OutputVoltageComparison;
                    return;
                }
            }
        }

        /// <summary>
        /// Only plain Voltage and Current have their own modes; pulsed modes and any other value
        /// map to Common.
        /// </summary>
        private static IDescriptor Translate(SmuOutputMode mode)
        {
            switch (mode)
            {
                case SmuOutputMode.Voltage: return MultiChannelIvSweepSmuChannelAssignment.OpMode.V;
                case SmuOutputMode.Current: return MultiChannelIvSweepSmuChannelAssignment.OpMode.I;
            }
            return MultiChannelIvSweepSmuChannelAssignment.OpMode.Common;
        }

        /// <summary>
        /// Only the two sweep functions carry over; everything else, including
        /// SecondarySweepAndBias, becomes Constant.
        /// </summary>
        private static IDescriptor Translate(SmuOutputFunction function)
        {
            switch (function)
            {
                case SmuOutputFunction.PrimarySweep: return MultiChannelIvSweepSmuChannelAssignment.OutputFunction.PrimarySweep;
                case SmuOutputFunction.SecondarySweep: return MultiChannelIvSweepSmuChannelAssignment.OutputFunction.SecondarySweep;
            }
            return MultiChannelIvSweepSmuChannelAssignment.OutputFunction.Constant;
        }

        private static void SetSmuFilterOff(IPortScriptSequence transcription)
        {
			for (int index = 0; index < transcription.Count; ++index)
			{
				if (transcription[index] is ISmuPortScript script)
				{
					script.Filter = AgE5270B.Intrinsics.Switch.Off;
				}
			}
        }

        /// <summary>
        /// Returns null as soon as any channel has the primary sweep function. Otherwise it returns
        /// the first secondary-sweep unit, unless a SecondarySweepAndBias unit exists, in which
        /// case the last such unit wins. For example, a secondary sweep on A followed by
        /// SecondarySweepAndBias on B gives B.
        /// </summary>
        private static Pri.SmuDescriptor SurrogatePrimary(SmuChannelConfiguration configuration)
        {
            Pri.SmuDescriptor unit = null;
            for (int index = 0; index < configuration.Count; index++)
            {
                SmuChannelAssignment assignment = configuration[index];
                switch (assignment.Function)
                {
                    case SmuOutputFunction.PrimarySweep:
                        return null;

                    case SmuOutputFunction.SecondarySweep:
                        if (unit == null)
                        {
                            unit = assignment.Unit;
                        }
                        break;

                    case SmuOutputFunction.SecondarySweepAndBias:
				        unit = assignment.Unit;
                        break;
                }
            }
            return unit;
        }

        /// <summary>
        /// Searches the primary sweep, then the secondary sweep, then biases in order, and returns
        /// the first matching unit's pulse setting, or null.
        /// </summary>
        private static ISmuPulseChannelSetting FindPulseChannelSetting(IIvTracer<double,double> tracer, SpaPri.ISmuDescriptor smu)
        {
            var primary = tracer.PrimarySweep;
            if (!primary.Channel.IsNull && primary.Channel.Unit.Equals(smu))
            {
                return primary.Channel.Pulse;
            }
            var secondary = tracer.SecondarySweep;
            if (!secondary.Channel.IsNull && secondary.Channel.Unit.Equals(smu))
            {
                return secondary.Channel.Pulse;
            }
            var bias = tracer.Bias;
            for (int index = 0; index < bias.Count; ++index)
            {
                var setting = bias[index];
                if (setting.Unit.Equals(smu))
                {
                    return setting.Pulse;
                }
            }
            return null;
        }

		/// <summary>
		/// Returns SkipAnyAbnormal when a sweep channel has a nonzero power compliance or voltage
		/// comparison, or when any bias has a nonzero comparison; otherwise None. For example, zero
		/// sweep limits with one bias comparison of 2.0 still give SkipAnyAbnormal.
		/// </summary>
		private static IDescriptor PredicateSweepStopCriterion(IIvTracer<double,double> original)
		{
            if (!original.PrimarySweep.Channel.IsNull)
            {
                var setting = original.PrimarySweep.Channel.Function;
                if (setting.PowerCompliance.Value != 0.0
                 || setting.OutputVoltageComparison.Value != 0.0
                )
                {
                    return SweepStopCriterion.SkipAnyAbnormal;
                }
            }
            if (!original.SecondarySweep.Channel.IsNull)
            {
                var setting = original.SecondarySweep.Channel.Function;
                if (setting.PowerCompliance.Value != 0.0
                 || setting.OutputVoltageComparison.Value != 0.0
                )
                {
                    return SweepStopCriterion.SkipAnyAbnormal;
                }
            }
            // Only the voltage comparison is checked for biases; their power compliance is not
            // read.
            for (int index=0; index<original.Bias.Count; ++index)
            {
                var setting = original.Bias[index].Function;
                if (setting.OutputVoltageComparison.Value != 0.0)
                {
                    return SweepStopCriterion.SkipAnyAbnormal;
                }
            }
			return SweepStopCriterion.None;
		}

        /// <summary>
        /// Maps the four arithmetic kinds to their operator characters.
        /// </summary>
        private static char Symbolize(ArithmeticBinomialOperation.Arithmetics arithmetic)
        {
            switch (arithmetic)
            {
                case ArithmeticBinomialOperation.Arithmetics.Add: return '+';
                case ArithmeticBinomialOperation.Arithmetics.Subtract: return '-';
                case ArithmeticBinomialOperation.Arithmetics.Multiply: return '*';
                case ArithmeticBinomialOperation.Arithmetics.Divide: return '/';
            }
            // An unlisted kind yields a space, so the procedure then has three spaces between its
            // operands.
            return ' ';
        }

        /// <summary>
        /// With the flag off, the transcription is returned exactly as the earlier steps built it.
        /// </summary>
        private void Transcribe(MultiChannelIvSweepTestSetup transcription, ITracerTestOptions options)
        {
            if (options.TransformToFixedRange)
            {
                TransformToFixedRange(transcription);
            }
        }

        /// <summary>
        /// Returns the first primary sweep entry for the SMU, or null when the SMU takes no part in
        /// the primary sweep.
        /// </summary>
        private SmuIvSweepRangeSetup FindPrimarySetup(PrimaryMultiChannelIvSweepSetup primary, SpaPri.ISmuDescriptor smuDscr)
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
        /// The secondary setup holds a single sweep, so it either matches the SMU as a whole or
        /// yields null.
        /// </summary>
        private SecondaryIvSweepSetup FindSecondarySetup(SecondaryIvSweepSetup secondary, SpaPri.ISmuDescriptor smuDscr)
        {
            if (secondary.Sweep.SmuDscr == smuDscr)
            {
                return secondary;
            }
            return null;
        }

        private SmuIvBiasSetup FindBiasSetup(MultiChannelBiasSetup bias, SpaPri.ISmuDescriptor smuDscr)
        {
            for (int index = 0; index < bias.Sequence.Count; ++index)
            {
                if (bias.Sequence[index].ResDscr == smuDscr)
                {
                    // The as cast yields null when the matching entry is not an SmuIvBiasSetup.
                    return bias.Sequence[index] as SmuIvBiasSetup;
                }
            }
            return null;
        }

        /// <summary>
        /// For each defined channel, FixRange receives the channel's mode, its primary, secondary
        /// and bias setups, each null when the channel has none, plus the AgE5270B voltage and
        /// current SmuRanges.
        /// </summary>
        private void TransformToFixedRange(MultiChannelIvSweepTestSetup transcription)
        {
            var function = transcription.Function;
            foreach (var smu in transcription.ChannelDefinition)
            {
                FixRange(smu.Mode,
                         FindPrimarySetup(function.Sweep.Primary, smu.SmuDscr),
                         FindSecondarySetup(function.Sweep.Secondary, smu.SmuDscr),
                         FindBiasSetup(function.Bias, smu.SmuDscr),
                         AgE5270B.Intrinsics.SmuRanges.Voltage, AgE5270B.Intrinsics.SmuRanges.Current);
            }
        }

        /// <summary>
        /// Set by the channel-configuration step, read by the function step; null when a real
        /// primary sweep channel exists or no sweep unit qualifies.
        /// </summary>
        private Pri.SmuDescriptor primarySurrogate;
        private readonly ITracerTestOptions options;

        /// <summary>
        /// Leading characters that make TrimOperand wrap an operand in parentheses.
        /// </summary>
        private static readonly char[] signCharacters = { '+', '-', };
    } // end of AgE5270BIvTracerTestSetupTranscriber
} // end of namespace
