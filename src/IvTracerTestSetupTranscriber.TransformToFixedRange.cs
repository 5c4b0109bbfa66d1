/*
 * Gives every SMU of a transcribed sweep setup fixed ranges. Each channel row is matched by its
 * descriptor to its primary, secondary and bias setups, and these are handed to FixRange with the
 * SMU voltage and current range tables.
 */
namespace Agilent.B1500.Test.Products.Transformation
{
    using Agilent.B1500.Instrumentation.Models.AgB1500A.Intrinsics;
    using Agilent.B1500.Test.Methods.PrimitiveTest;

    public sealed partial class IvTracerTestSetupTranscriber
    {
        void TransformToFixedRange(MultiChannelIvSweepTestSetup transcription)
        {
            var function = transcription.Function;
            foreach (var smu in transcription.ChannelDefinition)
            {
                // Rows are handled one at a time, in table order, and the row's own mode goes
                // along with the setups found for its descriptor.
                FixRange(smu.Mode,
                         FindPrimarySetup(function.Sweep.Primary, smu.SmuDscr),
                         FindSecondarySetup(function.Sweep.Secondary, smu.SmuDscr),
                         FindBiasSetup(function.Bias, smu.SmuDscr),
                         SmuRanges.Voltage, SmuRanges.Current);
            }
        }
    }
}
