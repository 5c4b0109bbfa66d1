/*
 * Converts a tracer test setup into a primitive test setup, handing only the AgB2900A IV kind to a
 * transcriber built with the stored options.
 */
using Agilent.B1500.Test.Methods.PrimitiveTest;
using Agilent.B1500.Test.Methods.TracerTest;
using Agilent.B1500.Test.Methods.TracerTest.AgB2900A;
using IvTracerTestSetup = Agilent.B1500.Test.Methods.TracerTest.AgB2900A.IvTracerTestSetup;
using Agilent.B1500.Test.Methods.TracerTest.ServiceInterface;

namespace Agilent.B1500.Test.Products.Transformation
{
    public class AgB2900AIvTracerTestSetupTransformer : ITracerTestSetupTransformer
    {
        /// <summary>
        /// Kept from construction and handed to each new transcriber.
        /// </summary>
        private ITracerTestOptions option;

        public AgB2900AIvTracerTestSetupTransformer(ITracerTestOptions option)
        {
            this.option = option;
        }

        #region ITracerTestSetupTransformer Members

        PrimitiveTestSetup ITracerTestSetupTransformer.Transform(TracerTestSetup setup)
        {
            // The as-cast yields null for a null setup or any other setup kind, so those return
            // null.
            if (setup as IvTracerTestSetup != null)
            {
                // A fresh transcriber is built on every call, so calls share no state beyond the
                // options.
                return (new AgB2900AIvTracerTestSetupTranscriber(option)).Transcribe(setup as IvTracerTestSetup);
            }
            else
            {
                return null;
            }
        }

        #endregion ITracerTestSetupTransformer Members
    }
}
