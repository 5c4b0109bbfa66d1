/*
 * Fixes the ranges of every SMU defined in a B2900A transcription. For each channel, FixRange
 * receives the channel's mode, the primary, secondary and bias setups found by its descriptor, and
 * the B2900A voltage and current range tables.
 */
using Agilent.B1500.Instrumentation.Models.AgB2900A.Intrinsics;
using PS = Agilent.B1500.Test.Methods.PrimitiveTest.AgB2900A;

namespace Agilent.B1500.Test.Products.Transformation
{
	//============================================================
	public sealed partial class AgB2900AIvTracerTestSetupTranscriber
	{
		//----------------------------------------------------------
		private void TransformToFixedRange(PS::MultiChannelIvSweepTestSetup transcription)
		{
			var function = transcription.Function;
			foreach(var smu in transcription.ChannelDefinition)
			{
				// SmuRanges resolves to the B2900A table through the using directive, so the
				// voltage ranges are 0.2, 2, 20 and 200 V.
				FixRange(smu.Mode,
				         FindPrimarySetup(function.Sweep.Primary, smu.SmuDscr),
				         FindSecondarySetup(function.Sweep.Secondary, smu.SmuDscr),
				         FindBiasSetup(function.Bias, smu.SmuDscr),
				         SmuRanges.Voltage, SmuRanges.Current);
			}
		}
	}
}
