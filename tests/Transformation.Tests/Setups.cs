/*
 * Test helpers that build IV tracer setups for three instrument models (generic, E5270B, B2900A)
 * and run them through TracerTestSetupTransformer. Each public builder creates an empty setup and
 * hands its tracer to Fill, which adds one channel assignment per row (or three default rows) and
 * then writes the same sweep, bias, timing, arithmetic and scope settings. Channel, Bias, Sweep
 * and Q are small factories used by Fill. Transform turns a finished setup into a primitive setup.
 */
using System;
using System.Collections.Generic;
using Agilent.B1500.Analysis.Methods.ServiceInterface;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.AgB1500A.Primitives.ServiceInterface;
using Agilent.B1500.Test.Methods.PrimitiveTest;
using Agilent.B1500.Test.Methods.TracerTest;
using Agilent.B1500.Test.Methods.TracerTest.ServiceInterface;
using Agilent.B1500.Test.Products.Transformation;
using E5270B = Agilent.B1500.Test.Methods.TracerTest.AgE5270B;
using B2900A = Agilent.B1500.Test.Methods.TracerTest.AgB2900A;

namespace Transformation.Tests
{
    /// <summary>
    /// Builds tracer setups the way a caller does: SMU1 sweeps 0 to 5 V as primary, SMU2 steps
    /// 0 to 2 V as secondary, SMU3 biases at -30 V.
    /// </summary>
    static class Setups
    {
        public class Options : ITracerTestOptions
        {
            public bool TransformToFixedRange { get; set; }
        }

        public static QualifiedDouble Q(double value) => new QualifiedDouble(value);

        public static PrimitiveTestSetup Transform(TracerTestSetup setup, bool fixedRange = false)
        {
            // A new transformer is built for every call, so the fixed-range flag from one test
            // never carries into another. It defaults to false.
            ITracerTestSetupTransformer transformer = new TracerTestSetupTransformer(new Options { TransformToFixedRange = fixedRange });
            return transformer.Transform(setup);
        }

        public static IvTracerTestSetup Generic(params (string Unit, SmuOutputMode Mode, SmuOutputFunction Function)[] rows)
        {
            var setup = new IvTracerTestSetup { Profile = new TracerTestSetupProfile { Name = "IdVd" } };
            // Only the generic setup names its measured data, by prefixing the unit text: "SMU1"
            // becomes "ISMU1" and "VSMU1". The E5270B and B2900A builders leave the names unset.
            Fill(setup.Tracer, rows, (unit, mode, function) => new SmuChannelAssignment { Unit = SmuDescriptor.Parse(unit), IName = "I" + unit, VName = "V" + unit, Mode = mode, Function = function });
            return setup;
        }

        public static E5270B.IvTracerTestSetup AgE5270B(params (string Unit, SmuOutputMode Mode, SmuOutputFunction Function)[] rows)
        {
            var setup = new E5270B.IvTracerTestSetup();
            Fill(setup.Tracer, rows, (unit, mode, function) => new E5270B.SmuChannelAssignment { Unit = Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives.ServiceInterface.SmuDescriptor.Parse(unit), Mode = mode, Function = function });
            return setup;
        }

        public static B2900A.IvTracerTestSetup AgB2900A(params (string Unit, SmuOutputMode Mode, SmuOutputFunction Function)[] rows)
        {
            var setup = new B2900A.IvTracerTestSetup();
            Fill(setup.Tracer, rows, (unit, mode, function) => new B2900A.SmuChannelAssignment { Unit = Agilent.B1500.Instrumentation.Models.AgB2900A.Primitives.ServiceInterface.SmuDescriptor.Parse(unit), Mode = mode, Function = function });
            return setup;
        }

        static (string Unit, SmuOutputMode Mode, SmuOutputFunction Function)[] Rows((string, SmuOutputMode, SmuOutputFunction)[] rows)
        {
            // An empty row list falls back to three defaults that match the channels Fill
            // configures. Rows a caller passes replace them, but Fill still sets the sweeps and
            // bias on SMU1 to SMU3 whatever units those rows name.
            return rows.Length > 0 ? rows : new[]
            {
                ("SMU1", SmuOutputMode.Voltage, SmuOutputFunction.PrimarySweep),
                ("SMU2", SmuOutputMode.Voltage, SmuOutputFunction.SecondarySweep),
                ("SMU3", SmuOutputMode.Voltage, SmuOutputFunction.Constant),
            };
        }

        public static SmuChannelSetting<T> Channel<T>(string unit, SmuOutputMode mode, T function)
        {
            // Every channel gets the same pulse values, so a pulse-mode test sees the same timing
            // on every unit.
            var pulse = new SmuPulseChannelSetting { PulseDelay = Q(1e-5), Duration = Q(1e-4), PulseBase = Q(0.5) };
            return new SmuChannelSetting<T> { Unit = SmuDescriptor.Parse(unit), OutputMode = mode, Function = function, Pulse = pulse };
        }

        public static SmuChannelSetting<ISmuBiasChannelSetting> Bias(string unit, SmuOutputMode mode, double source, double compliance)
        {
            return Channel<ISmuBiasChannelSetting>(unit, mode, new SmuBiasChannelSetting { Source = Q(source), Compliance = Q(compliance) });
        }

        public static SmuSweepChannelSetting Sweep(double start, double stop, double compliance)
        {
            return new SmuSweepChannelSetting { Start = Q(start), Stop = Q(stop), Compliance = Q(compliance) };
        }

        /// <summary>
        /// The constraint lets one Fill add assignments of whatever type the builder's lambda
        /// returns to a list-typed channel configuration, so all three setup types share the same
        /// body.
        /// </summary>
        static void Fill<T, TAssignment>(IvTracer<T> tracer, (string Unit, SmuOutputMode Mode, SmuOutputFunction Function)[] rows, Func<string, SmuOutputMode, SmuOutputFunction, TAssignment> assign)
            where T : List<TAssignment>, new()
        {
            foreach (var row in Rows(rows))
            {
                tracer.ChannelConfiguration.Add(assign(row.Unit, row.Mode, row.Function));
            }
            // If the 11 points are spaced evenly, the 0 to 5 V primary sweep steps 0.5 V apart.
            // The secondary sweep's 3 points from 0 to 2 V would then be 0, 1 and 2 V.
            tracer.PrimarySweep = new SmuPrimarySweepSetting
            {
                Channel = Channel<ISmuPrimarySweepChannelSetting>("SMU1", SmuOutputMode.Voltage, Sweep(0, 5, 0.1)),
                Common = { StepCount = Q(11), HoldTime = Q(0.01) },
            };
            tracer.SecondarySweep = new SmuSecondarySweepSetting
            {
                Channel = Channel<ISmuSecondarySweepChannelSetting>("SMU2", SmuOutputMode.Voltage, Sweep(0, 2, 1e-3)),
                Common = { StepCount = Q(3) },
            };
            tracer.Bias = new SmuBiasSetting { Bias("SMU3", SmuOutputMode.Voltage, -30, 0.05) };
            // Step and pulse measurements carry separate aperture times, and only the pulse block
            // sets a period and an aperture delay.
            tracer.Common = new SmuCommonSetting
            {
                Step = { ApertureTime = Q(1e-3) },
                Pulse = { ApertureTime = Q(2e-5), PulsePeriod = Q(1e-2), ApertureDelay = Q(5e-5) },
            };
            // The operands are kept as written, with their spaces and the leading minus, so the
            // transformer receives them untrimmed.
            tracer.Arithmetics = new ArithmeticOperationSetting
            {
                new ArithmeticBinomialOperation { Enabled = true, ID = "Pd", Unit = new Descriptor("W"), Lhs = " Id ", Rhs = "-Vd", Arithmetic = ArithmeticBinomialOperation.Arithmetics.Multiply },
            };
            // Vd is paired with a linear scale and Id with a log10 scale. The range pairs hold 0
            // and 1e-9, then 5 and 0.1, which match the sweep's 0 to 5 V and its 0.1 compliance.
            // The 1e-9 keeps a nonzero value where the log axis sits.
            tracer.ScopeSetting = new ScopeSetting
            {
                Datum = (new DatumDescriptor("Vd"), new DatumDescriptor("Id")),
                Scale = (ScopeScale.Linear, ScopeScale.Log10),
                Range = ((0, 1e-9), (5, 0.1)),
            };
        }
    }
}
