/*
 * Closes the generic tracer types over E5270B types. Channel assignments carry the E5270B
 * SmuDescriptor and the sweep-mode map uses the E5270B SweepMode, so Program parses unit names
 * with the E5270B descriptor.
 */
using System.Collections.Generic;
using Agilent.B1500.Instrumentation.Models.AgE5270B.Intrinsics;
using Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives.ServiceInterface;

namespace Agilent.B1500.Test.Methods.TracerTest.AgE5270B
{
    public class IvTracerTestSetup : IvTracerTestSetup<IvTracer> { }

    public class IvTracer : IvTracer<SmuChannelConfiguration> { }

    public class SmuChannelConfiguration : List<SmuChannelAssignment> { }

    public class SmuChannelAssignment : SmuChannelAssignment<SmuDescriptor> { }

    public class SweepModeDescriptorMap : SweepModeDescriptorMap<SweepMode> { }
}
