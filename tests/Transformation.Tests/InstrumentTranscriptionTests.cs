/*
 * Checks that E5270B and B2900A tracer setups are transcribed into each instrument's own
 * multi-channel sweep setup. It covers how output modes are mapped, how a pulsed setup falls back
 * on the E5270B, which channel stands in as the primary sweep when no primary is set, and the
 * ranges each instrument picks. Each test builds a setup from the shared setup helpers, changes
 * the tracer, transforms it and asserts on the resulting channel table and function.
 */
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Test.Methods.TracerTest;
using Agilent.B1500.Test.Methods.TracerTest.ServiceInterface;
using Xunit;
using static Transformation.Tests.Setups;
using E5270B = Agilent.B1500.Test.Methods.PrimitiveTest.AgE5270B;
using B2900A = Agilent.B1500.Test.Methods.PrimitiveTest.AgB2900A;
using OpMode = Agilent.B1500.Test.Methods.PrimitiveTest.MultiChannelIvSweepSmuChannelAssignment.OpMode;
using OutputFunction = Agilent.B1500.Test.Methods.PrimitiveTest.MultiChannelIvSweepSmuChannelAssignment.OutputFunction;

namespace Transformation.Tests
{
    public class InstrumentTranscriptionTests
    {
        static void UseOnlyBiases<T>(IvTracer<T> tracer) where T : new()
        {
            tracer.PrimarySweep = new SmuPrimarySweepSetting();
            tracer.SecondarySweep = new SmuSecondarySweepSetting();
            tracer.Bias = new SmuBiasSetting { Bias("SMU1", SmuOutputMode.Voltage, 1, 0.1), Bias("SMU3", SmuOutputMode.Voltage, 1.5, 0.2) };
        }

        [Fact]
        public void AgE5270B_setup_is_transcribed_by_its_own_transcriber()
        {
            var setup = AgE5270B();
            // A single log sweep is expected to come out on this instrument as a Decadal50Series
            // scale.
            setup.Tracer.PrimarySweep.Common.Mode = SweepModeDescriptor.SingleLog;

            // Assert.IsType requires the exact E5270B type, so a setup from the generic B1500A
            // path fails here.
            var result = Assert.IsType<E5270B.MultiChannelIvSweepTestSetup>(Transform(setup, fixedRange: true));

            Assert.Equal(new[] { OutputFunction.PrimarySweep, OutputFunction.SecondarySweep, OutputFunction.Constant }, result.ChannelDefinition.Select(smu => smu.Function));
            // A non-pulsed E5270B setup is expected to use manual averaging with coefficient 1e-3,
            // where the generic B1500A uses time mode.
            Assert.Equal(HsAdcAveragingSetup.AveragingMode.Manual, result.Function.Adc.HsAdc.Mode);
            Assert.Equal(1e-3, result.Function.Adc.HsAdc.Averaging.Coeff.Value);
            var primary = result.Function.Sweep.Primary;
            Assert.IsType<Decadal50Series>(primary.Scale);
            Assert.Equal((0, 5), (primary.Sequence[0].VSweep.Start.Value, primary.Sequence[0].VSweep.Stop.Value));
            Assert.Equal(-30, result.Function.Bias.Sequence[0].VBias.Source.Value);
            // With fixed ranges, the -30 V bias is expected to get the 40 V output range and a 0.1
            // measurement range.
            Assert.Equal((40.0, 0.1), (result.Function.Bias.Sequence[0].OutputRange.Value, result.Function.Bias.Sequence[0].MeasurementRange.Value));
        }

        [Fact]
        public void AgE5270B_pulsed_modes_become_common_with_an_averaging_coefficient_of_one()
        {
            // SMU3 is pulsed voltage and Pulsed is set through a cast, because ISmuCommonSetting
            // has no setter.
            var setup = AgE5270B(("SMU1", SmuOutputMode.Voltage, SmuOutputFunction.PrimarySweep),
                                 ("SMU3", SmuOutputMode.PulsedVoltage, SmuOutputFunction.Constant));
            ((SmuCommonSetting)setup.Tracer.Common).Pulsed = true;

            var result = (E5270B.MultiChannelIvSweepTestSetup)Transform(setup, fixedRange: true);

            // The E5270B is expected to turn the pulsed mode into Common and to use an averaging
            // coefficient of one.
            Assert.Equal(new[] { OpMode.V, OpMode.Common }, result.ChannelDefinition.Select(smu => smu.Mode));
            Assert.Equal(1, result.Function.Adc.HsAdc.Averaging.Coeff.Value);
            var bias = Assert.Single(result.Function.Bias.Sequence);
            Assert.True(bias.Dependent);
            // The ?? checks both values: the source must be null, and then the output range must
            // be null too.
            Assert.Null(bias.VBias.Source ?? bias.OutputRange);
        }

        [Fact]
        public void AgE5270B_last_secondary_sweep_and_bias_channel_stands_in_as_primary()
        {
            // Both channels are secondary sweep and bias, with no sweep role; the last row, SMU3,
            // is expected to become the primary sweep starting at its bias value 1.5, while SMU1
            // stays constant.
            var setup = AgE5270B(("SMU1", SmuOutputMode.Voltage, SmuOutputFunction.SecondarySweepAndBias),
                                 ("SMU3", SmuOutputMode.Voltage, SmuOutputFunction.SecondarySweepAndBias));
            UseOnlyBiases(setup.Tracer);

            var result = (E5270B.MultiChannelIvSweepTestSetup)Transform(setup);

            Assert.Equal(new[] { OutputFunction.Constant, OutputFunction.PrimarySweep }, result.ChannelDefinition.Select(smu => smu.Function));
            Assert.Equal(1.5, Assert.Single(result.Function.Sweep.Primary.Sequence).VSweep.Start.Value);

            // With only a secondary sweep channel to stand in, the current bias is no primary.
            setup = AgE5270B(("SMU2", SmuOutputMode.Voltage, SmuOutputFunction.SecondarySweep), ("SMU3", SmuOutputMode.Current, SmuOutputFunction.Constant));
            setup.Tracer.PrimarySweep = new SmuPrimarySweepSetting();
            setup.Tracer.Bias = new SmuBiasSetting { Bias("SMU3", SmuOutputMode.Current, 1e-3, 5) };

            // The secondary sweep channel SMU2 is expected to stand in itself, sweeping 0 to 2,
            // and the current bias on SMU3 stays a constant.
            var sweep = Assert.Single(((E5270B.MultiChannelIvSweepTestSetup)Transform(setup)).Function.Sweep.Primary.Sequence).VSweep;
            Assert.Equal((0, 2), (sweep.Start.Value, sweep.Stop.Value));
        }

        [Fact]
        public void AgB2900A_setup_is_transcribed_by_its_own_transcriber()
        {
            // DoubleVoltage shares a value with VoltagePulseOutput and is expected to map to
            // VPulse on the B2900A.
            var setup = AgB2900A(("SMU1", SmuOutputMode.DoubleVoltage, SmuOutputFunction.SweepPrimary),
                                 ("SMU2", SmuOutputMode.Voltage, SmuOutputFunction.SweepSecondary),
                                 ("SMU3", SmuOutputMode.Voltage, SmuOutputFunction.Constant));
            // Double log is expected to show as a Decadal10Series scale here, where the E5270B
            // uses Decadal50Series for log sweeps.
            setup.Tracer.PrimarySweep.Common.Mode = SweepModeDescriptor.DoubleLog;
            var sweep = (SmuSweepChannelSetting)setup.Tracer.PrimarySweep.Channel.Function;
            // The cast works because SmuSweepChannelSetting implements the primary channel
            // interface; PowerCompliance has no setter on that interface.
            sweep.PowerCompliance = Q(0.5);

            var result = Assert.IsType<B2900A.MultiChannelIvSweepTestSetup>(Transform(setup, fixedRange: true));

            Assert.Equal(new[] { OpMode.VPulse, OpMode.V, OpMode.V }, result.ChannelDefinition.Select(smu => smu.Mode));
            var primary = result.Function.Sweep.Primary;
            Assert.IsType<Decadal10Series>(primary.Scale);
            // Although the power compliance is 0.5, the B2900A is expected to keep no stop
            // criterion, where the generic path switches to SkipAnyAbnormal.
            Assert.Equal(SweepStopCriterion.None, primary.StopCondition);
            Assert.Equal(1e-3, result.Function.Adc.HsAdc.Averaging.Coeff.Value);
            Assert.Equal((20.0, 0.1), (primary.Sequence[0].OutputRange.Value, primary.Sequence[0].MeasurementRange.Value));
            // Fixed ranges on this instrument are expected to be 20 V for the primary and 200 V
            // for the -30 V bias, unlike the E5270B's 40 V.
            Assert.Equal((200.0, 0.1), (result.Function.Bias.Sequence[0].OutputRange.Value, result.Function.Bias.Sequence[0].MeasurementRange.Value));
        }

        [Fact]
        public void AgB2900A_maps_double_current_to_current_pulse_and_any_other_mode_to_voltage()
        {
            // Common mode has no case of its own on the B2900A, so SMU3 is expected to come out as
            // V.
            var setup = AgB2900A(("SMU1", SmuOutputMode.DoubleCurrent, SmuOutputFunction.SweepPrimary),
                                 ("SMU3", SmuOutputMode.Common, SmuOutputFunction.SweepSecondary));

            var result = (B2900A.MultiChannelIvSweepTestSetup)Transform(setup);

            Assert.Equal(new[] { OpMode.IPulse, OpMode.V }, result.ChannelDefinition.Select(smu => smu.Mode));
        }

        [Fact]
        public void AgB2900A_last_constant_channel_stands_in_as_primary()
        {
            // Two constant voltage channels and no sweep role; the last row, SMU3, is expected to
            // become the primary sweep starting at its 1.5 bias.
            var setup = AgB2900A(("SMU1", SmuOutputMode.Voltage, SmuOutputFunction.Constant),
                                 ("SMU3", SmuOutputMode.Voltage, SmuOutputFunction.Constant));
            UseOnlyBiases(setup.Tracer);

            var result = (B2900A.MultiChannelIvSweepTestSetup)Transform(setup);

            Assert.Equal(new[] { OutputFunction.Constant, OutputFunction.PrimarySweep }, result.ChannelDefinition.Select(smu => smu.Function));
            Assert.Equal(1.5, Assert.Single(result.Function.Sweep.Primary.Sequence).VSweep.Start.Value);
        }
    }
}
