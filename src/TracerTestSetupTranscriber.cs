/*
 * Static helpers for transcribers that copy a tracer test setup into a primitive test setup: the
 * name, scope settings turned into graph and list output definitions, axis scales, and fixed SMU
 * ranges. Derived transcribers call these overloads. The scope overload fills the graph first and
 * then the list, each getting one X entry and one Y entry. Axis bounds and ranges are wrapped as
 * full-scale qualified doubles, and ranges are chosen from tables the caller supplies.
 */
using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Analysis.Methods.ServiceInterface;
using Agilent.B1500.Test.Methods.ServiceInterface;
using Agilent.B1500.Test.Methods.PrimitiveTest.ServiceInterface;
using Agilent.B1500.Test.Methods.TracerTest.ServiceInterface;
using OpMode = Agilent.B1500.Test.Methods.PrimitiveTest.MultiChannelIvSweepSmuChannelAssignment.OpMode;

namespace Agilent.B1500.Test.Products.Transformation
{
    public abstract class TracerTestSetupTranscriber
    {
        protected TracerTestSetupTranscriber() { }

        protected static void Transcribe(ITracerTestSetupProfile source, IPrimitiveTestSetupProfile transcription)
        {
            transcription.Name = source.Name;
        }

        /// <summary>
        /// Each call runs YAxes.Add once and the list Add twice, so calling it again on the same
        /// definition asks for another Y axis and two more columns.
        /// </summary>
        protected static void Transcribe(IScopeSetting<double, double> source, IOutputDefinition transcription)
        {
            Transcribe(source, transcription.Graph);
            Transcribe(source, transcription.List);
        }

        protected static void Transcribe(IScopeSetting<double, double> source, IGraphicOutputDefinition transcription)
        {
            // enabled
            transcription.Enabled = true;

            // X axis
            IAxisDatumDefinition xAxis = transcription.XAxis;
            xAxis.Datum = new DatumDescriptor(source.Datum.X.Name);
            xAxis.Scale = Translate(source.Scale.X);
            xAxis.LeftBottom = Qualify(source.Range.Minimum.X);
            xAxis.RightTop = Qualify(source.Range.Maximum.X);

            // Y axis
            IAxisDatumDefinition yAxis = transcription.YAxes.Add();
            yAxis.Datum = new DatumDescriptor(source.Datum.Y.Name);
            yAxis.Scale = Translate(source.Scale.Y);
            yAxis.LeftBottom = Qualify(source.Range.Minimum.Y);
            yAxis.RightTop = Qualify(source.Range.Maximum.Y);
        }

        protected static void Transcribe(IScopeSetting<double, double> source, ITabularOutputDefinition transcription)
        {
            // X column
            IDatumDefinition xcol = transcription.Add();
            xcol.Datum = new DatumDescriptor(source.Datum.X.Name);

            // Y column
            IDatumDefinition ycol = transcription.Add();
            ycol.Datum = new DatumDescriptor(source.Datum.Y.Name);
        }

        /// <summary>
        /// Every axis bound and fixed range goes through here, so all of them become full-scale
        /// qualified doubles rather than plain numbers.
        /// </summary>
        protected static IQualifiedDouble Qualify(double value)
        {
            return new FullScaleQualifiedDouble(value);
        }

        /// <summary>
        /// Gives one SMU fixed ranges on the first of its setups found: primary sweep, secondary
        /// sweep, bias. A V or VPulse channel outputs on the voltage range covering its largest
        /// output and measures on the current range covering its compliance; an I or IPulse channel
        /// the other way round. Any other channel keeps auto ranging.
        /// </summary>
        protected static void FixRange(IDescriptor mode, SmuIvSweepRangeSetup primary, SecondaryIvSweepSetup secondary, SmuIvBiasSetup bias, double[] voltageRanges, double[] currentRanges)
        {
            bool voltage = OpMode.V.Equals(mode) || OpMode.VPulse.Equals(mode);
            if (!voltage && !OpMode.I.Equals(mode) && !OpMode.IPulse.Equals(mode))
            {
                return;
            }

            SmuRangeSetup setup;
            double output;
            IQualifiedDouble compliance;
            if (primary != null)
            {
                SmuSweepRangeSetup sweep = voltage ? primary.VSweep : primary.ISweep;
                // The output range must cover the endpoint with the larger magnitude. For example,
                // a sweep from -3 to 2 gives an output of 3.
                output = Math.Max(Math.Abs(sweep.Start.Value), Math.Abs(sweep.Stop.Value));
                compliance = sweep.Compliance;
                setup = primary;
            }
            else if (secondary != null)
            {
                SmuSecondarySweepSetup sweep = voltage ? secondary.VSweep : secondary.ISweep;
                // The last step is start plus width times (count minus one): start 0, width 0.5
                // and count 5 give 2, so the output is 2. Only the two ends are compared because a
                // linear staircase peaks at one of them.
                double last = sweep.Start.Value + sweep.StepWidth.Value * (sweep.StepCount.Value - 1);
                output = Math.Max(Math.Abs(sweep.Start.Value), Math.Abs(last));
                compliance = sweep.Compliance;
                setup = secondary;
            }
            else if (bias != null)
            {
                output = Math.Abs((voltage ? bias.VBias.Source : bias.IBias.Source).Value);
                compliance = voltage ? bias.VBias.Compliance : bias.IBias.Compliance;
                setup = bias;
            }
            else
            {
                return;
            }

            setup.OutputRange = Qualify(PickRange(voltage ? voltageRanges : currentRanges, output));
            setup.MeasurementRange = Qualify(PickRange(voltage ? currentRanges : voltageRanges, Math.Abs(compliance.Value)));
        }

        /// <summary>
        /// The smallest of the ranges (smallest first) that covers the value; the top range when
        /// none does.
        /// </summary>
        protected static double PickRange(double[] ranges, double value)
        {
            // This assumes the ranges are sorted in ascending order. With {2, 20, 100}, a value of
            // 3 returns 20 and a value of 150 falls through to 100. An empty array throws
            // IndexOutOfRangeException at the fallback.
            foreach (double range in ranges)
            {
                if (value <= range)
                {
                    return range;
                }
            }

            return ranges[ranges.Length - 1];
        }

        protected static IDescriptor Translate(ScopeScale scale)
        {
            // Only Log10 maps to the common-log scale; any other ScopeScale value becomes linear.
            switch (scale)
            {
                case ScopeScale.Log10:
                    return ScaleTypeSet.CommonLog;
                default:
                    return ScaleTypeSet.Linear;
            }
        }
    }
}
