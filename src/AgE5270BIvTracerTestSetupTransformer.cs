/*
 * Converts a tracer test setup into a primitive test setup. It accepts only the AgE5270B IV tracer
 * setup, and on each call it passes that setup to a new transcriber built with the options held
 * since construction.
 */
using Agilent.B1500.Test.Methods.PrimitiveTest;
using Agilent.B1500.Test.Methods.TracerTest;
using Agilent.B1500.Test.Methods.TracerTest.ServiceInterface;
using Agilent.B1500.Test.Methods.TracerTest.AgE5270B;
using IvTracerTestSetup = Agilent.B1500.Test.Methods.TracerTest.AgE5270B.IvTracerTestSetup;

namespace Agilent.B1500.Test.Products.Transformation
{
    public class AgE5270BIvTracerTestSetupTransformer : ITracerTestSetupTransformer
    {
        private ITracerTestOptions option;
        public AgE5270BIvTracerTestSetupTransformer(ITracerTestOptions option)
        {
            this.option = option;
        }

        PrimitiveTestSetup ITracerTestSetupTransformer.Transform(TracerTestSetup setup)
        {
            PrimitiveTestSetup transcription = null;
            // The as cast yields null for any other setup type or for a null setup, so Transform
            // then returns null instead of throwing.
            IvTracerTestSetup ivSetup = setup as IvTracerTestSetup;
            if (ivSetup != null)
            {
                transcription = new AgE5270BIvTracerTestSetupTranscriber(option).Transcribe(ivSetup);
            }
            return transcription;
        }
    }
}
