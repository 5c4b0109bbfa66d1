/*
 * Gives B1500A SMUs their own descriptor type. Parse only calls the constructor with the given
 * name, such as "SMU1".
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.AgB1500A.Primitives.ServiceInterface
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
