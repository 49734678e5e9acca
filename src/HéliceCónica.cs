/*
 * Builds a conical helix as a spline in the active AutoCAD drawing, and provides coordinate-system
 * helpers for that work. HéliceCónica samples points in the current UCS, with the radius varying
 * linearly and the angle varying with height. It computes end tangents from the curve's derivative
 * and fits a preview spline and a full spline through those points. It moves both splines into
 * world coordinates, lets the user rotate the preview with HéliceJig, then applies that angle to
 * the full spline and appends it. BDatos rebuilds each UCS or view matrix from database or system
 * variables on every call, so results follow whatever is current at that moment.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using App.Support;

using AC = Autodesk.AutoCAD.ApplicationServices;
using ADM = Autodesk.AutoCAD.Geometry;

namespace Hélices
{
    /// <summary>
    /// Helix whose radius changes linearly from mRadioInicial at height 0 to mRadioFinal at
    /// mAltura, turning mEspiras times around the base point.
    /// </summary>
    public sealed class HéliceCónica
    {
        private const double cPI2 = 6.2831853071795862D;

        private double mPaso;

        /// <summary>
        /// Points per turn: ObtenerPuntos steps height by mPaso / puntos, so one pitch of rise gets
        /// this many samples.
        /// </summary>
        private int mPuntos;

        private double mRadioInicial;

        private double mRadioFinal;

        private double mEspiras;

        /// <summary>
        /// Derived as pitch × turns in both constructors and never recomputed, so the fields must
        /// stay consistent with it.
        /// </summary>
        private double mAltura;

        private Sentido mSentidoGiro;

        /// <summary>
        /// Taken as UCS coordinates; Trazar converts the finished geometry to world coordinates
        /// afterwards.
        /// </summary>
        private ADM.Point3d mPuntoBase;

        public HéliceCónica()
        {
            mPaso = 1D;
            mPuntos = 24;
            mRadioInicial = 1D;
            mRadioFinal = 1D;
            mEspiras = 3D;
            mSentidoGiro = Sentido.Antihorario;
            mPuntoBase = ADM.Point3d.Origin;
            mAltura = mPaso * mEspiras;
        }

        public HéliceCónica(ADM.Point3d c, double ri, double rf, double p, double e, Sentido s, int n)
        {
            mPuntos = n;
            mPuntoBase = c;
            mRadioInicial = ri;
            mRadioFinal = rf;
            mPaso = p;
            mEspiras = e;
            mSentidoGiro = s;

            mAltura = p * e;
        }

        public ADM.Point3dCollection ObtenerPuntos() { return ObtenerPuntos(mPuntos); }
        /// <summary>
        /// Returns fit points from height 0 to mAltura inclusive. With the defaults (pitch 1, 3
        /// turns, 24 points) the step is 1/24, the loop adds 72 points (e = 0 … 71/24), and the
        /// closing point makes 73.
        /// </summary>
        public ADM.Point3dCollection ObtenerPuntos(int puntos)
        {
            ADM.Point3dCollection puntosCónica = new ADM.Point3dCollection();

            double altura = mAltura;
            // With puntos = 0 and a positive pitch this becomes infinite, the loop condition fails
            // at once, and only the closing point is returned.
            double paso = mPaso / puntos;
            double x = 0D, y = 0D, z = 0D;

            double radioInicial = mRadioInicial;
            double radioFinal = mRadioFinal;
            // Radius change per unit of height; a zero height (zero pitch or zero turns) divides
            // by zero here.
            double inclinaciónRadio = (radioInicial - radioFinal) / altura;

            double deltaPhi = cPI2 * mEspiras;
            // Horario multiplies every angle by +1, and any other value by −1.
            double sentido = (mSentidoGiro == Sentido.Horario ? 1.0D : -1.0D);

            // Stopping half a step short keeps accumulated floating-point error from adding a
            // sample that nearly duplicates the exact end point written below.
            for (double e = 0D; e < altura - paso / 2D; e += paso)
            {
                x = (radioInicial - inclinaciónRadio * e) * Math.Cos((deltaPhi * e) * sentido / altura);
                y = (radioInicial - inclinaciónRadio * e) * Math.Sin((deltaPhi * e) * sentido / altura);
                z = e;
                puntosCónica.Add(mPuntoBase.Add(new ADM.Vector3d(x, y, z)));
            }

            // The last point is computed directly from the final radius and full sweep, so the
            // curve always ends exactly at mAltura regardless of step rounding.
            x = radioFinal * Math.Cos(deltaPhi * sentido);
            y = radioFinal * Math.Sin(deltaPhi * sentido);
            z = altura;
            puntosCónica.Add(mPuntoBase.Add(new ADM.Vector3d(x, y, z)));

            return puntosCónica;
        }

        /// <summary>
        /// Derivative of the sampled curve with respect to height e: x' = −(Δr/h)cos φ −
        /// φ'·r(e)·sin φ, y' = φ'·r(e)·cos φ − (Δr/h)·sin φ, z' = 1, with φ' = 2π·turns·sign/h.
        /// </summary>
        private ADM.Vector3d Tangente(double e)
        {
            double radioInicial = mRadioInicial;
            double radioFinal = mRadioFinal;
            double difRadios = radioInicial - radioFinal;
            double altura = mAltura;
            double espiras = mEspiras;
            double sentido = (mSentidoGiro == Sentido.Horario ? 1.0D : -1.0D);

            double phi = Math.PI * 2.0D * espiras * e * sentido / altura;
            double varÁnguloAltura = Math.PI * 2.0D * espiras * sentido / altura;
            double varXAltura = -(difRadios * Math.Cos(phi) / altura) -
                varÁnguloAltura * (radioInicial - difRadios * e / altura) * Math.Sin(phi);
            double varYAltura = varÁnguloAltura * (radioInicial - difRadios * e / altura) * Math.Cos(phi) -
                difRadios * Math.Sin(phi) / altura;
            double varZAltura = 1.0D;
            double r = (radioInicial - difRadios * e / altura) * Math.Cos(phi);
            double s = (radioInicial - difRadios * e / altura) * Math.Sin(phi);
            // The point on the curve at height e, in coordinates relative to the base point.
            double t = e;
            double x = 0.0D;
            double scpPuntoX = varXAltura * x + r;
            double scpPuntoY = varYAltura * x + s;
            double scpPuntoZ = varZAltura * x + t;
            ADM.Point3d scpPunto = new ADM.Point3d(scpPuntoX, scpPuntoY, scpPuntoZ);
            // Moving 5 units of the parameter along the derivative line and taking the difference
            // gives 5 × (x', y', 1); only the direction matters for the spline end conditions.
            x = 5D;
            scpPuntoX = varXAltura * x + r;
            scpPuntoY = varYAltura * x + s;
            scpPuntoZ = varZAltura * x + t;
            ADM.Point3d scpPuntoEnd = new ADM.Point3d(scpPuntoX, scpPuntoY, scpPuntoZ);

            return scpPunto.GetVectorTo(scpPuntoEnd);
        }

        public ADM.Vector3d TangenteInicial() { return Tangente(0D); }
        /// <summary>
        /// At e = mAltura, φ equals the full sweep used for the closing point, so this tangent
        /// matches the curve's actual end.
        /// </summary>
        public ADM.Vector3d TangenteFinal() { return Tangente(mAltura); }

        /// <summary>
        /// Needs an active document. On any drag result other than OK, both splines and the jig
        /// entity are disposed and nothing is added.
        /// </summary>
        public void Trazar()
        {
            // The preview always uses 24 points per turn, independent of mPuntos, so dragging
            // stays light for dense helices.
            ADM.Point3dCollection puntosHéliceCónica_Bas = ObtenerPuntos(24);
            ADM.Point3dCollection puntosHéliceCónica = ObtenerPuntos();

            ADM.Vector3d v0 = TangenteInicial();
            ADM.Vector3d v1 = TangenteFinal();

            AC.Document doc = AC.Application.DocumentManager.MdiActiveDocument;
            Editor editor = doc.Editor;
            Database bd = doc.Database;

            // Both splines get the same end tangents, computed in helix-local axes; the UCS
            // transform below rotates those tangents together with the points.
            Spline splinePrevisualización = new Spline(puntosHéliceCónica_Bas, v0, v1, 2, 0);
            Spline splineHéliceCónica = new Spline(puntosHéliceCónica, v0, v1, 2, 0);
            splinePrevisualización.SetDatabaseDefaults();
            splineHéliceCónica.SetDatabaseDefaults();
            // The points are UCS coordinates; transforming the entities moves them into world
            // coordinates before the jig shows them.
            BDatos.TransformarEnSCU(splinePrevisualización, bd);
            BDatos.TransformarEnSCU(splineHéliceCónica, bd);

            ADM.Matrix3d miScp = editor.CurrentUserCoordinateSystem;
            // The jig's rotation centre must be in world coordinates, to match the transformed
            // preview.
            ADM.Point3d ptZero = BDatos.SCPenSCU(mPuntoBase);

            HéliceJig heliceJig = new HéliceJig(ptZero, 0D, miScp, splinePrevisualización);
            PromptResult pRes = editor.Drag(heliceJig);
            if (pRes.Status != PromptStatus.OK)
            {
                splinePrevisualización.Dispose(); splineHéliceCónica.Dispose(); heliceJig.GetEntity().Dispose(); return;
            }

            double ángulo = heliceJig.Ángulo();

            // Only the angle is kept from the jig; the preview geometry is released before the
            // real spline is touched.
            heliceJig.GetEntity().Dispose();
            splinePrevisualización.Dispose();

            ADM.Vector3d miScpZAxis = miScp.CoordinateSystem3d.Zaxis;
            // Rotates about the current UCS Z axis through the world-space base point, so the
            // result matches what the preview showed.
            ADM.Matrix3d matrixRotar = ADM.Matrix3d.Rotation(ángulo, miScpZAxis, ptZero);
            splineHéliceCónica.TransformBy(matrixRotar);

            CadEntityHelper.AppendEntityInTransaction(splineHéliceCónica, bd);
        }
    }

    /// <summary>
    /// Static helpers that convert between UCS, world, object and view coordinate systems of the
    /// active drawing, plus small drawing aids.
    /// </summary>
    public sealed class BDatos
    {
        public BDatos() { }
        public static Database ObtenerDwgActual()
        {
            AC.Document doc = AC.Application.DocumentManager.MdiActiveDocument;
            Database bd = doc.Database;
            return bd;
        }

        /// <summary>
        /// Returns true only when a layout is active and the editor is in the layout's own paper
        /// space viewport rather than inside a model viewport.
        /// </summary>
        public static bool EsEspacioPapel(Database db)
        {
            if (db.TileMode)
            {
                return false;
            }
            AC.Document doc = AC.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            if (db.PaperSpaceVportId == ed.CurrentViewportObjectId)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses the paper-space UCS settings when EsEspacioPapel is true and the model UCS
        /// otherwise. The result maps the Geometría reference frame onto the UCS frame, so applying
        /// it converts UCS coordinates into world coordinates.
        /// </summary>
        public static ADM.Matrix3d ObtenerMatrizSCP(Database db)
        {
            ADM.Point3d origen = db.Pucsorg;
            ADM.Vector3d ejeX = db.Pucsxdir;
            ADM.Vector3d ejeY = db.Pucsydir;
            if (!EsEspacioPapel(db))
            {
                origen = db.Ucsorg;
                ejeX = db.Ucsxdir;
                ejeY = db.Ucsydir;
            }
            // The Z axis is derived as X × Y rather than stored, which keeps the frame
            // right-handed.
            ADM.Vector3d ejeZ = ejeX.CrossProduct(ejeY);

            return ADM.Matrix3d.AlignCoordinateSystem(Geometría.kOrigen, Geometría.kEjeX, Geometría.kEjeY, Geometría.kEjeZ,
                origen, ejeX, ejeY, ejeZ);
        }

        public static ADM.Vector3d ObtenerEjeZSCP(Database db) { return ObtenerMatrizSCP(db).CoordinateSystem3d.Zaxis; }
        public static ADM.Plane ObtenerPlanoSCP(Database db)
        {
            ADM.Matrix3d matSCP = ObtenerMatrizSCP(db);
            ADM.CoordinateSystem3d coorSCP = matSCP.CoordinateSystem3d;
            return new ADM.Plane(coorSCP.Origin, coorSCP.Xaxis, coorSCP.Yaxis);
        }

        /// <summary>
        /// The new origin adds scuPtBase to the UCS origin component by component, without rotating
        /// it into UCS axes. For example, UCS origin (10,0,0) plus (1,2,3) gives (11,2,3). The
        /// alignment then runs from that shifted frame to the reference frame.
        /// </summary>
        public static ADM.Matrix3d ObtenerMatrizOrigenSCPEnSCU(ADM.Point3d scuPtBase, Database db)
        {
            ADM.Matrix3d matSCP = ObtenerMatrizSCP(db);
            ADM.Point3d macPtBase = matSCP.CoordinateSystem3d.Origin;
            macPtBase = macPtBase.Add(scuPtBase.GetAsVector());
            matSCP = ADM.Matrix3d.AlignCoordinateSystem(macPtBase, matSCP.CoordinateSystem3d.Xaxis,
                matSCP.CoordinateSystem3d.Yaxis, matSCP.CoordinateSystem3d.Zaxis,
                Geometría.kOrigen, Geometría.kEjeX, Geometría.kEjeY, Geometría.kEjeZ);
            return matSCP;
        }

        public static ADM.Vector3d ObtenerEjeXdelSCO(ADM.Vector3d ejeZSCO)
        {
            ADM.Matrix3d mEjeXenSCO = ObtenerMatrizSCOenSCU(Geometría.kOrigen, ejeZSCO);
            ADM.CoordinateSystem3d csEjeXenSCO = mEjeXenSCO.CoordinateSystem3d;
            return csEjeXenSCO.Xaxis;
        }

        /// <summary>
        /// Object coordinate system from a normal by the arbitrary axis rule. A normal close to
        /// world Z, with |X| and |Y| below 1/64, derives X from world Y × normal; otherwise it uses
        /// world Z × normal.
        /// </summary>
        public static ADM.Matrix3d ObtenerMatrizSCOenSCU(ADM.Point3d origen, ADM.Vector3d ejeZ)
        {
            if (ejeZ == Geometría.kEjeZ) { return ADM.Matrix3d.Identity; }

            ADM.Vector3d ejeX;
            if (Math.Abs(ejeZ.X) < (1D / 64D) && Math.Abs(ejeZ.Y) < (1D / 64D))
            {
                ejeX = Geometría.kEjeY.CrossProduct(ejeZ);
            }
            else
            {
                ejeX = Geometría.kEjeZ.CrossProduct(ejeZ);
            }
            // X and Y are normalised, but ejeZ is passed on as given.
            ejeX = ejeX.GetNormal();
            ADM.Vector3d ejeY = ejeZ.CrossProduct(ejeX).GetNormal();

            return ADM.Matrix3d.AlignCoordinateSystem(Geometría.kOrigen, Geometría.kEjeX, Geometría.kEjeY, Geometría.kEjeZ,
                origen, ejeX, ejeY, ejeZ);
        }

        public static ADM.Point3d SCPenSCU(ADM.Point3d pt)
        {
            ADM.Matrix3d matSCP = ObtenerMatrizSCP(ObtenerDwgActual());
            return pt.TransformBy(matSCP);
        }

        /// <summary>
        /// Vector3d.TransformBy ignores the translation part, so only the UCS rotation affects
        /// vectors.
        /// </summary>
        public static ADM.Vector3d SCPenSCU(ADM.Vector3d vec)
        {
            ADM.Matrix3d matSCP = ObtenerMatrizSCP(ObtenerDwgActual());
            return vec.TransformBy(matSCP);
        }

        public static ADM.Point3d SCUenSCP(ADM.Point3d pt) { return pt.TransformBy(ObtenerMatrizSCP(ObtenerDwgActual()).Inverse()); }
        public static ADM.Vector3d SCUenSCP(ADM.Vector3d vec)
        {
            return vec.TransformBy(ObtenerMatrizSCP(ObtenerDwgActual()).Inverse());
        }

        public static void TransformarEnSCU(Entity ent, Database db)
        {
            ADM.Matrix3d matSCP = ObtenerMatrizSCP(db);
            ent.TransformBy(matSCP);
        }

        /// <summary>
        /// Deep-clones ents into the owner idBlqPropietario and transforms each clone that is an
        /// Entity by mat. The IdMapping also holds pairs not flagged as cloned, and those are
        /// skipped.
        /// </summary>
        public static void ClonarYTransformar(Database db, ObjectIdCollection ents, ObjectId idBlqPropietario, ADM.Matrix3d mat)
        {
            using (Transacción ts = new Transacción(db))
            {
                ts.Iniciar();
                IdMapping idMap = new IdMapping();
                db.DeepCloneObjects(ents, idBlqPropietario, idMap, false);
                foreach (IdPair idPair in idMap)
                {
                    if (!idPair.IsCloned) { continue; }
                    DBObject doClon = ts.trans.GetObject(idPair.Value, OpenMode.ForWrite);
                    Entity preAExtruir = doClon as Entity;
                    if (preAExtruir == null) { continue; }
                    preAExtruir.TransformBy(mat);
                }
                ts.Completar();
            }
        }

        /// <summary>
        /// The three system variables give a view origin, a view direction and a twist angle, all
        /// read as UCS values. PlaneToWorld is applied first, then the move to the view origin,
        /// then a rotation by the negated twist about the direction.
        /// </summary>
        public static ADM.Matrix3d ObtenerMatrizSCVenSCU()
        {
            ADM.Point3d origenVista = (ADM.Point3d)AC.Application.GetSystemVariable(StringPool.DecodeString(4635));
            ADM.Vector3d posición = ((ADM.Point3d)AC.Application.GetSystemVariable(StringPool.DecodeString(1))).GetAsVector();
            double gradosDeGiroVista = Convert.ToDouble(AC.Application.GetSystemVariable(StringPool.DecodeString(4648)));

            // The point overload moves the origin; the vector overload only rotates the direction.
            origenVista = SCPenSCU(origenVista);
            posición = SCPenSCU(posición);

            ADM.Vector3d normal = posición.GetNormal();
            ADM.Matrix3d mat = ADM.Matrix3d.PlaneToWorld(normal);

            mat = ADM.Matrix3d.Displacement(
                origenVista - ADM.Point3d.Origin) * mat;

            mat = ADM.Matrix3d.Rotation(-gradosDeGiroVista, normal, origenVista) * mat;

            return mat;
        }

        public static ADM.Plane ObtenerPlanoXY(ADM.Matrix3d mat)
        {
            ADM.CoordinateSystem3d source = mat.CoordinateSystem3d;
            return new ADM.Plane(source.Origin, source.Xaxis, source.Yaxis);
        }

        /// <summary>
        /// Returns opposite corners of the view rectangle in view coordinates, centred on the
        /// projected view point.
        /// </summary>
        public static void EsquinasVentana(out ADM.Point3d p, out ADM.Point3d q)
        {
            ADM.Point3d pt = (ADM.Point3d)AC.Application.GetSystemVariable(StringPool.DecodeString(4582));
            double length = Convert.ToDouble(AC.Application.GetSystemVariable(StringPool.DecodeString(4597)));
            ADM.Point2d xyRelation = (ADM.Point2d)AC.Application.GetSystemVariable(StringPool.DecodeString(4614));
            // Width is height times the X/Y aspect ratio. For example, height 10 with ratio (16,9)
            // gives width ≈ 17.78; a Y of zero makes it infinite.
            double width = length * (xyRelation.X / xyRelation.Y);

            ADM.Vector3d posición = ((ADM.Point3d)AC.Application.GetSystemVariable(StringPool.DecodeString(1))).GetAsVector();

            pt = SCPenSCU(pt);
            posición = SCPenSCU(posición);
            ADM.Vector3d normal = posición.GetNormal();

            ADM.Matrix3d matrizCoordVista = ObtenerMatrizSCVenSCU();

            ADM.Plane planoVista = ObtenerPlanoXY(matrizCoordVista);
            // Projecting along the view direction onto the view plane gives the point a view-space
            // Z of 0 after the inverse transform below.
            pt = pt.Project(planoVista, normal);

            pt = pt.TransformBy(matrizCoordVista.Inverse());

            p = new ADM.Point3d(pt.X - width / 2.0, pt.Y - length / 2.0, pt.Z);
            q = new ADM.Point3d(pt.X + width / 2.0, pt.Y + length / 2.0, pt.Z);
        }

        public static ADM.Point3d SCVenSCU(ADM.Point3d pt)
        {
            ADM.Matrix3d matSCV = ObtenerMatrizSCVenSCU();
            return pt.TransformBy(matSCV);
        }

        public static ADM.Vector3d SCVenSCU(ADM.Vector3d vec)
        {
            ADM.Matrix3d matSCV = ObtenerMatrizSCVenSCU();
            return vec.TransformBy(matSCV);
        }

        public static ADM.Point3d SCUenSCV(ADM.Point3d pt)
        {
            return pt.TransformBy(ObtenerMatrizSCVenSCU().Inverse());
        }

        public static ADM.Vector3d SCUenSCV(ADM.Vector3d vec)
        {
            return vec.TransformBy(ObtenerMatrizSCVenSCU().Inverse());
        }

        /// <summary>
        /// View → world, then world → UCS; each step rebuilds its matrix from the current settings.
        /// </summary>
        public static ADM.Point3d SCVenSCP(ADM.Point3d pt)
        {
            ADM.Matrix3d matSCV = ObtenerMatrizSCVenSCU();
            return SCUenSCP(pt.TransformBy(matSCV));
        }

        public static ADM.Vector3d SCVenSCP(ADM.Vector3d vec)
        {
            ADM.Matrix3d matSCV = ObtenerMatrizSCVenSCU();
            return SCUenSCP(vec.TransformBy(matSCV));
        }

        /// <summary>
        /// UCS → world first, then the inverse view matrix brings the point into view coordinates.
        /// </summary>
        public static ADM.Point3d SCPenSCV(ADM.Point3d pt)
        {
            ADM.Point3d ptSCU = SCPenSCU(pt);
            return ptSCU.TransformBy(ObtenerMatrizSCVenSCU().Inverse());
        }

        public static ADM.Vector3d SCPenSCV(ADM.Vector3d vec)
        {
            ADM.Vector3d vecSCU = SCPenSCU(vec);
            return vecSCU.TransformBy(ObtenerMatrizSCVenSCU().Inverse());
        }

        public static void DibujarPunto(ADM.Point3d pt, int índiceColor, Transaction tr, Database db)
        {
            // Changes the drawing-wide point display style once, when it is 0, and leaves it
            // changed for every point in the drawing.
            if (db.Pdmode == 0) { db.Pdmode = 99; }
            using (DBPoint pTemp = new DBPoint(pt))
            {
                pTemp.ColorIndex = índiceColor;

                CadEntityHelper.AppendEntityToSpace(pTemp, db, tr);
            }
        }

        public static void DibujarRayo(ADM.Point3d pt, ADM.Vector3d dir, int índiceColor, Transaction tr, Database db)
        {
            // A zero direction only prints a message with the colour index; no ray is added to the
            // drawing.
            if (dir.IsZeroLength())
            {
                AC.Document doc = AC.Application.DocumentManager.MdiActiveDocument;
                Editor ed = doc.Editor;
                ed.WriteMessage("\nERROR DibujarRayo: vector cero :: ColorIndex = {0}", índiceColor);
                return;
            }
            using (Ray rayoD = new Ray())
            {
                rayoD.ColorIndex = índiceColor;
                rayoD.BasePoint = pt;
                rayoD.UnitDir = dir;

                CadEntityHelper.AppendEntityToSpace(rayoD, db, tr);
            }
        }
    }
}
