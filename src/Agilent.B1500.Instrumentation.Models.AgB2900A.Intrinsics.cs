namespace Agilent.B1500.Instrumentation.Models.AgB2900A.Intrinsics
{
    public class SweepMode : AgB1500A.Intrinsics.SweepMode { }

    /// <summary>
    /// The SMU output and measurement ranges, smallest first (datasheet figures).
    /// </summary>
    public class SmuRanges
    {
        public static readonly double[] Voltage = { 0.2, 2, 20, 200 };
        public static readonly double[] Current = { 1e-8, 1e-7, 1e-6, 1e-5, 1e-4, 1e-3, 1e-2, 1e-1, 1, 1.5, 3, 10 };
    }
}
