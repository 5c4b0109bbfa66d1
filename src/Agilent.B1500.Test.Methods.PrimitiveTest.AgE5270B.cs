/*
 * Closes the multi-channel IV sweep setup over E5270B subclasses, so a result's type shows its
 * instrument. The subclasses add no members.
 */
namespace Agilent.B1500.Test.Methods.PrimitiveTest.AgE5270B
{
    public class MultiChannelIvSweepSmuChannelAssignment : PrimitiveTest.MultiChannelIvSweepSmuChannelAssignment { }

    public class MultiChannelIvSweepChannelDefinition : MultiChannelIvSweepChannelDefinition<MultiChannelIvSweepSmuChannelAssignment> { }

    public class MultiChannelIvSweepTestSetup : MultiChannelIvSweepTestSetup<MultiChannelIvSweepChannelDefinition> { }
}
