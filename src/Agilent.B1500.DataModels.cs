/*
 * Named descriptors and wrapped doubles that the setup models pass around. Descriptors compare by
 * name alone, so descriptors from different classes match when their names match.
 */
namespace Agilent.B1500.DataModels
{
    public interface IDescriptor
    {
        string Name { get; }
    }

    /// <summary>
    /// A named value. Any two descriptors with the same name are equal, whatever their classes.
    /// </summary>
    public class Descriptor : IDescriptor
    {
        public Descriptor(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override bool Equals(object obj)
        {
            // A null name equals another null name. Anything that is not an IDescriptor is never
            // equal.
            return obj is IDescriptor other && other.Name == Name;
        }

        public override int GetHashCode()
        {
            // A null name hashes to 0, so two descriptors with null names that are equal also hash
            // alike.
            return Name == null ? 0 : Name.GetHashCode();
        }

        public override string ToString()
        {
            // Gives the bare name, so comparing descriptors by their text form compares names.
            return Name;
        }
    }

    public class DatumDescriptor : Descriptor
    {
        public DatumDescriptor(string name) : base(name) { }
    }

    public interface IQualifiedDouble
    {
        double Value { get; }
    }

    public class QualifiedDouble : IQualifiedDouble
    {
        public QualifiedDouble(double value)
        {
            Value = value;
        }

        public double Value { get; }
    }

    public class FullScaleQualifiedDouble : QualifiedDouble
    {
        /// <summary>
        /// Holds its value exactly like its base; only the type sets it apart.
        /// </summary>
        public FullScaleQualifiedDouble(double value) : base(value) { }
    }

    public static class ScaleTypeSet
    {
        /// <summary>
        /// Because it is named "Linear", this equals SweepMode.LinearScale, which has the same
        /// name.
        /// </summary>
        public static readonly IDescriptor Linear = new Descriptor("Linear");
        public static readonly IDescriptor CommonLog = new Descriptor("CommonLog");
    }

    /// <summary>Sweep points evenly spaced between start and stop.</summary>
    public class LinearSeries : Descriptor
    {
        public LinearSeries() : base("LinearSeries") { }
    }

    /// <summary>Logarithmic sweep with 10 points per decade.</summary>
    public class Decadal10Series : Descriptor
    {
        public Decadal10Series() : base("Decadal10Series") { }
    }

    /// <summary>Logarithmic sweep with 50 points per decade.</summary>
    public class Decadal50Series : Descriptor
    {
        public Decadal50Series() : base("Decadal50Series") { }
    }
}
