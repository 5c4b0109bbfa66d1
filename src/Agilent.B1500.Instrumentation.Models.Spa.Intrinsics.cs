/*
 * Holds the On and Off descriptors that the instrument Switch classes inherit by deriving from
 * Switch.
 */
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics
{
    public class Switch
    {
        public static readonly IDescriptor On = new Descriptor("On");
        public static readonly IDescriptor Off = new Descriptor("Off");
    }
}
