// Sustituto (stand-in) de la API .NET de AutoCAD: espacio de nombres Autodesk.AutoCAD.Geometry.
// No es AutoCAD: solo reproduce, con matemática real en doble precisión, los miembros que usa el plug-in.
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Tolerance
    {
        private readonly double _equalVector;
        private readonly double _equalPoint;

        public Tolerance(double equalVector, double equalPoint)
        {
            _equalVector = equalVector;
            _equalPoint = equalPoint;
        }

        public double EqualVector { get { return _equalVector; } }
        public double EqualPoint { get { return _equalPoint; } }

        public static Tolerance Global { get { return new Tolerance(1e-10, 1e-10); } }
    }

    public struct Point2d
    {
        private readonly double _x;
        private readonly double _y;

        public Point2d(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public double X { get { return _x; } }
        public double Y { get { return _y; } }
    }

    public struct Vector2d
    {
        private readonly double _x;
        private readonly double _y;

        public Vector2d(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public double X { get { return _x; } }
        public double Y { get { return _y; } }
    }

    public struct Point3d
    {
        private readonly double _x;
        private readonly double _y;
        private readonly double _z;

        public Point3d(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        public double X { get { return _x; } }
        public double Y { get { return _y; } }
        public double Z { get { return _z; } }

        public static Point3d Origin { get { return new Point3d(0.0, 0.0, 0.0); } }

        public Point3d Add(Vector3d v)
        {
            return new Point3d(_x + v.X, _y + v.Y, _z + v.Z);
        }

        public static Point3d operator +(Point3d p, Vector3d v)
        {
            return p.Add(v);
        }

        public static Vector3d operator -(Point3d a, Point3d b)
        {
            return new Vector3d(a._x - b._x, a._y - b._y, a._z - b._z);
        }

        public Vector3d GetVectorTo(Point3d p)
        {
            return p - this;
        }

        public Vector3d GetAsVector()
        {
            return new Vector3d(_x, _y, _z);
        }

        public double DistanceTo(Point3d p)
        {
            return (p - this).Length;
        }

        public bool IsEqualTo(Point3d p, Tolerance tol)
        {
            return DistanceTo(p) <= tol.EqualPoint;
        }

        // Transformación afín completa (w = 1).
        public Point3d TransformBy(Matrix3d m)
        {
            double[,] a = m.Data;
            return new Point3d(
                a[0, 0] * _x + a[0, 1] * _y + a[0, 2] * _z + a[0, 3],
                a[1, 0] * _x + a[1, 1] * _y + a[1, 2] * _z + a[1, 3],
                a[2, 0] * _x + a[2, 1] * _y + a[2, 2] * _z + a[2, 3]);
        }

        // Intersección de la recta (punto, dirección) con el plano; si es paralela, el punto sin cambios.
        public Point3d Project(Plane plane, Vector3d direction)
        {
            Vector3d n = plane.UnitNormal;
            double nd = n.DotProduct(direction);
            if (Math.Abs(nd) < 1e-12)
            {
                return this;
            }
            double t = n.DotProduct(plane.PointOnPlane - this) / nd;
            return this + direction * t;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", _x, _y, _z);
        }
    }

    public struct Vector3d
    {
        private readonly double _x;
        private readonly double _y;
        private readonly double _z;

        public Vector3d(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        public double X { get { return _x; } }
        public double Y { get { return _y; } }
        public double Z { get { return _z; } }

        public double Length
        {
            get { return Math.Sqrt(_x * _x + _y * _y + _z * _z); }
        }

        public Vector3d GetNormal()
        {
            double len = Length;
            if (len == 0.0)
            {
                return this;
            }
            return new Vector3d(_x / len, _y / len, _z / len);
        }

        public Vector3d CrossProduct(Vector3d v)
        {
            return new Vector3d(
                _y * v._z - _z * v._y,
                _z * v._x - _x * v._z,
                _x * v._y - _y * v._x);
        }

        public double DotProduct(Vector3d v)
        {
            return _x * v._x + _y * v._y + _z * v._z;
        }

        public bool IsZeroLength()
        {
            return IsZeroLength(Tolerance.Global);
        }

        public bool IsZeroLength(Tolerance tol)
        {
            return Length <= tol.EqualVector;
        }

        public bool IsParallelTo(Vector3d v, Tolerance tol)
        {
            if (IsZeroLength(tol) || v.IsZeroLength(tol))
            {
                return false;
            }
            return GetNormal().CrossProduct(v.GetNormal()).Length <= tol.EqualVector;
        }

        public Vector3d DivideBy(double d)
        {
            return new Vector3d(_x / d, _y / d, _z / d);
        }

        public Vector3d MultiplyBy(double d)
        {
            return new Vector3d(_x * d, _y * d, _z * d);
        }

        public static Vector3d operator *(Vector3d v, double d)
        {
            return v.MultiplyBy(d);
        }

        public static bool operator ==(Vector3d a, Vector3d b)
        {
            return a._x == b._x && a._y == b._y && a._z == b._z;
        }

        public static bool operator !=(Vector3d a, Vector3d b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3d && this == (Vector3d)obj;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int h = _x.GetHashCode();
                h = h * 397 ^ _y.GetHashCode();
                h = h * 397 ^ _z.GetHashCode();
                return h;
            }
        }

        // Solo la parte lineal (sin traslación).
        public Vector3d TransformBy(Matrix3d m)
        {
            double[,] a = m.Data;
            return new Vector3d(
                a[0, 0] * _x + a[0, 1] * _y + a[0, 2] * _z,
                a[1, 0] * _x + a[1, 1] * _y + a[1, 2] * _z,
                a[2, 0] * _x + a[2, 1] * _y + a[2, 2] * _z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", _x, _y, _z);
        }
    }

    public class Point3dCollection : Collection<Point3d>
    {
        public Point3dCollection()
        {
        }
    }

    public class Point2dCollection : Collection<Point2d>
    {
        public Point2dCollection()
        {
        }
    }

    public struct CoordinateSystem3d
    {
        private readonly Point3d _origin;
        private readonly Vector3d _xAxis;
        private readonly Vector3d _yAxis;
        private readonly Vector3d _zAxis;

        public CoordinateSystem3d(Point3d origin, Vector3d xAxis, Vector3d yAxis, Vector3d zAxis)
        {
            _origin = origin;
            _xAxis = xAxis;
            _yAxis = yAxis;
            _zAxis = zAxis;
        }

        public Point3d Origin { get { return _origin; } }
        public Vector3d Xaxis { get { return _xAxis; } }
        public Vector3d Yaxis { get { return _yAxis; } }
        public Vector3d Zaxis { get { return _zAxis; } }
    }

    public class Plane
    {
        // Punto del plano y normal unitaria (los lee Point3d.Project).
        internal readonly Point3d PointOnPlane;
        internal readonly Vector3d UnitNormal;

        public Plane(Point3d origin, Vector3d normal)
        {
            PointOnPlane = origin;
            UnitNormal = normal.GetNormal();
        }

        public Plane(Point3d origin, Vector3d uAxis, Vector3d vAxis)
        {
            PointOnPlane = origin;
            UnitNormal = uAxis.CrossProduct(vAxis).GetNormal();
        }
    }

    public struct Matrix3d
    {
        private static readonly double[,] IdentityData = NewIdentity();

        // 4x4 por filas: la columna j del bloque 3x3 es la imagen del eje j; la última columna es la traslación.
        private readonly double[,] _m;

        private Matrix3d(double[,] m)
        {
            _m = m;
        }

        // Un default(Matrix3d) (array nulo) se comporta como la identidad. No se debe modificar.
        internal double[,] Data
        {
            // A default Matrix3d in AutoCAD holds all zeros, but in this stub it reads as the
            // identity.
            get { return _m ?? IdentityData; }
        }

        private static double[,] NewIdentity()
        {
            double[,] a = new double[4, 4];
            for (int i = 0; i < 4; i++)
            {
                a[i, i] = 1.0;
            }
            return a;
        }

        // Matriz con los ejes como columnas y el origen como traslación.
        private static double[,] FromAxes(Point3d o, Vector3d x, Vector3d y, Vector3d z)
        {
            double[,] a = NewIdentity();
            a[0, 0] = x.X; a[0, 1] = y.X; a[0, 2] = z.X; a[0, 3] = o.X;
            a[1, 0] = x.Y; a[1, 1] = y.Y; a[1, 2] = z.Y; a[1, 3] = o.Y;
            a[2, 0] = x.Z; a[2, 1] = y.Z; a[2, 2] = z.Z; a[2, 3] = o.Z;
            return a;
        }

        public static Matrix3d Identity
        {
            get { return new Matrix3d(NewIdentity()); }
        }

        // Rotación (regla de la mano derecha) alrededor del eje que pasa por center; fórmula de Rodrigues.
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d k = axis.GetNormal();
            double c = Math.Cos(angle);
            double s = Math.Sin(angle);
            double t = 1.0 - c;
            double x = k.X, y = k.Y, z = k.Z;
            double[,] a = NewIdentity();
            a[0, 0] = c + t * x * x;     a[0, 1] = t * x * y - s * z; a[0, 2] = t * x * z + s * y;
            a[1, 0] = t * x * y + s * z; a[1, 1] = c + t * y * y;     a[1, 2] = t * y * z - s * x;
            a[2, 0] = t * x * z - s * y; a[2, 1] = t * y * z + s * x; a[2, 2] = c + t * z * z;
            // Traslación = center - R * center, para que el centro quede fijo.
            for (int i = 0; i < 3; i++)
            {
                a[i, 3] = (i == 0 ? center.X : i == 1 ? center.Y : center.Z)
                    - (a[i, 0] * center.X + a[i, 1] * center.Y + a[i, 2] * center.Z);
            }
            return new Matrix3d(a);
        }

        public static Matrix3d Displacement(Vector3d v)
        {
            double[,] a = NewIdentity();
            a[0, 3] = v.X;
            a[1, 3] = v.Y;
            a[2, 3] = v.Z;
            return new Matrix3d(a);
        }

        public static Matrix3d AlignCoordinateSystem(
            Point3d fromOrigin, Vector3d fromXAxis, Vector3d fromYAxis, Vector3d fromZAxis,
            Point3d toOrigin, Vector3d toXAxis, Vector3d toYAxis, Vector3d toZAxis)
        {
            Matrix3d from = new Matrix3d(FromAxes(fromOrigin, fromXAxis, fromYAxis, fromZAxis));
            Matrix3d to = new Matrix3d(FromAxes(toOrigin, toXAxis, toYAxis, toZAxis));
            return to * from.Inverse();
        }

        // Regla del eje arbitrario de AutoCAD.
        public static Matrix3d PlaneToWorld(Vector3d normal)
        {
            Vector3d n = normal.GetNormal();
            Vector3d ax;
            if (Math.Abs(n.X) < 1.0 / 64.0 && Math.Abs(n.Y) < 1.0 / 64.0)
            {
                ax = new Vector3d(0.0, 1.0, 0.0).CrossProduct(n);
            }
            else
            {
                ax = new Vector3d(0.0, 0.0, 1.0).CrossProduct(n);
            }
            ax = ax.GetNormal();
            Vector3d ay = n.CrossProduct(ax).GetNormal();
            return new Matrix3d(FromAxes(Point3d.Origin, ax, ay, n));
        }

        // Inversa general 4x4 por Gauss-Jordan con pivoteo parcial.
        public Matrix3d Inverse()
        {
            double[,] a = (double[,])Data.Clone();
            double[,] inv = NewIdentity();
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < 4; r++)
                {
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                    {
                        pivot = r;
                    }
                }
                if (a[pivot, col] == 0.0)
                {
                    throw new InvalidOperationException("Matrix3d is singular.");
                }
                if (pivot != col)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        double tmp = a[col, j]; a[col, j] = a[pivot, j]; a[pivot, j] = tmp;
                        tmp = inv[col, j]; inv[col, j] = inv[pivot, j]; inv[pivot, j] = tmp;
                    }
                }
                double p = a[col, col];
                for (int j = 0; j < 4; j++)
                {
                    a[col, j] /= p;
                    inv[col, j] /= p;
                }
                for (int r = 0; r < 4; r++)
                {
                    if (r == col)
                    {
                        continue;
                    }
                    double f = a[r, col];
                    if (f == 0.0)
                    {
                        continue;
                    }
                    for (int j = 0; j < 4; j++)
                    {
                        a[r, j] -= f * a[col, j];
                        inv[r, j] -= f * inv[col, j];
                    }
                }
            }
            return new Matrix3d(inv);
        }

        // a * b aplica primero b y luego a.
        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[,] x = a.Data;
            double[,] y = b.Data;
            double[,] r = new double[4, 4];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    double sum = 0.0;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += x[i, k] * y[k, j];
                    }
                    r[i, j] = sum;
                }
            }
            return new Matrix3d(r);
        }

        public CoordinateSystem3d CoordinateSystem3d
        {
            get
            {
                double[,] a = Data;
                return new CoordinateSystem3d(
                    new Point3d(a[0, 3], a[1, 3], a[2, 3]),
                    new Vector3d(a[0, 0], a[1, 0], a[2, 0]),
                    new Vector3d(a[0, 1], a[1, 1], a[2, 1]),
                    new Vector3d(a[0, 2], a[1, 2], a[2, 2]));
            }
        }
    }
}
