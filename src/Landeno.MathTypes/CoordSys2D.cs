/*
 * Holds a 2-D frame as an origin and two axis vectors. It maps local coordinates into the global
 * plane by adding the axis-weighted coordinates to the origin. Axes are stored as passed, with no
 * normalization or perpendicularity check. The parameterless constructor and Default give the
 * world frame.
 */
using System;

namespace Landeno.MathTypes
{
        [Serializable()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.Diagnostics.DebuggerDisplay("Origin = {_origin} XAxis = {_xAxis}, YAxis = {_yAxis}")]
        public class CoordSys2D : ICoordSys2D, ICloneable
        {
                #region Fields

                private Vector2D _origin;
                private Vector2D _xAxis;
                private Vector2D _yAxis;

                #endregion

                #region Properties

                /// <summary>
                /// Each read builds a new instance, so changing the returned frame never affects
                /// later Default reads.
                /// </summary>
                public static CoordSys2D Default => new();

                #endregion

                #region Constructors

                public CoordSys2D()
                {
                        _origin = Vector2D.Zero;
                        _xAxis = Vector2D.XAxis;
                        _yAxis = Vector2D.YAxis;
                }

                /// <summary>
                /// Only the origin is moved. The axes stay parallel to the world axes.
                /// </summary>
                public CoordSys2D(Vector2D origin)
                {
                        _origin = origin;
                        _xAxis = Vector2D.XAxis;
                        _yAxis = Vector2D.YAxis;
                }

                public CoordSys2D(Vector2D origin, Vector2D xaxis, Vector2D yaxis)
                {
                        _origin = origin;
                        _xAxis = xaxis;
                        _yAxis = yaxis;
                }

                public CoordSys2D(ICoordSys2D other)
                {
                        _origin = new Vector2D(other.Origin);
                        _xAxis = new Vector2D(other.XAxis);
                        _yAxis = new Vector2D(other.YAxis);
                }

                #endregion

                #region Methods

                public Vector2D Origin
                {
                        get { return _origin; }
                        set { _origin = value; }
                }

                public Vector2D XAxis
                {
                        get { return _xAxis; }
                        set { _xAxis = value; }
                }

                public Vector2D YAxis
                {
                        get { return _yAxis; }
                        set { _yAxis = value; }
                }

                /// <summary>
                /// Example: origin (1, 2), X axis (0, 1), Y axis (-1, 0) and pos (3, 0) give (1, 2)
                /// + 3 * (0, 1) = (1, 5).
                /// </summary>
                public Vector2D GetGlobalCoords(Vector2D pos) => _origin + pos.X * _xAxis + pos.Y * _yAxis;

                #endregion

                #region ICloneable Members

                public object Clone()
                {
                        // The new frame is built from the current field values through the
                        // three-vector constructor.
                        return new CoordSys2D(_origin, _xAxis, _yAxis);
                }
                #endregion


        }
}
