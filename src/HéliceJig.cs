/*
 * Drag-rotates a clone of a spline about the coordinate matrix's Z axis through a base point while
 * an angle is picked. Sampler stores each new angle, and Update turns the clone by the difference
 * from the angle already applied.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Hélices
{
	public sealed class HéliceJig : EntityJig
	{
		private Point3d puntoBase;

		private double ánguloActual;

		private double ánguloNuevo;

		private double ánguloResultado;

		private Vector3d normal;

		private Matrix3d transformación;

		/// <summary>
		/// áng counts as rotation the spline already has, so a pick of θ turns the clone by θ −
		/// áng.
		/// </summary>
		public HéliceJig(Point3d pt, double áng, Matrix3d scp, Spline curva)
			: base(curva.Clone() as Entity)
		{
			puntoBase = pt;
			ánguloResultado = ánguloActual = áng;
			normal = scp.CoordinateSystem3d.Zaxis;
		}

		protected override SamplerStatus Sampler(JigPrompts jp)
		{
			JigPromptAngleOptions jigPromptAngleOptions = new JigPromptAngleOptions("\nÁngulo Hélice: ");
			jigPromptAngleOptions.DefaultValue = 0.0;
			jigPromptAngleOptions.BasePoint = puntoBase;
			jigPromptAngleOptions.UseBasePoint = true;
			jigPromptAngleOptions.Cursor = CursorType.RubberBand;
			jigPromptAngleOptions.UserInputControls = UserInputControls.NullResponseAccepted;
			PromptDoubleResult promptDoubleResult = jp.AcquireAngle(jigPromptAngleOptions);
			if (promptDoubleResult.Status == PromptStatus.OK)
			{
				// An unchanged angle returns NoChange, so Update is not called.
				if (ánguloActual == promptDoubleResult.Value)
				{
					return SamplerStatus.NoChange;
				}
				ánguloResultado = ánguloNuevo = promptDoubleResult.Value;
				return SamplerStatus.OK;
			}
			return SamplerStatus.Cancel;
		}

		protected override bool Update()
		{
			// The rotation is incremental; ánguloActual tracks the total applied. Resetting
			// ánguloNuevo keeps a repeat call from rotating again.
			if (Math.Abs(ánguloNuevo - ánguloActual) > Tolerance.Global.EqualPoint)
			{
				transformación = Matrix3d.Rotation(ánguloNuevo - ánguloActual, normal, puntoBase);
				base.Entity.TransformBy(transformación);
				ánguloActual = ánguloNuevo;
				ánguloNuevo = 0.0;
			}
			return true;
		}

		public Entity GetEntity()
		{
			return base.Entity;
		}

		/// <summary>
		/// This is the last angle sampled, or áng if none was.
		/// </summary>
		public double Ángulo()
		{
			return ánguloResultado;
		}
	}
}
