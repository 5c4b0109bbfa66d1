/*
 * Declares an SMU's descriptor interface and a view of a pulse channel. Through that view the
 * pulse's SMU can only be read, while its delay, duration and base can be set.
 */
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
    /// <summary>
    /// Names one SMU of an instrument.
    /// </summary>
    public interface ISmuDescriptor : IDescriptor
    {
    }

    public interface ISmuPulseChannelSetup
    {
        ISmuDescriptor SmuDscr { get; }
        IQualifiedDouble DelayTime { get; set; }
        IQualifiedDouble Duration { get; set; }
        IQualifiedDouble PulseBase { get; set; }
    }
}
