namespace Agilent.B1500.Instrumentation.Models.AgE5270B.Intrinsics
{
    public class Switch : Spa.Intrinsics.Switch { }

    public class SweepMode : AgB1500A.Intrinsics.SweepMode { }

    /// <summary>
    /// The E5270B's SMU ranges are the B1500A's.
    /// </summary>
    public class SmuRanges : AgB1500A.Intrinsics.SmuRanges { }
}
