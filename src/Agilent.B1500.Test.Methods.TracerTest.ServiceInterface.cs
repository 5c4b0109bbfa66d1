using Agilent.B1500.DataModels;
using Agilent.B1500.Analysis.Methods.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Test.Methods.TracerTest.ServiceInterface
{
    /// <summary>
    /// Options of the setup conversion, handed in by the caller.
    /// </summary>
    public interface ITracerTestOptions
    {
        /// <summary>True to give every SMU fixed output and measurement ranges instead of auto ranging.</summary>
        bool TransformToFixedRange { get; }
    }

    public interface ITracerTestSetupProfile
    {
        string Name { get; }
    }

    public interface IIvTracer<TX, TY>
    {
        IArithmeticOperationSetting Arithmetics { get; }
        IScopeSetting<TX, TY> ScopeSetting { get; }
        ISmuPrimarySweepSetting PrimarySweep { get; }
        ISmuSecondarySweepSetting SecondarySweep { get; }
        ISmuBiasSetting Bias { get; }
        ISmuCommonSetting Common { get; }
    }

    public interface IArithmeticOperationSetting
    {
        int Count { get; }
        ArithmeticBinomialOperation this[int index] { get; }
    }

    /// <summary>
    /// A user's operation "Lhs Arithmetic Rhs", computed from the measured data.
    /// </summary>
    public class ArithmeticBinomialOperation
    {
        public enum Arithmetics
        {
            Add,
            Subtract,
            Multiply,
            Divide,
        }

        public bool Enabled { get; set; }
        public string ID { get; set; }
        public IDescriptor Unit { get; set; }
        public string Lhs { get; set; }
        public string Rhs { get; set; }
        public Arithmetics Arithmetic { get; set; }
    }

    /// <summary>
    /// The output mode of an SMU. The instruments' screens name the same modes differently, so
    /// each name they use is here, synonyms sharing one value.
    /// </summary>
    public enum SmuOutputMode
    {
        Common = 0,
        VoltageOutput = 1,
        Voltage = 1,
        CurrentOutput = 2,
        Current = 2,
        VoltagePulseOutput = 3,
        PulsedVoltage = 3,
        DoubleVoltage = 3,
        CurrentPulseOutput = 4,
        PulsedCurrent = 4,
        DoubleCurrent = 4,
    }

    /// <summary>
    /// The function of an SMU, with each instrument's names, synonyms sharing one value.
    /// </summary>
    public enum SmuOutputFunction
    {
        Constant = 0,
        PrimarySweep = 1,
        SweepPrimary = 1,
        SecondarySweep = 2,
        SweepSecondary = 2,
        ConstantVoltageOutput = 3,
        SecondarySweepAndBias = 4,
    }

    /// <summary>
    /// The sweep modes the tracer offers.
    /// </summary>
    public static class SweepModeDescriptor
    {
        public static readonly IDescriptor SingleLinear = new Descriptor("SingleLinear");
        public static readonly IDescriptor SingleLog = new Descriptor("SingleLog");
        public static readonly IDescriptor DoubleLinear = new Descriptor("DoubleLinear");
        public static readonly IDescriptor DoubleLog = new Descriptor("DoubleLog");
    }

    /// <summary>
    /// One SMU's setting in a role (primary sweep, secondary sweep or bias). IsNull tells that no
    /// SMU has the role.
    /// </summary>
    public interface ISmuChannelSetting<T>
    {
        bool IsNull { get; }
        ISmuDescriptor Unit { get; }
        SmuOutputMode OutputMode { get; }
        T Function { get; }
        ISmuPulseChannelSetting Pulse { get; }
    }

    public interface ISmuPrimarySweepChannelSetting
    {
        IQualifiedDouble Start { get; }
        IQualifiedDouble Stop { get; }
        IQualifiedDouble Compliance { get; }
        IQualifiedDouble PowerCompliance { get; }
        IQualifiedDouble OutputVoltageComparison { get; }
    }

    public interface ISmuSecondarySweepChannelSetting
    {
        IQualifiedDouble Start { get; }
        IQualifiedDouble Stop { get; }
        IQualifiedDouble Compliance { get; }
        IQualifiedDouble PowerCompliance { get; }
        IQualifiedDouble OutputVoltageComparison { get; }
    }

    public interface ISmuBiasChannelSetting
    {
        IQualifiedDouble Source { get; }
        IQualifiedDouble Compliance { get; }
        IQualifiedDouble OutputVoltageComparison { get; }
    }

    public interface ISmuPulseChannelSetting
    {
        IQualifiedDouble PulseDelay { get; }
        IQualifiedDouble Duration { get; }
        IQualifiedDouble PulseBase { get; }
    }

    public interface ISmuPrimarySweepSetting
    {
        ISmuChannelSetting<ISmuPrimarySweepChannelSetting> Channel { get; }
        SmuPrimarySweepCommonSetting Common { get; }
    }

    public interface ISmuSecondarySweepSetting
    {
        ISmuChannelSetting<ISmuSecondarySweepChannelSetting> Channel { get; }
        SmuSecondarySweepCommonSetting Common { get; }
    }

    public interface ISmuBiasSetting
    {
        int Count { get; }
        ISmuChannelSetting<ISmuBiasChannelSetting> this[int index] { get; }
        ISmuChannelSetting<ISmuBiasChannelSetting> this[ISmuDescriptor unit] { get; }
    }

    public interface ISmuCommonSetting
    {
        bool Pulsed { get; }
        SmuStepCommonSetting Step { get; }
        SmuPulseCommonSetting Pulse { get; }
    }
}
