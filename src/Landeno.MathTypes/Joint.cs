/*
 * Declares enums for picking one of three axes and one of the six orders of X, Y and Z.
 */
namespace Landeno.MathTypes
{
    public enum RotationAxis
    {
        xAxis = 0,
        yAxis = 1,
        zAxis = 2
    }

    public enum JointRotationOrder
    {
        XYZ,
        XZY,
        YXZ,
        YZX,
        ZXY,
        ZYX
    }
}
