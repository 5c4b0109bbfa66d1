/*
 * Closes the generic tracer types over B2900A types. Channel assignments carry the B2900A
 * SmuDescriptor and the sweep-mode map uses the B2900A SweepMode, so Program parses unit names
 * with the B2900A descriptor.
 */
using System.Collections.Generic;
using Agilent.B1500.Instrumentation.Models.AgB2900A.Intrinsics;
using Agilent.B1500.Instrumentation.Models.AgB2900A.Primitives.ServiceInterface;

namespace Agilent.B1500.Test.Methods.TracerTest.AgB2900A
{
    public class IvTracerTestSetup : IvTracerTestSetup<IvTracer> { }

    public class IvTracer : IvTracer<SmuChannelConfiguration> { }

    public class SmuChannelConfiguration : List<SmuChannelAssignment> { }

    public class SmuChannelAssignment : SmuChannelAssignment<SmuDescriptor> { }

    public class SweepModeDescriptorMap : SweepModeDescriptorMap<SweepMode> { }
}
