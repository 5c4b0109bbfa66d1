/*
 * Builds three IV tracer setups, one for each of the generic B1500A, E5270B and B2900A tracer
 * types, and prints what a TracerTestSetupTransformer makes of each. Main adds the Channels rows
 * to each tracer using that instrument's own SmuDescriptor type. Fill then adds the same sweep,
 * bias, arithmetic and scope settings to all three. The loop transforms every setup twice, and
 * Print walks the returned multi-channel IV sweep setup, using F and Ranges to turn values into
 * text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Agilent.B1500.Analysis.Methods.ServiceInterface;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Test.Methods.PrimitiveTest;
using Agilent.B1500.Test.Methods.TracerTest;
using Agilent.B1500.Test.Methods.TracerTest.ServiceInterface;
using Agilent.B1500.Test.Products.Transformation;
using B1500A = Agilent.B1500.Instrumentation.Models.AgB1500A.Primitives.ServiceInterface;
using E5270B = Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives.ServiceInterface;
using B2900A = Agilent.B1500.Instrumentation.Models.AgB2900A.Primitives.ServiceInterface;

// One IV tracer setup per instrument, each turned into the primitive setup the instrument runs,
// first with auto ranging, then with fixed ranges.
class Program
{
    /// <summary>
    /// Carries the fixed-range choice into the transformer, which takes it when it is constructed.
    /// </summary>
    class Options : ITracerTestOptions
    {
        public bool TransformToFixedRange { get; set; }
    }

    /// <summary>
    /// The three setups are built, filled and transformed side by side, so the inputs differ only
    /// in their instrument-specific types.
    /// </summary>
    static void Main()
    {
        var generic = new IvTracerTestSetup { Profile = new TracerTestSetupProfile { Name = "B1500A IdVd" } };
        var e5270b = new Agilent.B1500.Test.Methods.TracerTest.AgE5270B.IvTracerTestSetup { Profile = new TracerTestSetupProfile { Name = "E5270B IdVd" } };
        var b2900a = new Agilent.B1500.Test.Methods.TracerTest.AgB2900A.IvTracerTestSetup { Profile = new TracerTestSetupProfile { Name = "B2900A IdVd" } };
        foreach (var (unit, name, function) in Channels)
        {
            // Names come from the Channels row, so "d" gives "Id" and "Vd". Fill's Pd operation
            // and scope datums use these strings, so renaming a channel would leave them naming a
            // datum that no channel defines.
            generic.Tracer.ChannelConfiguration.Add(new SmuChannelAssignment { Unit = B1500A.SmuDescriptor.Parse(unit), IName = "I" + name, VName = "V" + name, Mode = SmuOutputMode.Voltage, Function = function });
            e5270b.Tracer.ChannelConfiguration.Add(new Agilent.B1500.Test.Methods.TracerTest.AgE5270B.SmuChannelAssignment { Unit = E5270B.SmuDescriptor.Parse(unit), IName = "I" + name, VName = "V" + name, Mode = SmuOutputMode.Voltage, Function = function });
            b2900a.Tracer.ChannelConfiguration.Add(new Agilent.B1500.Test.Methods.TracerTest.AgB2900A.SmuChannelAssignment { Unit = B2900A.SmuDescriptor.Parse(unit), IName = "I" + name, VName = "V" + name, Mode = SmuOutputMode.Voltage, Function = function });
        }
        Fill(generic.Tracer);
        Fill(e5270b.Tracer);
        Fill(b2900a.Tracer);

        // The pass with false runs first, so each setup prints with auto ranging before it prints
        // with fixed ranges.
        foreach (bool fixedRange in new[] { false, true })
        {
            // A new transformer is made for each pass because the option is fixed when the
            // transformer is constructed.
            ITracerTestSetupTransformer transformer = new TracerTestSetupTransformer(new Options { TransformToFixedRange = fixedRange });
            foreach (TracerTestSetup setup in new TracerTestSetup[] { generic, e5270b, b2900a })
            {
                Console.WriteLine($"=== {setup.Profile.Name}, fixed ranges {(fixedRange ? "on" : "off")} ===");
                // The result is matched by its runtime type. The three setup classes are separate
                // closed generics and do not derive from each other, so case order does not
                // matter. Any other result, including null, prints only the header and the blank
                // line.
                switch (transformer.Transform(setup))
                {
                    case MultiChannelIvSweepTestSetup result: Print(result); break;
                    case Agilent.B1500.Test.Methods.PrimitiveTest.AgE5270B.MultiChannelIvSweepTestSetup result: Print(result); break;
                    case Agilent.B1500.Test.Methods.PrimitiveTest.AgB2900A.MultiChannelIvSweepTestSetup result: Print(result); break;
                }
                Console.WriteLine();
            }
        }
    }

    /// <summary>
    /// Unit, name suffix and output function of each channel: the drain sweeps, the gate steps and
    /// the source stays constant.
    /// </summary>
    static readonly (string Unit, string Name, SmuOutputFunction Function)[] Channels =
    {
        ("SMU1", "d", SmuOutputFunction.PrimarySweep),
        ("SMU2", "g", SmuOutputFunction.SecondarySweep),
        ("SMU3", "s", SmuOutputFunction.Constant),
    };

    /// <summary>
    /// Wraps a plain number in the qualified value that the settings take.
    /// </summary>
    static QualifiedDouble Q(double value) => new QualifiedDouble(value);

    /// <summary>
    /// Every setting built here uses voltage output mode and a B1500A descriptor, whichever tracer
    /// it is given to.
    /// </summary>
    static SmuChannelSetting<T> Channel<T>(string unit, T function)
    {
        return new SmuChannelSetting<T> { Unit = B1500A.SmuDescriptor.Parse(unit), OutputMode = SmuOutputMode.Voltage, Function = function };
    }

    // Drain 0 to 5 V in 11 steps, gate 0 to 2 V in 3 steps, source at 0 V; the power Id * Vd.
    static void Fill<T>(IvTracer<T> tracer) where T : new()
    {
        // The nested initializer Common = { ... } sets StepCount and HoldTime on the Common object
        // the new setting already holds; it does not assign a new object.
        tracer.PrimarySweep = new SmuPrimarySweepSetting
        {
            Channel = Channel<ISmuPrimarySweepChannelSetting>("SMU1", new SmuSweepChannelSetting { Start = Q(0), Stop = Q(5), Compliance = Q(0.1) }),
            Common = { StepCount = Q(11), HoldTime = Q(0.01) },
        };
        tracer.SecondarySweep = new SmuSecondarySweepSetting
        {
            Channel = Channel<ISmuSecondarySweepChannelSetting>("SMU2", new SmuSweepChannelSetting { Start = Q(0), Stop = Q(2), Compliance = Q(1e-3) }),
            Common = { StepCount = Q(3) },
        };
        // This is a collection initializer, so the bias channel goes in through the setting's Add,
        // and more constant SMUs would simply be more entries.
        tracer.Bias = new SmuBiasSetting { Channel<ISmuBiasChannelSetting>("SMU3", new SmuBiasChannelSetting { Source = Q(0), Compliance = Q(0.1) }) };
        // Step = { ... } likewise sets ApertureTime, 2 ms, on the existing Step object.
        tracer.Common = new SmuCommonSetting { Step = { ApertureTime = Q(2e-3) } };
        // Pd multiplies the Id data by the Vd data. For example, Id = 0.01 A at Vd = 5 V gives
        // 0.05 W.
        tracer.Arithmetics = new ArithmeticOperationSetting
        {
            new ArithmeticBinomialOperation { Enabled = true, ID = "Pd", Unit = new Descriptor("W"), Lhs = "Id", Rhs = "Vd", Arithmetic = ArithmeticBinomialOperation.Arithmetics.Multiply },
        };
        // X shows Vd on a linear scale from 0 to 5 V. Y shows Id on a Log10 scale from 1e-9 to 0.1
        // A, which is eight decades. Range holds (minimum, maximum), each as an (X, Y) pair.
        tracer.ScopeSetting = new ScopeSetting
        {
            Datum = (new DatumDescriptor("Vd"), new DatumDescriptor("Id")),
            Scale = (ScopeScale.Linear, ScopeScale.Log10),
            Range = ((0, 1e-9), (5, 0.1)),
        };
    }

    /// <summary>
    /// Formats to four significant digits in the invariant culture: 0.0123456 prints "0.01235" and
    /// 1e-9 prints "1E-09". A null value prints "-".
    /// </summary>
    static string F(IQualifiedDouble value) => value == null ? "-" : value.Value.ToString("G4", CultureInfo.InvariantCulture);

    /// <summary>
    /// A null range means auto ranging, so it prints "auto" instead of F's "-".
    /// </summary>
    static string Ranges(SmuRangeSetup setup) => $"output range {(setup.OutputRange == null ? "auto" : F(setup.OutputRange))}, measurement range {(setup.MeasurementRange == null ? "auto" : F(setup.MeasurementRange))}";

    /// <summary>
    /// The constraint accepts all three result types, whose channel lists hold subclasses of the
    /// base assignment, so one method prints them all.
    /// </summary>
    static void Print<TChannelDefinition>(MultiChannelIvSweepTestSetup<TChannelDefinition> result)
        where TChannelDefinition : IEnumerable<MultiChannelIvSweepSmuChannelAssignment>, new()
    {
        // The runtime type name shows which instrument's setup the transformer returned.
        Console.WriteLine(result.GetType().FullName);
        foreach (var smu in result.ChannelDefinition)
        {
            Console.WriteLine($"  {smu.SmuDscr}: {smu.IName}/{smu.VName}, op mode {smu.Mode}, function {smu.Function}");
        }

        var function = result.Function;
        var primary = function.Sweep.Primary;
        Console.WriteLine($"  primary sweep: {F(primary.Step)} points, locus {primary.Locus}, scale {primary.Scale}, stop {primary.StopCondition}, hold {F(function.Timing.HoldTime)} s");
        foreach (var sweep in primary.Sequence)
        {
            // Only the voltage sweep fields are printed, matching the voltage output mode that
            // Main gives every channel.
            Console.WriteLine($"    {sweep.SmuDscr}: {F(sweep.VSweep.Start)} to {F(sweep.VSweep.Stop)} V, compliance {F(sweep.VSweep.Compliance)} A; {Ranges(sweep)}");
        }

        var secondary = function.Sweep.Secondary;
        // The stepping SMU's descriptor is stored on Sweep, VSweep forwards to Sweep.VSweep, and
        // the ranges sit on the secondary setup itself.
        Console.WriteLine($"  secondary sweep {secondary.Sweep.SmuDscr}: start {F(secondary.VSweep.Start)} V, step {F(secondary.VSweep.StepWidth)} V x {F(secondary.VSweep.StepCount)}, compliance {F(secondary.VSweep.Compliance)} A; {Ranges(secondary)}");
        foreach (var bias in function.Bias.Sequence)
        {
            // ", dependent" is added only for a bias that sources nothing of its own.
            Console.WriteLine($"  bias {bias.SmuDscr}: {F(bias.VBias.Source)} V, compliance {F(bias.VBias.Compliance)} A{(bias.Dependent ? ", dependent" : "")}; {Ranges(bias)}");
        }

        var adc = function.Adc.HsAdc;
        // Both coefficients are printed whatever the mode, and an unset coefficient prints "-".
        Console.WriteLine($"  HS ADC: {adc.Mode} mode, time {F(adc.Time.Coeff)} s, averaging {F(adc.Averaging.Coeff)}");
        // Prints one entry per port, showing a missing filter as "-".
        Console.WriteLine($"  ports: {string.Join(", ", function.Port.Sequence.Select(port => $"{port.ResDscr} (voltage comparison {F(port.OutputVoltageComparison)}, filter {port.Filter?.Name ?? "-"})"))}");
        foreach (var macro in result.DataProcessDefinition.OperationMacros)
        {
            Console.WriteLine($"  macro {macro.Name} [{macro.Unit}] = {macro.Procedure}");
        }

        var graph = result.Output.Graph;
        // The X axis is printed first, then each Y axis in list order.
        foreach (var axis in new[] { graph.XAxis }.Concat(graph.YAxes))
        {
            Console.WriteLine($"  axis {axis.Datum}: {axis.Scale}, {F(axis.LeftBottom)} to {F(axis.RightTop)}");
        }
        // Prints one entry per list column, named by its datum.
        Console.WriteLine($"  list: {string.Join(", ", result.Output.List.Select(column => column.Datum))}");
    }
}
