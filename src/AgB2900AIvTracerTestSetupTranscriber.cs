using System;
using System.Linq;
using System.Text;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.AgB1500A.Primitives;
using Agilent.B1500.Instrumentation.Models.AgB2900A.Primitives;
using Agilent.B1500.Instrumentation.Models.AgB2900A.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.AgB2900A.Intrinsics;
using Agilent.B1500.Test.Methods;
using Agilent.B1500.Test.Methods.TracerTest;
using Agilent.B1500.Test.Methods.PrimitiveTest;
using Agilent.B1500.Test.Methods.ServiceInterface;
using Agilent.B1500.Test.Methods.TracerTest.ServiceInterface;
using Agilent.B1500.Test.Methods.PrimitiveTest.ServiceInterface;
using TS = Agilent.B1500.Test.Methods.TracerTest.AgB2900A;
using PS = Agilent.B1500.Test.Methods.PrimitiveTest.AgB2900A;

namespace Agilent.B1500.Test.Products.Transformation
{
	//============================================================
	public sealed partial class AgB2900AIvTracerTestSetupTranscriber : TracerTestSetupTranscriber
	{
		//----------------------------------------------------------
		public AgB2900AIvTracerTestSetupTranscriber(ITracerTestOptions options)
		{
			// The field stays null until a channel configuration is transcribed; it is reassigned
			// on every Transcribe call, so a result from an earlier call is not reused.
			this.primarySurrogate = null;
			this.options          = options;
		}
		//----------------------------------------------------------
		public PS::MultiChannelIvSweepTestSetup Transcribe(TS::IvTracerTestSetup original)
		{
			Typesafe.ThrowForNull(original);

			// Each call fills a fresh setup, so the caller owns the returned object.
			PS::MultiChannelIvSweepTestSetup transcription = new PS::MultiChannelIvSweepTestSetup();

			Transcribe(original, transcription);

			return transcription;
		}
		//----------------------------------------------------------
		private static readonly char[] signCharacters = {'+', '-'};
		//----------------------------------------------------------
		private static string TrimOperand(string operand)
		{
			// Operands are wrapped in parentheses only when a sign sits at index 0 after trimming,
			// e.g. " -Vg " becomes "(-Vg)" while "Id" is kept as is; a sign further in, as in
			// "a-b", does not trigger wrapping.
			operand = operand.Trim();
			return (operand.IndexOfAny(signCharacters) != 0) ? operand : new StringBuilder(operand.Length + 2).Append('(').Append(operand).Append(')').ToString();
		}
		//----------------------------------------------------------
		private void Transcribe(TS::IvTracerTestSetup original, PS::MultiChannelIvSweepTestSetup transcription)
		{
			// The options step runs last so that any fixed-range conversion sees the fully built
			// profile and tracer data.
			Transcribe(     original.Profile, transcription.Profile);
			Transcribe(     original.Tracer,  transcription);
			Transcribe(transcription, this.options);
		}
		//----------------------------------------------------------
		private void Transcribe(TS::IvTracer original, PS::MultiChannelIvSweepTestSetup transcription)
		{
			// channel definition
			Transcribe(       original.ChannelConfiguration, transcription.ChannelDefinition);
			               // DefineChannels runs once all SMU assignments have been added and
			               // before the macro and function steps fill the transcription.
			               transcription.DefineChannels();

			// data process + post process
			IIvTracer<double, double>  originalSweeper = original;
			Transcribe(originalSweeper.Arithmetics, transcription.DataProcessDefinition);

			// sweeper
			Transcribe(                  originalSweeper,  transcription.Function);

			// The scope setting is copied to the output section after the sweep function is
			// complete.
			Transcribe(originalSweeper.ScopeSetting,       transcription.Output);
		}
		//----------------------------------------------------------
		private void Transcribe(IArithmeticOperationSetting original, DataProcessDefinition transcription)
		{
			for(int index = 0; index < original.Count; index++)
			{
				ArithmeticBinomialOperation operation = original[index];
				// Disabled operations produce no macro, so the macro count can be smaller than
				// original.Count.
				if(!operation.Enabled)  continue;

				MacroDefinition macroDefinition = transcription.OperationMacros.Add();
				macroDefinition.Name      = operation.ID;
				macroDefinition.Unit      = operation.Unit.ToString();
				// The procedure is built as "lhs op rhs" with single spaces, e.g. Lhs "Id", Divide
				// and Rhs "-Vg" give "Id / (-Vg)"; an unknown operator yields a blank symbol
				// between the spaces.
				macroDefinition.Procedure = new StringBuilder(TrimOperand(operation.Lhs)).Append(' ').Append(Symbolize(operation.Arithmetic)).Append(' ').Append(TrimOperand(operation.Rhs)).ToString();
			}
		}
		//----------------------------------------------------------
		private void Transcribe(TS::SmuChannelConfiguration original, PS::MultiChannelIvSweepChannelDefinition transcription)
		{
			// Computed before the loop because the loop relabels the surrogate unit's function.
			this.primarySurrogate = SurrogatePrimary(original);

			for(int index = 0; index < original.Count; index++)
			{
				TS::SmuChannelAssignment assignment = original[index];


				// The SMU is identified by parsing the unit's name, so the name must be in a form
				// SmuDescriptor.Parse accepts.
				IMultiChannelIvSweepChannelAssignment instanceAssignment = transcription.AddSmu(SmuDescriptor.Parse(assignment.Unit.Name));
				instanceAssignment.IName    = assignment.IName;
				instanceAssignment.VName    = assignment.VName;
				instanceAssignment.Mode     = Translate(assignment.Mode);
				// The surrogate channel is declared as the primary sweep whatever function it was
				// assigned; all other channels keep their own function after translation.
				instanceAssignment.Function = Translate(assignment.Unit.Equals(this.primarySurrogate) ? SmuOutputFunction.SweepPrimary : assignment.Function);
			}
		}
		//----------------------------------------------------------
		private void Transcribe(IIvTracer<double, double> originalSweeper, IMultiChannelIvSweepScriptFunction transcription)
		{
			// With no primary sweep channel, the surrogate stands in as the primary; if no
			// surrogate exists the else branch runs and reads the primary sweep as given.
			if(originalSweeper.PrimarySweep.Channel.IsNull && this.primarySurrogate != null)
			{
				// With no biases, the secondary sweep feeds the primary script only when its unit
				// is the surrogate; otherwise the primary script is left untouched.
				if(originalSweeper.Bias.Count == 0)
				{
					if(originalSweeper.SecondarySweep.Channel.Unit.Equals(this.primarySurrogate))
						Transcribe(originalSweeper.SecondarySweep, transcription.Sweep.Primary);
				}
				else  Transcribe(originalSweeper.Bias[this.primarySurrogate], transcription.Sweep.Primary);
			}
			else
			{
					// Hold time is copied only on this path; the surrogate paths leave
					// Timing.HoldTime as it was.
					transcription.Timing.HoldTime = originalSweeper.PrimarySweep.Common.HoldTime;
					Transcribe(originalSweeper.PrimarySweep,  transcription.Sweep.Primary);
			}

			if(!originalSweeper.SecondarySweep.Channel.IsNull)
				Transcribe(originalSweeper.SecondarySweep,    transcription.Sweep.Secondary);

			Transcribe(originalSweeper.Bias,                 transcription.Bias.Sequence);
			// ADC averaging is set from the common setting for both pulsed and non-pulsed runs.
			Transcribe(originalSweeper.Common,               transcription.Adc.HsAdc);

			if(originalSweeper.Common.Pulsed)
			{
				Transcribe(      originalSweeper, transcription.Pulse);
				// In pulsed mode every SMU port script gets its filter switched off.
				SetSmuFilterOff( transcription.Port.Sequence);
			}

			// Output voltage comparison is copied to the matching port script for the primary,
			// then the secondary, then each bias channel.
			Transcribe(originalSweeper.PrimarySweep.Channel, transcription.Port.Sequence);
			Transcribe(originalSweeper.SecondarySweep.Channel, transcription.Port.Sequence);
			Transcribe(originalSweeper.Bias,                 transcription.Port.Sequence);
			// Sets the primary stop condition last, after all other primary fields are filled.
			Transcribe(originalSweeper,                      transcription.Sweep.Primary);
		}
		//----------------------------------------------------------
		private static void Transcribe(IIvTracer<double, double> original, IPrimaryMultiChannelIvSweepScript transcription)
		{
			// The stop condition comes from PredicateSweepStopCriterion, which returns
			// SweepStopCriterion.None for every tracer.
			transcription.StopCondition = PredicateSweepStopCriterion(original);
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuPrimarySweepSetting original, IPrimaryMultiChannelIvSweepScript transcription)
		{
			double stepCount   = original.Common.StepCount.Value;
			double interlacing = original.Common.InterlacingCount.Value;
			// Interlacing inserts (interlacing - 1) extra points into each of the (stepCount - 1)
			// gaps, e.g. 11 steps with interlacing 3 give 11 + 10 * 2 = 31; interlacing 1 leaves
			// the step count unchanged.
			transcription.Step = Qualify(stepCount + (stepCount - 1) * (interlacing - 1));

			SweepMode mode = new TS::SweepModeDescriptorMap().Map(original.Common.Mode);
			transcription.Locus = mode.Locus;
			// Only a log-scale mode selects the decade series; every other scale maps to a linear
			// series.
			transcription.Scale = mode.Scale.Equals(SweepMode.LogScale) ? Typesafe.Cast<IDescriptor>(new Decadal10Series()) : Typesafe.Cast<IDescriptor>(new LinearSeries());


			// Only the four listed output modes write a range; any other mode leaves Sequence[0]
			// unchanged.
			switch(original.Channel.OutputMode)
			{
				case SmuOutputMode.Voltage:
				case SmuOutputMode.DoubleVoltage:

					// The double-voltage and double-current modes share the range paths of their
					// plain counterparts.
					Transcribe(original.Channel.Function, transcription.Sequence[0].VSweep);
					break;

				case SmuOutputMode.Current:
				case SmuOutputMode.DoubleCurrent:

					Transcribe(original.Channel.Function, transcription.Sequence[0].ISweep);
					break;
			}
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuChannelSetting<ISmuBiasChannelSetting> original, IPrimaryMultiChannelIvSweepScript transcription)
		{
			// A bias acting as the primary is a single-point sweep: Start and Stop both take the
			// bias source value below.
			transcription.Step = Qualify(1.0);

			switch(original.OutputMode)
			{
				case SmuOutputMode.Voltage:
				case SmuOutputMode.DoubleVoltage:

					// The bias range copies no power compliance, unlike the sweep range overloads.
					Transcribe(original.Function, transcription.Sequence[0].VSweep);
					break;

				case SmuOutputMode.Current:
				case SmuOutputMode.DoubleCurrent:

					Transcribe(original.Function, transcription.Sequence[0].ISweep);
					break;
			}
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuSecondarySweepSetting original, IPrimaryMultiChannelIvSweepScript transcription)
		{
			// A secondary sweep used as the primary keeps its own step count with no interlacing,
			// and locus and scale are not set here.
			transcription.Step = original.Common.StepCount;

			switch(original.Channel.OutputMode)
			{
				case SmuOutputMode.Voltage:
				case SmuOutputMode.DoubleVoltage:

					Transcribe(original.Channel.Function, transcription.Sequence[0].VSweep);
					break;

				case SmuOutputMode.Current:
				case SmuOutputMode.DoubleCurrent:

					Transcribe(original.Channel.Function, transcription.Sequence[0].ISweep);
					break;
			}
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuSecondarySweepSetting original, ISecondaryIvSweepScript transcription)
		{
			// Unlike the primary script, the secondary script takes a start value and a step width
			// derived from the step count rather than a stop value.
			switch(original.Channel.OutputMode)
			{
				case SmuOutputMode.Voltage:
				case SmuOutputMode.DoubleVoltage:

					Transcribe(original.Channel.Function, transcription.VSweep, original.Common.StepCount);
					break;

				case SmuOutputMode.Current:
				case SmuOutputMode.DoubleCurrent:

					Transcribe(original.Channel.Function, transcription.ISweep, original.Common.StepCount);
					break;
			}
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuBiasSetting original, IBiasScriptSequence transcription)
		{
			for(int index = 0; index < transcription.Count; index++)
			{
				// Script entries that are not SMU bias scripts, or are marked Dependent, are
				// skipped; the rest are looked up in the original by their SMU descriptor.
				ISmuIvBiasScript bias = transcription[index] as ISmuIvBiasScript;
				if(bias == null || bias.Dependent)  continue;

				ISmuChannelSetting<ISmuBiasChannelSetting> originalBias = original[bias.SmuDscr];
				// The output mode picks either the voltage or the current bias script; other modes
				// leave the entry unchanged.
				switch(originalBias.OutputMode)
				{
					case SmuOutputMode.Voltage:
					case SmuOutputMode.DoubleVoltage:

						Transcribe(originalBias.Function, bias.VBias);
						break;

					case SmuOutputMode.Current:
					case SmuOutputMode.DoubleCurrent:

						Transcribe(originalBias.Function, bias.IBias);
						break;
				}
			}
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuCommonSetting original, IHsAdcScript transcription)
		{
			// Averaging is always manual; the coefficient depends only on whether the run is
			// pulsed.
			transcription.Mode = HsAdcAveragingSetup.AveragingMode.Manual;
			// Pulsed runs use a coefficient of 1.0; otherwise the step aperture time value is used
			// directly as the coefficient.
			transcription.Averaging.Coeff = original.Pulsed ? new QualifiedDouble(1.0) : new QualifiedDouble(original.Step.ApertureTime.Value);
		}
		//----------------------------------------------------------
		private static void Transcribe(IIvTracer<double, double> original, IMultiChannelIvPulseScript transcription)
		{
			transcription.Period               = original.Common.Pulse.PulsePeriod;
			transcription.MeasurementDelayTime = original.Common.Pulse.ApertureDelay;
			// Pulse timing per channel is copied after the shared period and measurement delay.
			Transcribe(original, transcription.Sequence);
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuPrimarySweepChannelSetting original, ISmuSweepRangeScript transcription)
		{
			transcription.Start          = original.Start;
			transcription.Stop           = original.Stop;
			transcription.Compliance     = original.Compliance;
			transcription.PowerCompliance = original.PowerCompliance;
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuBiasChannelSetting original, ISmuSweepRangeScript transcription)
		{
			transcription.Start          = original.Source;
			// Start equal to Stop makes the constant bias a flat range.
			transcription.Stop           = original.Source;
			transcription.Compliance     = original.Compliance;
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuSecondarySweepChannelSetting original, ISmuSweepRangeScript transcription)
		{
			transcription.Start          = original.Start;
			transcription.Stop           = original.Stop;
			transcription.Compliance     = original.Compliance;
			transcription.PowerCompliance = original.PowerCompliance;
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuSecondarySweepChannelSetting original, ISmuSecondarySweepScript transcription, IQualifiedDouble stepCount)
		{
			transcription.Start          = original.Start;
			transcription.StepCount      = Qualify(1.0);
			// The width spreads the span over stepCount - 1 intervals, e.g. start 0, stop 2 and 5
			// steps give 2 / 4 = 0.5; with a step count of 1 the divisor is clamped to 1, so the
			// width equals stop - start.
			transcription.StepWidth      = Qualify((original.Stop.Value - original.Start.Value) / Math.Max(1.0, stepCount.Value - 1.0));
			transcription.StepCount      = stepCount;
			transcription.Compliance     = original.Compliance;
			transcription.PowerCompliance = original.PowerCompliance;
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuBiasChannelSetting original, ISmuVBiasScript transcription)
		{
			transcription.Source     = original.Source;
			transcription.Compliance = original.Compliance;
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuBiasChannelSetting original, ISmuIBiasScript transcription)
		{
			transcription.Source     = original.Source;
			transcription.Compliance = original.Compliance;
		}
		//----------------------------------------------------------
		private static void Transcribe(IIvTracer<double, double> original, ISmuIvPulseChannelScriptSequence transcription)
		{
			for(int index = 0; index < transcription.Count; index++)
			{
				// Each pulse channel is matched to a setting by SMU descriptor; channels without a
				// match are skipped.
				ISmuPulseChannelSetup pulse = transcription[index].Pulse;
				ISmuPulseChannelSetting setting = FindPulseChannelSetting(original, pulse.SmuDscr);
				if(setting == null)  continue;

				Transcribe(setting, pulse);
			}
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuPulseChannelSetting original, ISmuPulseChannelSetup transcription)
		{
			transcription.DelayTime = original.PulseDelay;
			transcription.Duration  = original.Duration;
			transcription.PulseBase = original.PulseBase;
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuChannelSetting<ISmuPrimarySweepChannelSetting> original, IPortScriptSequence transcription)
		{
			for(int index = 0; index < transcription.Count; index++)
			{
				ISmuPortScript setup = transcription[index] as ISmuPortScript;
				// Port scripts are matched by comparing the string forms of the resource
				// descriptor and the unit; only the first match is updated.
				if(setup == null || setup.ResDscr.ToString() != original.Unit.ToString())  continue;

				setup.OutputVoltageComparison = original.Function.OutputVoltageComparison;
				break;
			}
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuChannelSetting<ISmuSecondarySweepChannelSetting> original, IPortScriptSequence transcription)
		{
			for(int index = 0; index < transcription.Count; index++)
			{
				ISmuPortScript setup = transcription[index] as ISmuPortScript;
				if(setup == null || setup.ResDscr.ToString() != original.Unit.ToString())  continue;

				setup.OutputVoltageComparison = original.Function.OutputVoltageComparison;
				break;
			}
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuBiasSetting original, IPortScriptSequence transcription)
		{
			for(int index = 0; index < original.Count; index++)
			{
				// Each bias channel updates its own matching port script.
				Transcribe(original[index], transcription);
			}
		}
		//----------------------------------------------------------
		private static void Transcribe(ISmuChannelSetting<ISmuBiasChannelSetting> original, IPortScriptSequence transcription)
		{
			for(int index = 0; index < transcription.Count; index++)
			{
				ISmuPortScript setup = transcription[index] as ISmuPortScript;
				if(setup == null || setup.ResDscr.ToString() != original.Unit.ToString())  continue;

				setup.OutputVoltageComparison = original.Function.OutputVoltageComparison;
				break;
			}
		}
		//----------------------------------------------------------
		private static IDescriptor Translate(SmuOutputMode mode)
		{
			// Double modes map to the pulsed operation modes; any unlisted mode falls back to
			// voltage.
			switch(mode)
			{
				case SmuOutputMode.DoubleVoltage:   return PS::MultiChannelIvSweepSmuChannelAssignment.OpMode.VPulse;
				case SmuOutputMode.DoubleCurrent:   return PS::MultiChannelIvSweepSmuChannelAssignment.OpMode.IPulse;

				case SmuOutputMode.Voltage:         return PS::MultiChannelIvSweepSmuChannelAssignment.OpMode.V;
				case SmuOutputMode.Current:         return PS::MultiChannelIvSweepSmuChannelAssignment.OpMode.I;

				default:                            return PS::MultiChannelIvSweepSmuChannelAssignment.OpMode.V;
			}
		}
		//----------------------------------------------------------
		private static IDescriptor Translate(SmuOutputFunction function)
		{
			// Only the two sweep functions are kept; every other function becomes Constant.
			switch(function)
			{
				case SmuOutputFunction.SweepPrimary:    return PS::MultiChannelIvSweepSmuChannelAssignment.OutputFunction.PrimarySweep;
				case SmuOutputFunction.SweepSecondary:  return PS::MultiChannelIvSweepSmuChannelAssignment.OutputFunction.SecondarySweep;

				default:                                return PS::MultiChannelIvSweepSmuChannelAssignment.OutputFunction.Constant;
			}
		}
		//----------------------------------------------------------
		private static void SetSmuFilterOff(IPortScriptSequence transcription)
		{
			// Non-SMU port scripts are left as they are.
			for(int index = 0; index < transcription.Count; index++)
			{
				ISmuPortScript setup = transcription[index] as ISmuPortScript;
				if(setup == null)  continue;

				setup.Filter = Switch.Off;
			}
		}
		//----------------------------------------------------------
		private static SmuDescriptor SurrogatePrimary(TS::SmuChannelConfiguration configuration)
		{
			// Scans every assignment: any primary sweep returns null at once; a Constant unit
			// always replaces the candidate; a secondary unit is taken only while no candidate
			// exists. So [Secondary B, Constant A] gives A, [Secondary B, Secondary C] gives B,
			// and [Constant A, Constant D] gives D.
			SmuDescriptor surrogate = null;
			for(int index = 0; index < configuration.Count; index++)
			{
				TS::SmuChannelAssignment assignment = configuration[index];
				switch(assignment.Function)
				{
					case SmuOutputFunction.SweepPrimary:   return null;
					case SmuOutputFunction.SweepSecondary: if(surrogate != null)  break;    surrogate = assignment.Unit;  break;
					case SmuOutputFunction.Constant:       surrogate = assignment.Unit;  break;
				}
			}

			// Null here means either a primary sweep exists or no secondary or constant assignment
			// was found; either way the primary sweep channel is read as given.
			return surrogate;
		}
		//----------------------------------------------------------
		private static ISmuPulseChannelSetting FindPulseChannelSetting(IIvTracer<double, double> tracer, ISmuDescriptor smu)
		{
			// Lookup order is primary, then secondary, then biases in sequence; the first unit
			// equal to smu wins.
			ISmuPrimarySweepSetting primary = tracer.PrimarySweep;
			if(!primary.Channel.IsNull && primary.Channel.Unit.Equals(smu))  return primary.Channel.Pulse;
			
			ISmuSecondarySweepSetting secondary = tracer.SecondarySweep;
			if(!secondary.Channel.IsNull && secondary.Channel.Unit.Equals(smu))  return secondary.Channel.Pulse;

			ISmuBiasSetting biases = tracer.Bias;
			for(int index = 0; index < biases.Count; index++)
			{
				ISmuChannelSetting<ISmuBiasChannelSetting> bias = biases[index];
				if(bias.Unit.Equals(smu))  return bias.Pulse;
			}

			// Null tells the caller that no channel uses this SMU.
			return null;
		}
		//----------------------------------------------------------
		private static IDescriptor PredicateSweepStopCriterion(IIvTracer<double, double> original)
		{
			// The tracer is not inspected; every result is None.
			return SweepStopCriterion.None;
		}
		//----------------------------------------------------------
		private static char Symbolize(ArithmeticBinomialOperation.Arithmetics arithmetic)
		{
			switch(arithmetic)
			{
				case ArithmeticBinomialOperation.Arithmetics.Add:       return '+';
				case ArithmeticBinomialOperation.Arithmetics.Subtract:  return '-';
				case ArithmeticBinomialOperation.Arithmetics.Multiply:  return '*';
				case ArithmeticBinomialOperation.Arithmetics.Divide:    return '/';

				// Unknown operators become a blank character so the procedure text still has three
				// parts.
				default:  return ' ';
			}
		}
		//----------------------------------------------------------
		private void Transcribe(PS::MultiChannelIvSweepTestSetup transcription, ITracerTestOptions options)
		{
			// The fixed-range conversion runs only when the option asks for it; otherwise the
			// transcription is returned as built.
			if(options.TransformToFixedRange)  TransformToFixedRange(transcription);
		}
		//----------------------------------------------------------
		private SmuIvSweepRangeSetup FindPrimarySetup(PrimaryMultiChannelIvSweepSetup primary, ISmuDescriptor smuDscr)
		{
			// Entries are compared to smuDscr with ==, unlike the Equals and string comparisons
			// used in the transcription steps.
			for(int index = 0; index < primary.Sequence.Count; index++)
				if(primary.Sequence[index].SmuDscr == smuDscr)  return primary.Sequence[index];
			return null;
		}
		//----------------------------------------------------------
		private SecondaryIvSweepSetup FindSecondarySetup(SecondaryIvSweepSetup secondary, ISmuDescriptor smuDscr)
		{
			// Returns the whole secondary setup when its sweep uses smuDscr, otherwise null.
			return (secondary.Sweep.SmuDscr == smuDscr) ? secondary : null;
		}
		//----------------------------------------------------------
		private SmuIvBiasSetup FindBiasSetup(MultiChannelBiasSetup bias, ISmuDescriptor smuDscr)
		{
			// Entries that match but are not SmuIvBiasSetup also give null through the as cast.
			for(int index = 0; index < bias.Sequence.Count; index++)
				if(bias.Sequence[index].ResDscr == smuDscr)  return bias.Sequence[index] as SmuIvBiasSetup;
			return null;
		}
		//----------------------------------------------------------
		private SmuDescriptor primarySurrogate;
		//----------------------------------------------------------
		private ITracerTestOptions options;
		//----------------------------------------------------------
	}
}
