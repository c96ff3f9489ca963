/*
 * Describes a 3-D frame as an origin plus X, Y and Z axis vectors and converts points and
 * directions between global coordinates and that frame. Points use the origin while directions
 * ignore it. IsValid tests for unit-length, right-handed axes, but no constructor enforces this.
 * Factory methods build frames from a 2-D direction, from three axes to normalize, or from a plane
 * normal. GetTrafoTo derives the translation and rotation that carry this frame onto another, and
 * CoordSys3DComparer compares frames within a tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Landeno.MathTypes
{
        [Serializable()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.Diagnostics.DebuggerDisplay("Origin = {_origin} XAxis = {_xAxis}, YAxis = {_yAxis}, ZAxis = {_zAxis}")]
        public class CoordSys3D : ICoordSys3D, ICloneable
        {
                #region Fields

                private Vector3D _origin;
                private Vector3D _xAxis;
                private Vector3D _yAxis;
                private Vector3D _zAxis;

                #endregion

                #region Properties

                /// <summary>
                /// Liefert ein Koordinatensystem dessen Orgin im Ursprung ist und dessen Achsen parallel zu denen des Weltkoordinatensystems sind.
                /// </summary>
                public static CoordSys3D Default => new();

                #endregion

                #region ICoordSys3D Members


                /// <summary>
                /// The interface members return the same fields as the public properties below,
                /// which also allow setting.
                /// </summary>
                Vector3D ICoordSys3D.Origin => _origin;

                Vector3D ICoordSys3D.XAxis => _xAxis;

                Vector3D ICoordSys3D.YAxis => _yAxis;

                Vector3D ICoordSys3D.ZAxis => _zAxis;

                #endregion


                public Vector3D Origin
                {
                        get { return _origin; }
                        set { _origin = value; }
                }

                /// <summary>
                /// Gets and sets the X-axis
                /// </summary>
                public Vector3D XAxis
                {
                        get { return _xAxis; }
                        set { _xAxis = value; }
                }

                /// <summary>
                /// Gets and sets the Y-axis
                /// </summary>
                public Vector3D YAxis
                {
                        get { return _yAxis; }
                        set { _yAxis = value; }
                }

                /// <summary>
                /// Gets and sets the Z-axis
                /// </summary>
                public Vector3D ZAxis
                {
                        get { return _zAxis; }
                        set { _zAxis = value; }
                }


                #region Constructors

                /// <summary>
                /// Initializes a new standard coordinate system along the world axes with origin at world coordinate(0,0,0)
                /// </summary>
                public CoordSys3D()
                {
                        _origin = Vector3D.Zero;
                        _xAxis = Vector3D.XAxis;
                        _yAxis = Vector3D.YAxis;
                        _zAxis = Vector3D.ZAxis;
                }

                public CoordSys3D(Vector3D origin)
                {
                        _origin = origin;
                        _xAxis = Vector3D.XAxis;
                        _yAxis = Vector3D.YAxis;
                        _zAxis = Vector3D.ZAxis;
                }

                public CoordSys3D(Vector3D origin, Vector3D xaxis, Vector3D yaxis, Vector3D zaxis)
                {
                        _origin = origin;
                        _xAxis = xaxis;
                        _yAxis = yaxis;
                        _zAxis = zaxis;
                }

                public CoordSys3D(Matrix44 matrix)
                {
                        // The origin comes from column 3 and the axes from columns 0, 1 and 2 of
                        // the upper three rows. Row 3 is not read.
                        _origin = new Vector3D(matrix[0, 3], matrix[1, 3], matrix[2, 3]);
                        _xAxis = new Vector3D(matrix[0, 0], matrix[1, 0], matrix[2, 0]);
                        _yAxis = new Vector3D(matrix[0, 1], matrix[1, 1], matrix[2, 1]);
                        _zAxis = new Vector3D(matrix[0, 2], matrix[1, 2], matrix[2, 2]);
                }

                public CoordSys3D(ICoordSys3D other)
                {
                        _origin = new Vector3D(other.Origin);
                        _xAxis = new Vector3D(other.XAxis);
                        _yAxis = new Vector3D(other.YAxis);
                        _zAxis = new Vector3D(other.ZAxis);
                }

                #endregion

                #region Methods

                /// <summary>
                /// Liefert den Punkt pos im Koordinatensystem cs.
                /// </summary>
                /// <param name="pos">Punkt</param>
                public Vector3D GetLocalCoords(Vector3D pos)
                {
                        // Each local coordinate is the scalar * product of the offset from the
                        // origin with one axis. GetLocalDir does the same without subtracting the
                        // origin.
                        Vector3D posrel = pos - _origin;
                        return new Vector3D(posrel * _xAxis, posrel * _yAxis, posrel * _zAxis);
                }

                public Vector3D GetGlobalCoords(Vector3D pos)
                {
                        // Example with origin (1, 0, 0) and axes X (0, 1, 0), Y (-1, 0, 0), Z (0,
                        // 0, 1): local (2, 0, 0) maps to (1, 0, 0) + 2 * (0, 1, 0) = (1, 2, 0).
                        return _origin + pos.X * _xAxis + pos.Y * _yAxis + pos.Z * _zAxis;
                }

                public Vector3D GetLocalDir(Vector3D dir)
                {
                        // No origin term is used, because directions are unaffected by where the
                        // frame sits.
                        return new Vector3D(dir * _xAxis, dir * _yAxis, dir * _zAxis);
                }

                public Vector3D GetGlobalDir(Vector3D dir)
                {
                        // die einzelnen Komponenten des Richtungsvektors mit den Einheitsvektoren des 3D-Koordinatensystems multiplizieren und anschließend alles aufsummieren
                        return dir[0] * _xAxis + dir[1] * _yAxis + dir[2] * _zAxis;

                }
                // returns the translation and rotation matrix to transform the current coordinate system into a new one:
                public void GetTrafoTo(CoordSys3D coordSys, out Vector3D transVec, out RotationMatrix rotMat)
                {
                        // transVec is the target origin minus this origin, in global coordinates.
                        transVec = coordSys.Origin - this.Origin;
                        // we need the rotation from world system to the local system. First set the global coordinate system:
                        var rot = GetRotationToAsMatrix(coordSys);

                        // The asserts check, within 0.00001, that rot carries each axis of this
                        // frame onto the matching axis of coordSys.
                        MathTypesModule.Assert(this, Vector3D.ApproxEqual(rot.MultVec(_xAxis), coordSys.XAxis, 0.00001), "fehlerhafte Rücktransformation");
                        MathTypesModule.Assert(this, Vector3D.ApproxEqual(rot.MultVec(_yAxis), coordSys.YAxis, 0.00001), "fehlerhafte Rücktransformation");
                        MathTypesModule.Assert(this, Vector3D.ApproxEqual(rot.MultVec(_zAxis), coordSys.ZAxis, 0.00001), "fehlerhafte Rücktransformation");

                        // The RotationMatrix is built from the first three columns of rot,
                        // restricted to the upper three rows. The fourth row and column are
                        // dropped.
                        var x = new Vector3D(rot[0, 0], rot[1, 0], rot[2, 0]);
                        var y = new Vector3D(rot[0, 1], rot[1, 1], rot[2, 1]);
                        var z = new Vector3D(rot[0, 2], rot[1, 2], rot[2, 2]);
                        rotMat = new RotationMatrix(x, y, z);
                }

                /// <summary>
                /// mat receives this frame's axes as columns and then Trans is applied. mat2
                /// receives coordSys's axes as columns and multiplies from the left, so the result
                /// depends only on the two frames' axes, not on their origins.
                /// </summary>
                public Matrix44 GetRotationToAsMatrix(CoordSys3D coordSys)
                {

                        var mat = new Matrix44();
                        mat[0, 0] = this._xAxis.X;
                        mat[1, 0] = this._xAxis.Y;
                        mat[2, 0] = this._xAxis.Z;

                        mat[0, 1] = this._yAxis.X;
                        mat[1, 1] = this._yAxis.Y;
                        mat[2, 1] = this._yAxis.Z;

                        mat[0, 2] = this._zAxis.X;
                        mat[1, 2] = this._zAxis.Y;
                        mat[2, 2] = this._zAxis.Z;

                        mat.Trans();

                        var mat2 = new Matrix44();
                        mat2[0, 0] = coordSys.XAxis.X;
                        mat2[1, 0] = coordSys.XAxis.Y;
                        mat2[2, 0] = coordSys.XAxis.Z;

                        mat2[0, 1] = coordSys.YAxis.X;
                        mat2[1, 1] = coordSys.YAxis.Y;
                        mat2[2, 1] = coordSys.YAxis.Z;

                        mat2[0, 2] = coordSys.ZAxis.X;
                        mat2[1, 2] = coordSys.ZAxis.Y;
                        mat2[2, 2] = coordSys.ZAxis.Z;

                        var mat3 = mat2 * mat;

                        return new Matrix44(mat3);
                }

                public Vector3D GetRotAnglesXYZ()
                {
                        // Both angle methods hand the three axes to RotationMatrix and pack its
                        // three output angles, in order, into a Vector3D.
                        var R = new RotationMatrix(_xAxis, _yAxis, _zAxis);
                        double angle1, angle2, angle3;
                        R.GetRotAnglesXYZ(out angle1, out angle2, out angle3);
                        return new Vector3D(angle1, angle2, angle3);
                }

                public Vector3D GetRotAnglesZRXRY()
                {
                        var R = new RotationMatrix(_xAxis, _yAxis, _zAxis);
                        double angle1, angle2, angle3;
                        R.GetRotAnglesZRXRY(out angle1, out angle2, out angle3);
                        return new Vector3D(angle1, angle2, angle3);
                }

                public static bool ApproxEqual(ICoordSys3D coordSys1, ICoordSys3D coordSys2, double eps)
                {
                        // All four vectors must match within eps. The && chain stops at the first
                        // mismatch.
                        return Vector3D.ApproxEqual(coordSys1.Origin, coordSys2.Origin, eps) &&
                                         Vector3D.ApproxEqual(coordSys1.XAxis, coordSys2.XAxis, eps) &&
                                         Vector3D.ApproxEqual(coordSys1.YAxis, coordSys2.YAxis, eps) &&
                                         Vector3D.ApproxEqual(coordSys1.ZAxis, coordSys2.ZAxis, eps);
                }

                /// <summary>
                /// Überprüft alle Eigenschaften eines CoordSys3D. und gibt true ueruck falls alle Eigenschaften erfüllt sind, ansonsten false
                /// </summary>
                public static bool IsValid(ICoordSys3D coordSys)
                {

                        // Alle drei Achsen müssen die Länge 1 haben
                        if (!Vector3D.ApproxEqual(new Vector3D(coordSys.XAxis.GetLength(), coordSys.YAxis.GetLength(), coordSys.ZAxis.GetLength()), new Vector3D(1, 1, 1), 0.0001))
                                return false;

                        // die drei Achsen müssen ein Rechtssystem bilden, d.h. XAxis x YAxis = ZAxis
                        return Vector3D.ApproxEqual(Vector3D.CrossProduct(coordSys.XAxis, coordSys.YAxis), coordSys.ZAxis, 0.0001);
                }


                #endregion

                #region ICloneable Members

                public object Clone() => new CoordSys3D(_origin, _xAxis, _yAxis, _zAxis);

                #endregion

                #region Factory Methods

                public static CoordSys3D FromPointAndDirection2D(Vector2D origin, Vector2D xAxis)
                {
                        // The 2-D X axis is normalized before use. The Y axis is that X axis
                        // turned a quarter turn counterclockwise in the XY plane, and Z is fixed
                        // to +Z. For example, xAxis (3, 0) becomes (1, 0) with Y axis (0, 1, 0).
                        // Origin and X axis reach 3-D through Vector2D's explicit conversions.
                        xAxis.Normalize();
                        var yAxis = new Vector3D(-xAxis.Y, xAxis.X, 0);
                        var zAxis = new Vector3D(0, 0, 1);
                        return new CoordSys3D((Vector3D)origin, (Vector3D)xAxis, yAxis, zAxis);
                }

                public static CoordSys3D CreateNormalized(Vector3D position, Vector3D xAxis, Vector3D yAxis, Vector3D zAxis)
                {
                        // Each axis is normalized on its own and the axes are not made
                        // perpendicular, so IsValid can still fail on the result.
                        xAxis.Normalize();
                        yAxis.Normalize();
                        zAxis.Normalize();
                        return new CoordSys3D(position, xAxis, yAxis, zAxis);
                }

                public static CoordSys3D CreateCoordinateSystem(Vector3D origin, Vector3D normal)
                {
                        normal.Normalize();
                        Vector3D xAxis;
                        // For a normal within 0.00001 of ±Z, the horizontal perpendicular (-Y, X,
                        // 0) would be near zero length. In that case X is taken as the world X
                        // axis and the normal is snapped to exactly ±Z.
                        if (Vector3D.ApproxEqual(normal, Vector3D.ZAxis, 0.00001))
                        {
                                xAxis = Vector3D.XAxis;
                                normal = Vector3D.ZAxis;
                        }
                        else if (Vector3D.ApproxEqual(normal, -Vector3D.ZAxis, 0.00001))
                        {
                                xAxis = Vector3D.XAxis;
                                normal = -Vector3D.ZAxis;
                        }
                        else
                        {
                                // (-normal.Y, normal.X, 0) is horizontal and perpendicular to the
                                // normal. For example, normal (1, 0, 0) gives X axis (0, 1, 0).
                                xAxis = new Vector3D(-normal.Y, normal.X, 0);
                        }
                        // The Y axis comes from the % operator of normal and X axis, computed
                        // before X is normalized. Both are normalized afterwards.
                        var yAxis = normal % xAxis;
                        xAxis.Normalize();
                        yAxis.Normalize();
                        return new CoordSys3D(origin, xAxis, yAxis, normal);
                }

                public CoordSys3D GetNormalised()
                {
                        // Builds a new frame from GetNormalized of each axis. The origin is passed
                        // unchanged.
                        return new CoordSys3D(_origin, _xAxis.GetNormalized(), _yAxis.GetNormalized(), _zAxis.GetNormalized());
                }

                public bool IsNormalized()
                {
                        return _xAxis.IsNormalized() && _yAxis.IsNormalized() && _zAxis.IsNormalized();
                }

                #endregion


        }

        public struct CoordSys3DComparer : IEqualityComparer<ICoordSys3D>
        {
                /// <summary>
                /// Starts at 0, the struct default, unless set.
                /// </summary>
                public double Tolerance { get; set; }

                #region IEqualityComparer<CoordSys3D> Members

                /// <summary>
                /// Applies the same four checks as CoordSys3D.ApproxEqual, using Tolerance as eps.
                /// </summary>
                public bool Equals(ICoordSys3D x, ICoordSys3D y) => Vector3D.ApproxEqual(x.Origin, y.Origin, Tolerance) &&
                                                                        Vector3D.ApproxEqual(x.XAxis, y.XAxis, Tolerance) &&
                                                                        Vector3D.ApproxEqual(x.YAxis, y.YAxis, Tolerance) &&
                                                                        Vector3D.ApproxEqual(x.ZAxis, y.ZAxis, Tolerance);

                /// <summary>
                /// Every frame hashes to 0, so hashing collections put all frames in one bucket and
                /// decide by Equals. This keeps the hash consistent with a tolerance-based Equals,
                /// which a hash of the exact coordinates would not be.
                /// </summary>
                public int GetHashCode(ICoordSys3D obj) => 0;

                #endregion
        }
}
