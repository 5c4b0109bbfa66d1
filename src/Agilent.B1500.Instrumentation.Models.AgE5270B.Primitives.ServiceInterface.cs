/*
 * Gives E5270B SMUs their own descriptor type. Parse only calls the constructor with the given
 * name, such as "SMU3".
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives.ServiceInterface
{
    public class SmuDescriptor : Descriptor, ISmuDescriptor
    {
        public SmuDescriptor(string name) : base(name) { }

        public static SmuDescriptor Parse(string name)
        {
            return new SmuDescriptor(name);
        }
    }
}
