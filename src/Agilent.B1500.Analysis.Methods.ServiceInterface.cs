using Agilent.B1500.DataModels;

namespace Agilent.B1500.Analysis.Methods.ServiceInterface
{
    public enum ScopeScale
    {
        Linear,
        Log10,
    }

    /// <summary>
    /// What the tracer's scope shows: the X and Y data, their scales and the visible range.
    /// </summary>
    public interface IScopeSetting<TX, TY>
    {
        (IDescriptor X, IDescriptor Y) Datum { get; }
        (ScopeScale X, ScopeScale Y) Scale { get; }
        ((TX X, TY Y) Minimum, (TX X, TY Y) Maximum) Range { get; }
    }

    public class ScopeSetting : IScopeSetting<double, double>
    {
        public (IDescriptor X, IDescriptor Y) Datum { get; set; }
        public (ScopeScale X, ScopeScale Y) Scale { get; set; }
        public ((double X, double Y) Minimum, (double X, double Y) Maximum) Range { get; set; }
    }
}
