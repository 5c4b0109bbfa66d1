/*
 * Holds the primitive multi-channel IV sweep test setup and the channel assignments it is built
 * from. A setup owns its profile, channel list, macro list, script function and output definition,
 * all created with it. Channels are added to the list, for example through AddSmu. DefineChannels
 * then derives the script entries from that list. The generic B1500A types are closed here, and
 * the instrument namespaces close the same generics over their own subclasses.
 */
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Test.Methods.PrimitiveTest.ServiceInterface;

namespace Agilent.B1500.Test.Methods.PrimitiveTest
{
    /// <summary>
    /// Every primitive setup gets a profile when it is created; only the profile's Name can be set.
    /// </summary>
    public abstract class PrimitiveTestSetup
    {
        public PrimitiveTestSetupProfile Profile { get; } = new PrimitiveTestSetupProfile();
    }

    public class PrimitiveTestSetupProfile : IPrimitiveTestSetupProfile
    {
        public string Name { get; set; }
    }

    public class DataProcessDefinition
    {
        /// <summary>
        /// Empty when the setup is created.
        /// </summary>
        public DefinitionList<MacroDefinition> OperationMacros { get; } = new DefinitionList<MacroDefinition>();
    }

    // ------------------- Generic B1500A primitive test -------------------

    public class MultiChannelIvSweepChannelDefinition : MultiChannelIvSweepChannelDefinition<MultiChannelIvSweepSmuChannelAssignment> { }

    /// <summary>
    /// The B1500A setup: the generic setup closed over the base assignment type, which the
    /// instrument namespaces subclass.
    /// </summary>
    public class MultiChannelIvSweepTestSetup : MultiChannelIvSweepTestSetup<MultiChannelIvSweepChannelDefinition> { }

    /// <summary>
    /// The op mode and output function of one SMU of a multi-channel IV sweep.
    /// </summary>
    public class MultiChannelIvSweepSmuChannelAssignment : IMultiChannelIvSweepChannelAssignment
    {
        /// <summary>
        /// Values for Mode. Of these, only Common, VPulse and IPulse change what DefineChannels
        /// builds.
        /// </summary>
        public static class OpMode
        {
            public static readonly IDescriptor Common = new Descriptor("Common");
            public static readonly IDescriptor V = new Descriptor("V");
            public static readonly IDescriptor I = new Descriptor("I");
            public static readonly IDescriptor VPulse = new Descriptor("VPulse");
            public static readonly IDescriptor IPulse = new Descriptor("IPulse");
        }

        /// <summary>
        /// Values for Function. A value matching neither sweep descriptor makes DefineChannels
        /// treat the SMU as a bias.
        /// </summary>
        public static class OutputFunction
        {
            public static readonly IDescriptor Constant = new Descriptor("Constant");
            public static readonly IDescriptor PrimarySweep = new Descriptor("PrimarySweep");
            public static readonly IDescriptor SecondarySweep = new Descriptor("SecondarySweep");
        }

        /// <summary>
        /// Set by AddSmu; it is not part of the interface that AddSmu returns.
        /// </summary>
        public ISmuDescriptor SmuDscr { get; set; }
        public string IName { get; set; }
        public string VName { get; set; }
        public IDescriptor Mode { get; set; }
        public IDescriptor Function { get; set; }
    }

    // ------------------- Shared by the instruments -------------------

    /// <summary>
    /// The SMUs of a multi-channel IV sweep, in the order they were added.
    /// </summary>
    public class MultiChannelIvSweepChannelDefinition<TAssignment> : List<TAssignment>
        where TAssignment : MultiChannelIvSweepSmuChannelAssignment, new()
    {
        /// <summary>
        /// Appends the new assignment, so list order is the order in which SMUs were added. It
        /// returns the assignment for the caller to set names, mode and function. Adding the same
        /// descriptor twice gives two entries.
        /// </summary>
        public IMultiChannelIvSweepChannelAssignment AddSmu(ISmuDescriptor smuDscr)
        {
            TAssignment smu = new TAssignment { SmuDscr = smuDscr };
            Add(smu);
            return smu;
        }
    }

    /// <summary>
    /// The constraint lets each instrument's list of its own assignment subclass serve as the
    /// channel list and be created by the setup.
    /// </summary>
    public class MultiChannelIvSweepTestSetup<TChannelDefinition> : PrimitiveTestSetup
        where TChannelDefinition : IEnumerable<MultiChannelIvSweepSmuChannelAssignment>, new()
    {
        /// <summary>
        /// All four parts are created with the setup and are get-only.
        /// </summary>
        public TChannelDefinition ChannelDefinition { get; } = new TChannelDefinition();
        public DataProcessDefinition DataProcessDefinition { get; } = new DataProcessDefinition();
        public MultiChannelIvSweepScriptFunction Function { get; } = new MultiChannelIvSweepScriptFunction();
        public OutputDefinition Output { get; } = new OutputDefinition();

        /// <summary>
        /// Builds the scripts of the defined SMUs: a port for each, a primary sweep entry, the
        /// secondary sweep's SMU or a bias by its function, and a pulse channel when it pulses. A
        /// Common channel's bias is dependent, since it sources nothing of its own.
        /// </summary>
        public void DefineChannels()
        {
            // Example: channels SMU1 primary, SMU2 secondary and SMU3 constant, all in V mode,
            // give ports SMU1, SMU2 and SMU3, one primary entry, secondary SMU2, one non-dependent
            // bias SMU3 and no pulse entries. Entries are only appended, so a second call adds a
            // second set.
            foreach (MultiChannelIvSweepSmuChannelAssignment smu in ChannelDefinition)
            {
                // Every channel gets a port first, whatever its function, so the port order is the
                // channel order.
                Function.Port.Sequence.Add(new SmuPortSetup { ResDscr = smu.SmuDscr });

                if (MultiChannelIvSweepSmuChannelAssignment.OutputFunction.PrimarySweep.Equals(smu.Function))
                {
                    Function.Sweep.Primary.Sequence.Add(new SmuIvSweepRangeSetup { SmuDscr = smu.SmuDscr });
                }
                else if (MultiChannelIvSweepSmuChannelAssignment.OutputFunction.SecondarySweep.Equals(smu.Function))
                {
                    // There is only one secondary SMU slot, so a later SecondarySweep channel
                    // overwrites the earlier descriptor.
                    Function.Sweep.Secondary.Sweep.SmuDscr = smu.SmuDscr;
                }
                else
                {
                    bool dependent = MultiChannelIvSweepSmuChannelAssignment.OpMode.Common.Equals(smu.Mode);
                    Function.Bias.Sequence.Add(new SmuIvBiasSetup { SmuDscr = smu.SmuDscr, Dependent = dependent });
                }

                // This check is separate from the function check, so a pulsing sweep or bias SMU
                // also gets a pulse entry.
                if (MultiChannelIvSweepSmuChannelAssignment.OpMode.VPulse.Equals(smu.Mode) ||
                    MultiChannelIvSweepSmuChannelAssignment.OpMode.IPulse.Equals(smu.Mode))
                {
                    Function.Pulse.Sequence.Add(new SmuIvPulseChannelSetup { Pulse = { SmuDscr = smu.SmuDscr } });
                }
            }
        }
    }
}
