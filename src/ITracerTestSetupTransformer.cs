using Agilent.B1500.Test.Methods.PrimitiveTest;
using Agilent.B1500.Test.Methods.TracerTest;

namespace Agilent.B1500.Test.Products.Transformation
{
    /// <summary>
    /// 測定セットアップ自動変換機能のインテグレーターを提供します。
    /// </summary>
    public interface ITracerTestSetupTransformer
    {
        /// <summary>
        /// 測定セットアップを変換します。
        /// </summary>
        /// <param name="setup">ユーザからのセットアップリスト。</param>
        /// <returns>実際の測定に使用するセットアップリスト。</returns>
        PrimitiveTestSetup Transform(TracerTestSetup setup);
    }
}
