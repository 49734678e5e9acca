/*
 * Samples a helix wound on a sphere and shows a coarse spline through those samples in a drag jig.
 * The user picks a rotation about the current UCS Z axis, and the finer spline, turned by that
 * angle, is added to the current space. The constructor only stores the parameters, ObtenerPuntos
 * turns them into points, and Trazar does the drawing.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using App.Support;

using AC = Autodesk.AutoCAD.ApplicationServices;
using ADM = Autodesk.AutoCAD.Geometry;

namespace Hélices
{
    /// <summary>
    /// Hélice sobre la esfera de radio mRadio centrada en mCentro: sube desde el ecuador hasta mAltura,
    /// con radio Sqrt(R² - z²) a la altura z
    /// </summary>
    public sealed class HéliceEsférica
    {
        private const double cPI2 = 6.2831853071795862D;

        private ADM.Point3d mCentro;

        private double mRadio;

        private double mAltura;

        private double mEspiras;

        private Sentido mSentidoGiro;

        private int mPuntos;

        public HéliceEsférica(ADM.Point3d c, double r, double h, double e, Sentido s, int n)
        {
            mCentro = c;
            mRadio = r;
            mAltura = h;
            mEspiras = e;
            mSentidoGiro = s;
            mPuntos = n;
        }

        public ADM.Point3dCollection ObtenerPuntos() { return ObtenerPuntos(mPuntos); }
        /// <summary>
        /// Gives ceil(mEspiras·puntos)+1 points: z rises evenly from 0 to mAltura while the angle
        /// grows evenly through mEspiras full turns. For example, mEspiras 2.5 with 24 points makes
        /// 60 segments and 61 points, each 15° from the last.
        /// </summary>
        public ADM.Point3dCollection ObtenerPuntos(int puntos)
        {
            ADM.Point3dCollection puntosEsfera = new ADM.Point3dCollection();

            int segmentos = (int)Math.Ceiling(mEspiras * puntos);
            // Horario makes the angle grow positively, and any other value makes it grow
            // negatively.
            double sentido = (mSentidoGiro == Sentido.Horario ? 1.0D : -1.0D);

            for (int i = 0; i <= segmentos; i++)
            {
                double z = mAltura * i / segmentos;
                // Max keeps the square root real once z passes mRadio, so such points fall on the
                // axis.
                double r = Math.Sqrt(Math.Max(0D, mRadio * mRadio - z * z));
                double phi = cPI2 * mEspiras * sentido * i / segmentos;
                puntosEsfera.Add(mCentro.Add(new ADM.Vector3d(r * Math.Cos(phi), r * Math.Sin(phi), z)));
            }

            return puntosEsfera;
        }

        public void Trazar()
        {
            ADM.Point3dCollection puntosHéliceEsférica_Bas = ObtenerPuntos(24);
            ADM.Point3dCollection puntosHéliceEsférica = ObtenerPuntos();

            // Tangentes de los extremos: en el polo la derivada no es finita, se toma la cuerda
            int n = puntosHéliceEsférica.Count - 1;
            // Both tangents are taken from the fine points and are reused for the preview spline,
            // so at least two fine points are needed.
            ADM.Vector3d v0 = puntosHéliceEsférica[0].GetVectorTo(puntosHéliceEsférica[1]);
            ADM.Vector3d v1 = puntosHéliceEsférica[n - 1].GetVectorTo(puntosHéliceEsférica[n]);

            AC.Document doc = AC.Application.DocumentManager.MdiActiveDocument;
            Editor editor = doc.Editor;
            Database bd = doc.Database;

            Spline splinePrevisualización = new Spline(puntosHéliceEsférica_Bas, v0, v1, 2, 0);
            Spline splineHéliceEsférica = new Spline(puntosHéliceEsférica, v0, v1, 2, 0);
            splinePrevisualización.SetDatabaseDefaults();
            splineHéliceEsférica.SetDatabaseDefaults();
            BDatos.TransformarEnSCU(splinePrevisualización, bd);
            BDatos.TransformarEnSCU(splineHéliceEsférica, bd);

            ADM.Matrix3d miScp = editor.CurrentUserCoordinateSystem;
            ADM.Point3d ptZero = BDatos.SCPenSCU(mCentro);

            HéliceJig heliceJig = new HéliceJig(ptZero, 0D, miScp, splinePrevisualización);
            PromptResult pRes = editor.Drag(heliceJig);
            // The jig entity and the preview are disposed whatever the drag returns, and the final
            // spline is kept only when the drag ends with OK.
            heliceJig.GetEntity().Dispose();
            splinePrevisualización.Dispose();
            if (pRes.Status != PromptStatus.OK)
            {
                splineHéliceEsférica.Dispose(); return;
            }

            // Turns the spline about the UCS Z axis through ptZero by the angle the jig settled
            // on, and only then adds it in its own transaction.
            splineHéliceEsférica.TransformBy(ADM.Matrix3d.Rotation(heliceJig.Ángulo(), miScp.CoordinateSystem3d.Zaxis, ptZero));
            CadEntityHelper.AppendEntityInTransaction(splineHéliceEsférica, bd);
        }
    }
}
