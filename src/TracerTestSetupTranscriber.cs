using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Analysis.Methods.ServiceInterface;
using Agilent.B1500.Test.Methods.ServiceInterface;
using Agilent.B1500.Test.Methods.PrimitiveTest.ServiceInterface;
using Agilent.B1500.Test.Methods.TracerTest.ServiceInterface;

namespace Agilent.B1500.Test.Products.Transformation
{
    public abstract class TracerTestSetupTranscriber
    {
        protected TracerTestSetupTranscriber() { }

        protected static void Transcribe(ITracerTestSetupProfile source, IPrimitiveTestSetupProfile transcription)
        {
            transcription.Name = source.Name;
        }

        protected static void Transcribe(IScopeSetting<double, double> source, IOutputDefinition transcription)
        {
            Transcribe(source, transcription.Graph);
            Transcribe(source, transcription.List);
        }

        /// <summary>
        /// Always enables the graph, takes the X axis that already exists and appends one new Y
        /// axis, so each call adds another Y axis.
        /// </summary>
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

        /// <summary>
        /// Columns are appended in X then Y order; repeated calls add duplicate columns rather than
        /// replacing them.
        /// </summary>
        protected static void Transcribe(IScopeSetting<double, double> source, ITabularOutputDefinition transcription)
        {
            // X column
            IDatumDefinition xcol = transcription.Add();
            xcol.Datum = new DatumDescriptor(source.Datum.X.Name);

            // Y column
            IDatumDefinition ycol = transcription.Add();
            ycol.Datum = new DatumDescriptor(source.Datum.Y.Name);
        }

        protected static IQualifiedDouble Qualify(double value)
        {
            return new FullScaleQualifiedDouble(value);
        }

        /// <summary>
        /// Only Log10 maps to a logarithmic scale; every other scope scale falls back to linear.
        /// </summary>
        protected static IDescriptor Translate(ScopeScale scale)
        {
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
