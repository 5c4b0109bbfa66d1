/*
 * Turns a tracer test setup into a primitive test setup when it is an IV setup, passing it to a
 * transcriber built from the options stored at construction.
 */
using Agilent.B1500.Test.Methods.TracerTest;

namespace Agilent.B1500.Test.Products.Transformation
{
    public class IvTracerTestSetupTransformer : ITracerTestSetupTransformer
    {
        /// <summary>
        /// Explicit interface implementation, so it is callable only through an
        /// ITracerTestSetupTransformer reference.
        /// </summary>
        Agilent.B1500.Test.Methods.PrimitiveTest.PrimitiveTestSetup ITracerTestSetupTransformer.Transform(Agilent.B1500.Test.Methods.TracerTest.TracerTestSetup setup)
        {
            var ivSetup = setup as Agilent.B1500.Test.Methods.TracerTest.IvTracerTestSetup;
            if (ivSetup != null)
            {
                return new IvTracerTestSetupTranscriber(option).Transcribe(ivSetup);
            }
            
            // Reached for other setup kinds and for a null setup, since `as` yields null for both.
            return null;
        }

        #region private

        Agilent.B1500.Test.Methods.TracerTest.ServiceInterface.ITracerTestOptions option;
        /// <summary>
        /// A new transcriber is created on each Transform call, and each one gets these same
        /// options.
        /// </summary>
        public IvTracerTestSetupTransformer(Agilent.B1500.Test.Methods.TracerTest.ServiceInterface.ITracerTestOptions option)
        {        
            this.option = option;
        }

        #endregion
    }

    
}
