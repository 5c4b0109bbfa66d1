/*
 * Checks the generic B1500A transcription of a tracer setup into a multi-channel IV sweep setup.
 * It covers the profile, channel table, macros, sweep, bias, ADC, pulse, port and output settings,
 * and how each is filled from the tracer. Further tests cover pulsed setups, channels that stand
 * in for a missing primary sweep, fixed ranges, null or foreign setups, interlacing, one-step
 * secondary sweeps, operation macros, stop criteria and range picking. Each test starts from the
 * shared generic setup, changes part of the tracer, runs the transcription and asserts on the
 * result.
 */
using System;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.AgB1500A.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Test.Methods.PrimitiveTest;
using Agilent.B1500.Test.Methods.TracerTest;
using Agilent.B1500.Test.Methods.TracerTest.ServiceInterface;
using Agilent.B1500.Test.Products.Transformation;
using Xunit;
using static Transformation.Tests.Setups;
using OpMode = Agilent.B1500.Test.Methods.PrimitiveTest.MultiChannelIvSweepSmuChannelAssignment.OpMode;
using OutputFunction = Agilent.B1500.Test.Methods.PrimitiveTest.MultiChannelIvSweepSmuChannelAssignment.OutputFunction;

namespace Transformation.Tests
{
    public class IvTracerTranscriptionTests
    {
        /// <summary>
        /// Asks for the exact generic result type; fixedRange defaults to false, so ranges are left
        /// to auto ranging unless a test asks otherwise.
        /// </summary>
        static MultiChannelIvSweepTestSetup Run(IvTracerTestSetup setup, bool fixedRange = false)
        {
            return Assert.IsType<MultiChannelIvSweepTestSetup>(Transform(setup, fixedRange));
        }

        [Fact]
        public void Transcribes_the_whole_setup()
        {
            var result = Run(Generic());

            Assert.Equal("IdVd", result.Profile.Name);
            Assert.Equal(new[] { "SMU1", "SMU2", "SMU3" }, result.ChannelDefinition.Select(smu => smu.SmuDscr.Name));
            // IName and VName of the first row are expected to pass through unchanged.
            Assert.Equal(new[] { "ISMU1", "VSMU1" }, new[] { result.ChannelDefinition[0].IName, result.ChannelDefinition[0].VName });
            Assert.All(result.ChannelDefinition, smu => Assert.Equal(OpMode.V, smu.Mode));
            Assert.Equal(new[] { OutputFunction.PrimarySweep, OutputFunction.SecondarySweep, OutputFunction.Constant }, result.ChannelDefinition.Select(smu => smu.Function));

            // The generic setup has one enabled operation, and its negative operand comes back in
            // parentheses: Id * (-Vd).
            var macro = Assert.Single(result.DataProcessDefinition.OperationMacros);
            Assert.Equal(("Pd", "W", "Id * (-Vd)"), (macro.Name, macro.Unit, macro.Procedure));

            var function = result.Function;
            var primary = function.Sweep.Primary;
            // 11 primary steps with interlacing count one stay 11 points.
            Assert.Equal(11, primary.Step.Value);
            Assert.Equal(SweepMode.SingleLocus, primary.Locus);
            Assert.IsType<LinearSeries>(primary.Scale);
            var sweep = Assert.Single(primary.Sequence).VSweep;
            Assert.Equal((0, 5, 0.1, 0), (sweep.Start.Value, sweep.Stop.Value, sweep.Compliance.Value, sweep.PowerCompliance.Value));
            // The primary sweep's hold time is expected to move into the function's timing.
            Assert.Equal(0.01, function.Timing.HoldTime.Value);
            Assert.Equal(SweepStopCriterion.None, primary.StopCondition);

            var secondary = function.Sweep.Secondary.VSweep;
            // Start 0, step width 1 and three steps give the secondary values 0, 1 and 2.
            Assert.Equal((0, 1, 3, 1e-3), (secondary.Start.Value, secondary.StepWidth.Value, secondary.StepCount.Value, secondary.Compliance.Value));

            var bias = Assert.Single(function.Bias.Sequence);
            Assert.False(bias.Dependent);
            Assert.Equal((-30, 0.05), (bias.VBias.Source.Value, bias.VBias.Compliance.Value));

            Assert.Equal(HsAdcAveragingSetup.AveragingMode.Time, function.Adc.HsAdc.Mode);
            // Non-pulsed setups use time-mode averaging with 1e-3, and pulsed ones are expected to
            // use 2e-5.
            Assert.Equal(1e-3, function.Adc.HsAdc.Time.Coeff.Value);
            Assert.Empty(function.Pulse.Sequence);
            Assert.All(function.Port.Sequence, port => Assert.Equal(0, port.OutputVoltageComparison.Value));
            // Without pulsing the port filters are left null; the pulsed test below expects them
            // all Off.
            Assert.All(function.Port.Sequence, port => Assert.Null(port.Filter));

            var graph = result.Output.Graph;
            Assert.True(graph.Enabled);
            Assert.Equal(("Vd", ScaleTypeSet.Linear, 0.0, 5.0), (graph.XAxis.Datum.Name, graph.XAxis.Scale, graph.XAxis.LeftBottom.Value, graph.XAxis.RightTop.Value));
            var y = Assert.Single(graph.YAxes);
            // The Y axis is expected to run from 1e-9 to 0.1 on a common log scale, while X stays
            // linear from 0 to 5.
            Assert.Equal(("Id", ScaleTypeSet.CommonLog, 1e-9, 0.1), (y.Datum.Name, y.Scale, y.LeftBottom.Value, y.RightTop.Value));
            Assert.Equal(new[] { "Vd", "Id" }, result.Output.List.Select(column => column.Datum.Name));
        }

        [Fact]
        public void Pulsed_setup_gets_pulse_timing_and_every_filter_off()
        {
            // Both the channel table row and the primary role are set to voltage pulse; the role's
            // mode is set through a cast, because the interface has no setter.
            var setup = Generic(("SMU1", SmuOutputMode.VoltagePulseOutput, SmuOutputFunction.PrimarySweep),
                                ("SMU2", SmuOutputMode.Voltage, SmuOutputFunction.SecondarySweep),
                                ("SMU3", SmuOutputMode.Voltage, SmuOutputFunction.Constant));
            ((SmuCommonSetting)setup.Tracer.Common).Pulsed = true;
            ((SmuChannelSetting<ISmuPrimarySweepChannelSetting>)setup.Tracer.PrimarySweep.Channel).OutputMode = SmuOutputMode.VoltagePulseOutput;

            var result = Run(setup);

            Assert.Equal(OpMode.VPulse, result.ChannelDefinition[0].Mode);
            Assert.Equal(5, result.Function.Sweep.Primary.Sequence[0].VSweep.Stop.Value);
            Assert.Equal(2e-5, result.Function.Adc.HsAdc.Time.Coeff.Value);
            var pulse = result.Function.Pulse;
            // A pulsed setup is expected to get a period of 1e-2 and a measurement delay of 5e-5.
            Assert.Equal((1e-2, 5e-5), (pulse.Period.Value, pulse.MeasurementDelayTime.Value));
            var channel = Assert.Single(pulse.Sequence).Pulse;
            // Only SMU1 is pulsed, so the pulse sequence holds that channel alone, with delay
            // 1e-5, width 1e-4 and base 0.5.
            Assert.Equal(("SMU1", 1e-5, 1e-4, 0.5), (channel.SmuDscr.Name, channel.DelayTime.Value, channel.Duration.Value, channel.PulseBase.Value));
            Assert.All(result.Function.Port.Sequence, port => Assert.Equal(Switch.Off, port.Filter));
        }

        [Fact]
        public void Last_constant_voltage_channel_stands_in_as_a_one_point_primary_sweep()
        {
            var setup = Generic(("SMU1", SmuOutputMode.Voltage, SmuOutputFunction.ConstantVoltageOutput),
                                ("SMU3", SmuOutputMode.Voltage, SmuOutputFunction.ConstantVoltageOutput));
            setup.Tracer.PrimarySweep = new SmuPrimarySweepSetting();
            setup.Tracer.SecondarySweep = new SmuSecondarySweepSetting();
            setup.Tracer.Bias = new SmuBiasSetting { Bias("SMU1", SmuOutputMode.Voltage, 1, 0.1), Bias("SMU3", SmuOutputMode.Voltage, 1.5, 0.2) };

            var result = Run(setup);

            Assert.Equal(new[] { OutputFunction.Constant, OutputFunction.PrimarySweep }, result.ChannelDefinition.Select(smu => smu.Function));
            var primary = result.Function.Sweep.Primary;
            Assert.Equal(1, primary.Step.Value);
            var sweep = Assert.Single(primary.Sequence).VSweep;
            Assert.Equal((1.5, 1.5, 0.2), (sweep.Start.Value, sweep.Stop.Value, sweep.Compliance.Value));
            Assert.Equal(1, Assert.Single(result.Function.Bias.Sequence).VBias.Source.Value);
            Assert.Equal((0.0, SweepMode.SingleLocus), (result.Function.Timing.HoldTime.Value, primary.Locus));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Secondary_sweep_channel_standing_in_becomes_the_primary_sweep_with_or_without_current_biases(bool currentBias)
        {
            var setup = currentBias
                ? Generic(("SMU2", SmuOutputMode.Voltage, SmuOutputFunction.SecondarySweep), ("SMU3", SmuOutputMode.Current, SmuOutputFunction.Constant))
                : Generic(("SMU2", SmuOutputMode.Voltage, SmuOutputFunction.SecondarySweep));
            setup.Tracer.PrimarySweep = new SmuPrimarySweepSetting();
            setup.Tracer.Bias = currentBias ? new SmuBiasSetting { Bias("SMU3", SmuOutputMode.Current, 1e-3, 5) } : new SmuBiasSetting();

            var result = Run(setup);

            var functions = currentBias ? new[] { OutputFunction.PrimarySweep, OutputFunction.Constant } : new[] { OutputFunction.PrimarySweep };
            Assert.Equal(functions, result.ChannelDefinition.Select(smu => smu.Function));
            var primary = result.Function.Sweep.Primary;
            Assert.Equal(3, primary.Step.Value);
            var sweep = Assert.Single(primary.Sequence).VSweep;
            Assert.Equal((0, 2, 1e-3), (sweep.Start.Value, sweep.Stop.Value, sweep.Compliance.Value));
        }

        [Fact]
        public void Fixed_range_option_gives_every_smu_the_ranges_covering_its_values()
        {
            // The same setup is run twice, once with fixed ranges and once with auto ranges.
            var fixedRanges = Run(Generic(), fixedRange: true).Function;
            var auto = Run(Generic()).Function;

            // The local function collects the primary's first step, the secondary sweep and the
            // first bias, so both runs are compared in the same order.
            SmuRangeSetup[] RangeSetups(MultiChannelIvSweepScriptFunction f) => new SmuRangeSetup[] { f.Sweep.Primary.Sequence[0], f.Sweep.Secondary, f.Bias.Sequence[0] };
            // Primary 0 to 5 V is expected to get 5 V, secondary 0 to 2 V to get 2 V, and the -30
            // V bias to get 40 V; auto ranging leaves both ranges null.
            Assert.Equal(new[] { (5.0, 0.1), (2.0, 1e-3), (40.0, 0.1) }, RangeSetups(fixedRanges).Select(s => (s.OutputRange.Value, s.MeasurementRange.Value)));
            Assert.All(RangeSetups(auto), s => Assert.Null(s.OutputRange ?? s.MeasurementRange));
        }

        [Fact]
        public void Null_or_other_setups_are_not_transcribed()
        {
            // Transcribe throws on null, while Transform returns null for a null setup and for any
            // setup that is not an IvTracerTestSetup.
            Assert.Throws<ArgumentNullException>(() => new IvTracerTestSetupTranscriber(new Options()).Transcribe(null));
            Assert.Null(Transform(null));
            Assert.Null(Transform(new OtherSetup()));
        }

        /// <summary>
        /// Derives from TracerTestSetup only, so it is a setup type that no transcription accepts.
        /// </summary>
        class OtherSetup : TracerTestSetup { }

        [Fact]
        public void Interlacing_adds_points_between_steps_and_log_double_sweeps_use_decadal_50_series()
        {
            var setup = Generic();
            var common = setup.Tracer.PrimarySweep.Common;
            common.InterlacingCount = Q(3);
            common.Mode = SweepModeDescriptor.DoubleLog;

            var primary = Run(setup).Function.Sweep.Primary;

            // The 10 gaps between 11 steps each gain 2 points with interlacing 3: 11 + 10 * 2 =
            // 31.
            Assert.Equal(31, primary.Step.Value);
            Assert.Equal(SweepMode.DoubleLocus, primary.Locus);
            Assert.IsType<Decadal50Series>(primary.Scale);
        }

        [Fact]
        public void One_step_secondary_sweep_spans_start_to_stop()
        {
            var setup = Generic();
            setup.Tracer.SecondarySweep.Common.StepCount = Q(1);

            var secondary = Run(setup).Function.Sweep.Secondary.VSweep;

            // With one step, the step width is expected to be the whole span from start 0 to stop
            // 2.
            Assert.Equal((2, 1), (secondary.StepWidth.Value, secondary.StepCount.Value));
        }

        [Fact]
        public void Operations_become_macros_with_signed_operands_in_parentheses_and_disabled_ones_dropped()
        {
            var setup = Generic();
            setup.Tracer.Arithmetics = new ArithmeticOperationSetting
            {
                new ArithmeticBinomialOperation { Enabled = true, ID = "Vds", Unit = new Descriptor("V"), Lhs = "+Vd", Rhs = " Vs", Arithmetic = ArithmeticBinomialOperation.Arithmetics.Subtract },
                new ArithmeticBinomialOperation { Enabled = false, ID = "Off", Unit = new Descriptor("V"), Lhs = "Vd", Rhs = "Vs", Arithmetic = ArithmeticBinomialOperation.Arithmetics.Add },
                new ArithmeticBinomialOperation { Enabled = true, ID = "R", Unit = new Descriptor("Ohm"), Lhs = "Vd", Rhs = "Id", Arithmetic = ArithmeticBinomialOperation.Arithmetics.Divide },
            };

            var macros = Run(setup).DataProcessDefinition.OperationMacros;

            // "+Vd" comes back as (+Vd) and " Vs" as Vs, the disabled "Off" operation is dropped,
            // and the operators are written as " - " and " / ".
            Assert.Equal(new[] { ("Vds", "(+Vd) - Vs"), ("R", "Vd / Id") }, macros.Select(m => (m.Name, m.Procedure)));
        }

        [Theory]
        [InlineData("primary power compliance")]
        [InlineData("secondary voltage comparison")]
        [InlineData("bias voltage comparison")]
        public void Any_power_compliance_or_voltage_comparison_skips_abnormal_points(string armed)
        {
            var setup = Generic();
            var tracer = setup.Tracer;
            // Each case sets one of the three values through a cast, because the interfaces have
            // no setters; the default case sets the first bias.
            switch (armed)
            {
                case "primary power compliance":
                    ((SmuSweepChannelSetting)tracer.PrimarySweep.Channel.Function).PowerCompliance = Q(0.5);
                    break;
                case "secondary voltage comparison":
                    ((SmuSweepChannelSetting)tracer.SecondarySweep.Channel.Function).OutputVoltageComparison = Q(1);
                    break;
                default:
                    ((SmuBiasChannelSetting)tracer.Bias[0].Function).OutputVoltageComparison = Q(1);
                    break;
            }

            var function = Run(setup).Function;

            // Any one of these values being non-zero is expected to switch the primary to skip any
            // abnormal point.
            Assert.Equal(SweepStopCriterion.SkipAnyAbnormal, function.Sweep.Primary.StopCondition);
        }

        [Fact]
        public void Ranges_are_picked_at_their_edges_past_the_top_and_the_other_way_round_for_current()
        {
            var setup = Generic(("SMU1", SmuOutputMode.Voltage, SmuOutputFunction.PrimarySweep),
                                ("SMU2", SmuOutputMode.Voltage, SmuOutputFunction.SecondarySweep),
                                ("SMU3", SmuOutputMode.Voltage, SmuOutputFunction.Constant),
                                ("SMU4", SmuOutputMode.Current, SmuOutputFunction.Constant),
                                ("SMU5", SmuOutputMode.Common, SmuOutputFunction.Constant));
            // The secondary is widened to -1 to 3 V, past the 2 V range, and is expected to get
            // the 5 V range.
            var secondary = (SmuSweepChannelSetting)setup.Tracer.SecondarySweep.Channel.Function;
            (secondary.Start, secondary.Stop) = (Q(-1), Q(3));
            setup.Tracer.Bias = new SmuBiasSetting
            {
                Bias("SMU3", SmuOutputMode.Voltage, 2, 1.5),
                Bias("SMU4", SmuOutputMode.Current, -1e-12, 250),
                Bias("SMU5", SmuOutputMode.Common, 1, 1),
            };

            var function = Run(setup, fixedRange: true).Function;

            Assert.Equal((5.0, 1e-3), (function.Sweep.Secondary.OutputRange.Value, function.Sweep.Secondary.MeasurementRange.Value));
            var biases = function.Bias.Sequence;
            // A 2 V source on the range edge keeps the 2 V range, and a compliance of 1.5 is
            // expected to give a 1.0 measurement range.
            Assert.Equal((2.0, 1.0), (biases[0].OutputRange.Value, biases[0].MeasurementRange.Value));
            // The -1e-12 A source is expected to get the 1e-12 range by magnitude, and the 250
            // compliance a 200 measurement range.
            Assert.Equal((1e-12, 200.0), (biases[1].OutputRange.Value, biases[1].MeasurementRange.Value));
            Assert.True(biases[2].Dependent);
            // The Common-mode SMU5 bias is expected to be dependent, with no output or measurement
            // range.
            Assert.Null(biases[2].OutputRange ?? biases[2].MeasurementRange);
        }
    }
}
