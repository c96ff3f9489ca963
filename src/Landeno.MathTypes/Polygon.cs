using System;
using System.Collections.Generic;
using System.Linq;

namespace Landeno.MathTypes
{
    /// <summary>
    /// Ein Polygon mit einer Peripherieline und null oder mehr Innenlinien.
    /// Die Typparameter geben die Vektor-Art an.
    /// </summary>
    /// <typeparam name="T">Die Art der Vektoren</typeparam>
    public class Polygon<T>: IPolygon<T> where T:IVector
    {
        /// <summary>
        /// All point reads go through this wrapper. For wrapped polygons, the OuterLoop and
        /// InnerLoops lists stay empty and unused.
        /// </summary>
        protected LoopWrapper Wrapper;
        
        /// <summary>
        /// Umkranzungsline, hat die Reihenfolge im einem rechtsdrehenden Koordinatensystem
        /// damit die Fläche nach oben zeigt.
        /// </summary>
        public readonly List<T> OuterLoop = [];

        /// <summary>
        /// Eine Liste (vmtl. Fläche) an Linien, deren Bereich im zugehörigen Polygon nicht gelten soll.
        /// except für z.B. Fenter in einer Mauer.
        /// </summary>
        public readonly List<List<T>> InnerLoops = [];

        public Polygon()
        {
            // The lambdas return the live lists, so later edits to OuterLoop and InnerLoops are
            // visible through OuterPoints and InnerPoints.
            Wrapper = new LoopWrapper(
                () => OuterLoop,
                () => InnerLoops);
        }

        public Polygon(IEnumerable<T> outerLoop)
            :this(outerLoop, Enumerable.Empty<IEnumerable<T>>())
        {
        }

        public Polygon(
            IEnumerable<T> outerLoop,
            IEnumerable<IEnumerable<T>>? innerLoops)
        {
            OuterLoop.AddRange(outerLoop);
            // Each cut-out is copied into its own list; a null innerLoops gives none.
            InnerLoops.AddRange(innerLoops?.Select(loop => loop.ToList()) ?? []);
            Wrapper = new LoopWrapper(
                () => OuterLoop,
                () => InnerLoops);
        }

        public Polygon(LoopWrapper loopWrapper)
        {
            Wrapper = loopWrapper;
        }

        /// <summary>
        /// Umschließt ein Polygon, dessen OuterPoints von der angegebenen
        /// Funktion zurückgegeben werden.
        /// </summary>
        public static TPoly Wrap<TPoly>(
            Func<IEnumerable<T>> outerLoopFunc) where TPoly: Polygon<T>, new()
        {
            MathTypesModule.Assert(typeof(Polygon<T>), outerLoopFunc != null);
            // Wrapper is protected, but the object initializer can set it because the code runs
            // inside Polygon<T>.
            return new TPoly
            {
                Wrapper = new LoopWrapper(outerLoopFunc, Enumerable.Empty<IEnumerable<T>>)
            };
        }

        /// <summary>
        /// Umschließt ein Polygon, dessen OuterPoints und InnerPoints 
        /// von den angegebenen Funktionen zurückgegeben werden. 
        /// Die Inner-Funktion muss eine Liste an Listen von T
        /// zurückgeben.
        /// </summary>
        public static TPoly Wrap<TPoly>(
            Func<IEnumerable<T>> outerLoopFunc,
            Func<IEnumerable<IEnumerable<T>>> innerLoopsFunc)
            where TPoly: Polygon<T>,
            new()
        {
            MathTypesModule.Assert(typeof(Polygon<T>), outerLoopFunc != null);
            MathTypesModule.Assert(typeof(Polygon<T>), innerLoopsFunc != null);
            return new TPoly
            {
                Wrapper = new LoopWrapper(outerLoopFunc, innerLoopsFunc)
            };
        }

        /// <summary>
        /// For wrapped polygons, this calls the function on every access.
        /// </summary>
        public IEnumerable<T> OuterPoints => Wrapper.OuterPoints;

        public IEnumerable<IEnumerable<T>> InnerPoints => Wrapper.InnerPoints;


        /// <summary>
        /// Umschließt eine OuterLoop- und mehrere InnerLoop-Funktionen
        /// und gibt diese jeweils wieder zurück.
        /// </summary>
        public class LoopWrapper
        {
            private readonly Func<IEnumerable<T>> _outerLoopFunc;
            private readonly Func<IEnumerable<IEnumerable<T>>> _innerLoopsFunc;


            internal LoopWrapper(
                Func<IEnumerable<T>> outerLoopFunc,
                Func<IEnumerable<IEnumerable<T>>> innerLoopsFunc)
            {
                _outerLoopFunc = outerLoopFunc;
                _innerLoopsFunc = innerLoopsFunc;
                MathTypesModule.Assert(this, _outerLoopFunc != null);
                MathTypesModule.Assert(this, _innerLoopsFunc != null);
            }

            public IEnumerable<T> OuterPoints => _outerLoopFunc.Invoke();

            public IEnumerable<IEnumerable<T>> InnerPoints => _innerLoopsFunc.Invoke();
        }
    }
}
