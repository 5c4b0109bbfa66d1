using Agilent.B1500.Test.Methods.PrimitiveTest;
using Agilent.B1500.Test.Methods.PrimitiveTest.ServiceInterface;
using Agilent.B1500.Test.Methods.ServiceInterface;
using Agilent.B1500.Test.Methods.TracerTest;
using Agilent.B1500.Test.Methods.TracerTest.ServiceInterface;
using System;

namespace Agilent.B1500.Test.Products.Transformation
{
    /// <summary>
    /// 測定セットアップ自動変換機能のインテグレーターを提供します。
    /// </summary>
    public class TracerTestSetupTransformer : ITracerTestSetupTransformer
    {
        ITracerTestOptions option;
        /// <summary>
        /// 測定セットアップ自動変換機能のインテグレーターを構築します。
        /// </summary>
        /// <param name="option">
        /// 測定セットアップ自動変換機能のオプションパラメータ。
        /// </param>
        public TracerTestSetupTransformer(ITracerTestOptions option)
        {
            this.option = option;
        }

        #region ITracerTestSetupTransformer メンバ

        /// <see cref="ITracerTestSetupTransformer.Transform"/>
        public PrimitiveTestSetup Transform(TracerTestSetup setup)
        {
            // Converters are tried in the fixed order built below; the first non-null result wins,
            // so a converter earlier in the list hides any later one that could also handle the
            // same setup.
            foreach (var i in PredicateApplicableConversion(option))
            {
                var r = i.Transform(setup);
                if(r != null)
                {
                    return r;
                }
            }
            // Null means no converter accepted the setup; callers must handle it, since nothing is
            // thrown here.
            return null;
        }

        #endregion

        /// <summary>
        /// 変換器試行順序。
        /// </summary>
        static ITracerTestSetupTransformer[] PredicateApplicableConversion(ITracerTestOptions option)
        {
            // A fresh array and fresh converters are built on every call, each given the same
            // options object.
            return new ITracerTestSetupTransformer[]
            {
                // 汎用的な IV セットアップで良ければまず作る。
                new IvTracerTestSetupTransformer(option)
                // 次に、5270 のセットアップ。
                , new AgE5270BIvTracerTestSetupTransformer(option)
                // 次に、2900 のセットアップ。
                , new AgB2900AIvTracerTestSetupTransformer(option)
            };
        }
    }

    /// <summary>
    /// 型安全な関数群を提供します。
    /// </summary>
    /// <remarks>
    /// C# の制限により、dynamic type に対して、Cast や Clone が呼び出せないため、
    /// 呼んでも安全過ぎる関数を作って代用する。
    /// </remarks>
    class Typesafe
    {
        /// <summary>
        /// x を安全にキャストします。
        /// </summary>
        /// <typeparam name="T">x が変換可能な型。</typeparam>
        /// <param name="x">T に cast したいオブジェクト。</param>
        /// <returns>キャストできる型は返却値として返されます。</returns>
        public static T Cast<T>(T x)
        {
            // Identity function whose only effect is that the argument must convert to T at
            // compile time, so a dynamic value can be pinned to a static type.
            return x;
        }

        /// <summary>
        /// 型安全にクローンを作ります。
        /// </summary>
        /// <typeparam name="T">ICloneable を継承しているなにか。</typeparam>
        /// <param name="x">Clone を呼び出し可能なオブジェクト。</param>
        /// <returns>クローンな何か</returns>
        public static T Clone<T>(T x) where T : ICloneable
        {
            // Clone returns object, so this cast throws InvalidCastException if an implementation
            // returns a different type.
            return (T)x.Clone();
        }

        /// <summary>
        /// オブジェクトが null でないことを確認し、オブジェクトを返却します。
        /// </summary>
        /// <typeparam name="T">チェックしたい型。</typeparam>
        /// <param name="x">null でないことを確認したいオブジェクト。</param>
        /// <returns>null でないオブジェクト。</returns>
        public static T ThrowForNull<T>(T x)
        {
            // For a value type T this test is always false, so only reference and nullable types
            // can throw.
            if (x == null)
            {
                throw new ArgumentNullException();
            }

            return x;
        }
    }
}
