/*
 * Static helpers for AutoCAD geometry with no shared state: angle constants and conversions,
 * midpoints, angles, harmonic conjugates, collinearity and signed areas. The two projection
 * methods read the VIEWDIR system variable on every call, so their result follows the active view.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using System;

namespace Hélices
{
	public sealed class Geometría
	{
		public const double kPi = 3.141592653589793;

		public const double kPiMedios = 1.5707963267948966;

		public const double kDosPi = 6.283185307179586;

		public const double kRad0 = 0.0;

		public const double kRad45 = 0.7853981633974483;

		public const double kRad90 = 1.5707963267948966;

		public const double kRad135 = 2.356194490192345;

		public const double kRad180 = 3.141592653589793;

		public const double kRad225 = 3.9269908169872414;

		public const double kRad270 = 4.71238898038469;

		public const double kRad315 = 5.497787143782138;

		public const double kRad360 = 6.283185307179586;

		public static readonly Point3d kOrigen = new Point3d(0.0, 0.0, 0.0);

		public static readonly Vector3d kEjeX = new Vector3d(1.0, 0.0, 0.0);

		public static readonly Vector3d kEjeY = new Vector3d(0.0, 1.0, 0.0);

		public static readonly Vector3d kEjeZ = new Vector3d(0.0, 0.0, 1.0);

		public Geometría()
		{
		}

		/// <summary>
		/// Multiplies by 180/π, so kPi gives 180.
		/// </summary>
		public static double RadianesEnGrados(double rads)
		{
			return rads * 57.29577951308232;
		}

		public static double GradosEnRadianes(double grados)
		{
			return grados * 0.017453292519943295;
		}

		public static Point3d PuntoMedio(Point3d pt1, Point3d pt2)
		{
			return new Point3d((pt1.X + pt2.X) / 2.0, (pt1.Y + pt2.Y) / 2.0, (pt1.Z + pt2.Z) / 2.0);
		}

		/// <summary>
		/// Gives the angle at p0 between the rays to p1 and p2, in radians from 0 to π, from the
		/// normalised dot product; a zero-length ray returns 0 rather than dividing by zero.
		/// </summary>
		public static double ÁnguloLíneas(Point3d p0, Point3d p1, Point3d p2)
		{
			Vector3d v1 = p0.GetVectorTo(p1);
			Vector3d v2 = p0.GetVectorTo(p2);
			if (v1.IsZeroLength())
			{
				return 0.0;
			}
			if (v2.IsZeroLength())
			{
				return 0.0;
			}
			return Math.Acos(v1.DotProduct(v2) / (v1.Length * v2.Length));
		}

		/// <summary>
		/// Finds x on line AB with MP·MX = MA², where M is the midpoint, which makes (A,B;P,X)
		/// harmonic. Returns false if P is at M (conjugate at infinity) or off the line. If P
		/// equals A or B, or A equals B, x is that point. All tests use 1E-06.
		/// </summary>
		public static bool ConjugadoArmónico(Point3d p, Point3d a, Point3d b, out Point3d x)
		{
			x = Point3d.Origin;
			Tolerance tolerance = new Tolerance(1E-06, 1E-06);
			Point3d puntoMedio = PuntoMedio(a, b);
			if (!p.IsEqualTo(puntoMedio, tolerance))
			{
				if (!p.IsEqualTo(a, tolerance))
				{
					if (!p.IsEqualTo(b, tolerance))
					{
						if (!a.IsEqualTo(b, tolerance))
						{
							Vector3d vectorPA = p.GetVectorTo(a);
							if (!vectorPA.IsParallelTo(p.GetVectorTo(b), tolerance))
							{
								return false;
							}
							double distanciaAB = a.DistanceTo(b);
							double semidistancia = 0.5 * distanciaAB;
							double distanciaMedioP = puntoMedio.DistanceTo(p);
							double cateto = 0.0;
							double distanciaMedioX = 0.0;
							Vector3d normal = puntoMedio.GetVectorTo(p).GetNormal();
							// Both branches reduce to s²/d (s = half AB, d = |MP|). For example,
							// A=(0,0,0), B=(4,0,0) and P=(3,0,0) give s=2 and d=1; atan(√3) is
							// 60°, 2/cos60° = 4, so x=(6,0,0).
							if (distanciaMedioP < semidistancia)
							{
								cateto = Math.Sqrt(semidistancia * semidistancia - distanciaMedioP * distanciaMedioP);
								distanciaMedioX = semidistancia / Math.Cos(Math.Atan(cateto / distanciaMedioP));
							}
							else
							{
								cateto = Math.Sqrt(distanciaMedioP * distanciaMedioP - semidistancia * semidistancia);
								distanciaMedioX = semidistancia * Math.Cos(Math.Atan(cateto / semidistancia));
							}
							// x lies on the same side of M as P: outside the segment when P is
							// inside, and the reverse.
							x = puntoMedio + normal * distanciaMedioX;
							return true;
						}
						x = a;
						return true;
					}
					x = b;
					return true;
				}
				x = a;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Projects p onto the plane through q along the view direction after BDatos.SCPenSCU;
		/// ProyectarPuntoSCP uses VIEWDIR unchanged.
		/// </summary>
		public static Point3d ProyectarPuntoSCU(Point3d p, Point3d q, Vector3d normal)
		{
			Plane plane = new Plane(q, normal);
			Point3d direcciónVista = (Point3d)Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("VIEWDIR");
			Vector3d direccionSCU = BDatos.SCPenSCU(direcciónVista.GetAsVector());
			return p.Project(plane, direccionSCU);
		}

		public static Point3d ProyectarPuntoSCP(Point3d p, Point3d q, Vector3d normal)
		{
			Plane plane = new Plane(q, normal);
			Point3d direcciónVista = (Point3d)Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("VIEWDIR");
			Vector3d direccion = direcciónVista.GetAsVector();
			return p.Project(plane, direccion);
		}

		public static bool PuntosAlineados(Point3d p, Point3d q, Point3d r, Tolerance t)
		{
			// The cross product vanishes for collinear points, including when any two coincide;
			// the overload below uses the global tolerance.
			Vector3d vector = p.GetVectorTo(q).CrossProduct(p.GetVectorTo(r));
			return vector.IsZeroLength(t);
		}

		public static bool PuntosAlineados(Point3d p, Point3d q, Point3d r)
		{
			Vector3d vector = p.GetVectorTo(q).CrossProduct(p.GetVectorTo(r));
			return vector.IsZeroLength();
		}

		/// <summary>
		/// Moves p by d along the unit direction from q1 to q2.
		/// </summary>
		public static Point3d Polar(Point3d p, Point3d q1, Point3d q2, double d)
		{
			Vector3d vector = q1.GetVectorTo(q2);
			vector = vector.DivideBy(vector.Length);
			return p.Add(vector.MultiplyBy(d));
		}

		/// <summary>
		/// Shoelace formula on X and Y only: positive when p, q and r run counterclockwise, e.g.
		/// (0,0),(1,0),(0,1) gives 1.
		/// </summary>
		public static double DobleÁrea(Point3d p, Point3d q, Point3d r)
		{
			return p.X * q.Y - p.Y * q.X + p.Y * r.X - p.X * r.Y + q.X * r.Y - r.X * q.Y;
		}
	}
}
