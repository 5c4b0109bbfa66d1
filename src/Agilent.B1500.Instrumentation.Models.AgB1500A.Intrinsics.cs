using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.AgB1500A.Intrinsics
{
    public class Switch : Spa.Intrinsics.Switch { }

    /// <summary>
    /// A sweep's locus (single: start to stop; double: start to stop and back) and scale.
    /// </summary>
    public class SweepMode
    {
        public static readonly IDescriptor SingleLocus = new Descriptor("Single");
        public static readonly IDescriptor DoubleLocus = new Descriptor("Double");
        public static readonly IDescriptor LinearScale = new Descriptor("Linear");
        public static readonly IDescriptor LogScale = new Descriptor("Log");

        public IDescriptor Locus { get; set; }
        public IDescriptor Scale { get; set; }
    }

    /// <summary>
    /// The SMU output and measurement ranges, smallest first (datasheet figures).
    /// </summary>
    public class SmuRanges
    {
        public static readonly double[] Voltage = { 0.5, 2, 5, 20, 40, 100, 200 };
        public static readonly double[] Current = { 1e-12, 1e-11, 1e-10, 1e-9, 1e-8, 1e-7, 1e-6, 1e-5, 1e-4, 1e-3, 1e-2, 1e-1, 1 };
    }
}
