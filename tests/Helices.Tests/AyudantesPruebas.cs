/*
 * Exercises the Transacción, Interfaz, Geometría and BDatos helpers against the active document's
 * drawing and editor, or against new Database objects where a test must not touch the shared
 * drawing. The constructor sends all Console output to a StringWriter, so tests can assert on
 * exactly what the helpers print. Tests that need a non-trivial UCS install cSCPGirado, and some
 * tests change TileMode or VIEWDIR. Dispose puts the UCS, view direction and console back so the
 * next test starts from world coordinates in a plan view.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Xunit;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Hélices.Pruebas
{
    /// <summary>
    /// Las clases públicas de ayuda sobre un dibujo del sustituto de AutoCAD
    /// </summary>
    public class AyudantesPruebas : IDisposable
    {
        /// <summary>
        /// Editor of the active document. Its CurrentUserCoordinateSystem is changed by several
        /// tests and reset in Dispose.
        /// </summary>
        private readonly Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
        /// <summary>
        /// Shared drawing whose TileMode and VIEWDIR tests change. Anything a test adds to it must
        /// be erased or aborted, or it will be seen by later tests.
        /// </summary>
        private readonly Database dwg = Comando.Dibujo;
        /// <summary>
        /// Collects everything written to Console from construction onward. Assertions compare its
        /// whole text, so any earlier output in the same test becomes part of the expected string.
        /// </summary>
        private readonly StringWriter salida = new StringWriter();

        // SCP de origen (1,2,3) girado 90° sobre Z
        private static readonly Matrix3d cSCPGirado = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Geometría.kEjeX, Geometría.kEjeY, Geometría.kEjeZ,
            new Point3d(1, 2, 3), Geometría.kEjeY, new Vector3d(-1, 0, 0), Geometría.kEjeZ);

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty writer.
        /// </summary>
        public AyudantesPruebas() { Console.SetOut(salida); }

        public void Dispose()
        {
            // The UCS is reset once with TileMode on and once with it off because model space and
            // the paper layout keep separate UCSs (see the paper-space check below). The sequence
            // ends in model space.
            dwg.TileMode = true;
            ed.CurrentUserCoordinateSystem = Matrix3d.Identity;
            dwg.TileMode = false;
            ed.CurrentUserCoordinateSystem = Matrix3d.Identity;
            dwg.TileMode = true;
            // Restores the plan view along +Z that the first projection assertion in
            // GeometríaProyectaSegúnLaDirecciónDeLaVista expects.
            dwg.VariablesVista["VIEWDIR"] = Point3d.Origin + Geometría.kEjeZ;
            // AutoFlush matters because this writer is never disposed; without it, later output
            // could stay buffered.
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        }

        /// <summary>
        /// Vectors are offset from the origin so they can go through the same 1e-9 point comparison
        /// as Comando.Cerca.
        /// </summary>
        private static void Cerca(Vector3d esperado, Vector3d real) { Comando.Cerca(Point3d.Origin + esperado, Point3d.Origin + real); }

        /// <summary>
        /// A point subclass with no class of its own. The test below expects ObjEnCadenaClaseRx to
        /// report it as "&lt;Ninguna clase&gt;".
        /// </summary>
        private sealed class SinClase : DBPoint { public SinClase() : base(Point3d.Origin) { } }

        [Fact]
        public void TransacciónCreaYBuscaSímbolosYBloques()
        {
            // A separate database keeps the layer and block names used here out of the shared
            // drawing.
            Database db = new Database();
            using (Transacción ts = new Transacción(db))
            {
                ts.Iniciar();
                ts.AñadirNuevoRegSímbolo(new LayerTableRecord { Name = "Cotas" });
                // Aborting discards "Cotas". The same Transacción object can then be started
                // again.
                ts.Abortar();
                ts.Iniciar();
                // The table is named here by LayerTable and later by LayerTableRecord; both forms
                // must find layers.
                Assert.False(ts.ExisteSímboloEnTabla(typeof(LayerTable), "Cotas"));
                ts.AñadirNuevoRegSímbolo(new LayerTableRecord { Name = "Ejes" });
                BlockTableRecord bloque = ts.DefinirNuevoBloque("Tornillo");
                bloque.AppendEntity(new DBPoint(Point3d.Origin));
                BlockTableRecord anónimo = ts.DefinirBloqueSinNombre();
                // Committing keeps "Ejes", "Tornillo" and the anonymous block for the next Iniciar
                // on the same object.
                ts.Completar();

                ts.Iniciar();
                Assert.True(ts.ExisteSímboloEnTabla(typeof(LayerTableRecord), "Ejes"));
                // Defining an existing name returns the same record. The next assertion shows that
                // the point appended earlier is gone, so the definition is emptied.
                Assert.Same(bloque, ts.DefinirNuevoBloque("Tornillo"));
                Assert.Empty(bloque);
                // The first anonymous block created in this database gets the name *U1.
                Assert.Equal("*U1", anónimo.Name);
                Assert.Equal("Tornillo", ts.IdSímboloEnNombre(bloque.ObjectId));
                // The paper-space viewport is not a symbol table record, so no name is returned.
                Assert.Null(ts.IdSímboloEnNombre(db.PaperSpaceVportId));
                ts.Completar();
            }
        }

        [Fact]
        public void TransacciónRecopilaBloquesConCadaExclusiónYLasPresentaciones()
        {
            Database db = new Database();
            using (Transacción ts = new Transacción(db))
            {
                ts.Iniciar();
                ts.DefinirNuevoBloque("Tornillo");
                ts.DefinirBloqueSinNombre();
                ts.DefinirNuevoBloque("Plano").IsFromExternalReference = true;
                ts.DefinirNuevoBloque("Calco").IsFromOverlayReference = true;
                ts.DefinirNuevoBloque("Plano|Tuerca");
                // Joins the names in collection order, so each assertion checks both which blocks
                // are included and their definition order.
                Func<ObjectIdCollection, string> nombres = ids => string.Join(",", ids.Select(ts.IdSímboloEnNombre));
                Assert.Equal("*Model_Space,*Paper_Space,Tornillo,*U1,Plano,Calco,Plano|Tuerca", nombres(ts.RecopilarBloques(false, false, false, false)));
                // The first flag drops the layout blocks *Model_Space and *Paper_Space.
                Assert.Equal("Tornillo,*U1,Plano,Calco,Plano|Tuerca", nombres(ts.RecopilarBloques(true, false, false, false)));
                // The second flag drops both the external reference "Plano" and the overlay
                // "Calco", but keeps the dependent "Plano|Tuerca".
                Assert.Equal("*Model_Space,*Paper_Space,Tornillo,*U1,Plano|Tuerca", nombres(ts.RecopilarBloques(false, true, false, false)));
                // The third flag drops only the dependent name containing '|'.
                Assert.Equal("*Model_Space,*Paper_Space,Tornillo,*U1,Plano,Calco", nombres(ts.RecopilarBloques(false, false, true, false)));
                // The fourth flag drops only the anonymous block *U1.
                Assert.Equal("*Model_Space,*Paper_Space,Tornillo,Plano,Calco,Plano|Tuerca", nombres(ts.RecopilarBloques(false, false, false, true)));
                // Only the two layout blocks count as layouts.
                Assert.Equal("*Model_Space,*Paper_Space", nombres(ts.RecopilarPresentaciones()));
                ts.Completar();
            }
        }

        [Fact]
        public void TransacciónAvisaDeLaCapaBloqueada()
        {
            using (Transacción ts = new Transacción())
            {
                ts.Iniciar();
                // The Guid suffix keeps the name from colliding with layers already in the shared
                // drawing. The layer is discarded by the abort at the end.
                LayerTableRecord capa = new LayerTableRecord { Name = "Bloqueada" + Guid.NewGuid(), IsLocked = true };
                ts.AñadirNuevoRegSímbolo(capa);
                DBPoint punto = new DBPoint(Point3d.Origin);
                // Database defaults put the point on the current layer, which is unlocked, so even
                // the warning flag prints nothing.
                punto.SetDatabaseDefaults();
                Assert.False(ts.EstáEnCapaBloqueada(punto, true));
                Assert.Equal("", salida.ToString());
                punto.LayerId = capa.ObjectId;
                // With the second argument false, the locked layer is detected silently. With
                // true, the expected warning text is taken from App.Support.StringPool.
                Assert.True(ts.EstáEnCapaBloqueada(punto, false));
                Assert.Equal("", salida.ToString());
                Assert.True(ts.EstáEnCapaBloqueada(punto, true));
                Assert.Equal(App.Support.StringPool.DecodeString(4164), salida.ToString());
                ts.Abortar();
            }
        }

        [Fact]
        public void InterfazEscribeDatosEnCadenas()
        {
            // The text, including its leading newline, is written to the console unchanged.
            Interfaz.MostrarEnLíneaComando("\nHola");
            Assert.Equal("\nHola", salida.ToString());
            // With no unit format or precision given, the output uses four decimals; the 2D
            // overload below takes both explicitly.
            Assert.Equal("(1.0000, 2.5000, -3.0000)", Interfaz.PuntoEnCadena(new Point3d(1, 2.5, -3)));
            Assert.Equal("(1.00, 2.50)", Interfaz.PuntoEnCadena(new Point2d(1, 2.5), DistanceUnitFormat.Decimal, 2));
            Assert.Equal("(0.5000, 0.0000, 1.0000)", Interfaz.VectorEnCadena(new Vector3d(0.5, 0, 1)));
            // At precision 1, 0.125 prints as 0.1.
            Assert.Equal("(0.1, -2.0)", Interfaz.VectorEnCadena(new Vector2d(0.125, -2), DistanceUnitFormat.Decimal, 1));
            // Index 0 prints ByBlock and 256 prints ByLayer. The value -1 prints as 1(red), and 8
            // has no name appended. With the second argument false, 3 prints only its number.
            Assert.Equal("ByBlock ByLayer 1(red) 7(white) 8 3", string.Join(" ", Interfaz.ÍndiceDeColorEnCadena(0, true),
                Interfaz.ÍndiceDeColorEnCadena(256, true), Interfaz.ÍndiceDeColorEnCadena(-1, true), Interfaz.ÍndiceDeColorEnCadena(7, true),
                Interfaz.ÍndiceDeColorEnCadena(8, true), Interfaz.ÍndiceDeColorEnCadena(3, false)));
            Assert.Equal("<Sin Database>", Interfaz.BaseDatosEnCadena(null));
            // For a real drawing, the result is its file name.
            Assert.Equal("Dibujo1.dwg", Interfaz.BaseDatosEnCadena(dwg));
        }

        [Fact]
        public void InterfazNombraLaClaseYElRótulo()
        {
            Assert.Equal("<Ninguna clase>", Interfaz.ObjEnCadenaClaseRx(null));
            Assert.Equal("<Ninguna clase>", Interfaz.ObjEnCadenaClaseRx(new SinClase()));
            // A null id gives the same placeholder as a null object.
            Assert.Equal("<Ninguna clase>", Interfaz.ObjEnCadenaClaseRxYRótulo(ObjectId.Null));
            DBPoint punto = new DBPoint(Point3d.Origin);
            ObjectId id = App.Support.CadEntityHelper.AppendEntityInTransaction(punto, dwg);
            // The point is erased before the checks. Its class name and handle are still reported,
            // both from the object and from its id.
            punto.Erase(true);
            Assert.Equal("AcDbPoint(" + punto.Handle + ")", Interfaz.ObjEnCadenaClaseRxYRótulo(punto));
            Assert.Equal("AcDbPoint(" + punto.Handle + ")", Interfaz.ObjEnCadenaClaseRxYRótulo(id));
        }

        [Fact]
        public void InterfazPideSíNoYLaSelección()
        {
            bool respuesta;
            // Each input line answers one prompt. "No" means no; the empty line takes the default
            // passed in (true); "s" means yes even with a false default. Once the input is
            // exhausted, the call returns Cancel.
            Console.SetIn(new StringReader("No\n\ns\n"));
            Assert.Equal(PromptStatus.OK, Interfaz.SolicitarSíNo("\n¿Seguir?", true, out respuesta));
            Assert.False(respuesta);
            Interfaz.SolicitarSíNo("\n¿Seguir?", true, out respuesta);
            Assert.True(respuesta);
            Interfaz.SolicitarSíNo("\n¿Seguir?", false, out respuesta);
            Assert.True(respuesta);
            Assert.Equal(PromptStatus.Cancel, Interfaz.SolicitarSíNo("\n¿Seguir?", true, out respuesta));
            Assert.False(respuesta);

            DBPoint punto = new DBPoint(Point3d.Origin);
            App.Support.CadEntityHelper.AppendEntityInTransaction(punto, dwg);
            ObjectIdCollection conjSel;
            // Typing the entity's handle selects it.
            Console.SetIn(new StringReader(punto.Handle + "\n"));
            Assert.True(Interfaz.ObtenerConjSelUsuario(out conjSel));
            Assert.Equal(punto.ObjectId, Assert.Single(conjSel));
            // Once input is exhausted, the call returns false and leaves the collection null.
            Assert.False(Interfaz.ObtenerConjSelUsuario(out conjSel));
            Assert.Null(conjSel);
            // Erasing the point leaves the shared drawing as it was.
            punto.Erase(true);
        }

        [Fact]
        public void GeometríaMideYConstruyePuntos()
        {
            Assert.Equal(180.0, Geometría.RadianesEnGrados(Math.PI), 9);
            Assert.Equal(Geometría.kPiMedios, Geometría.GradosEnRadianes(90), 9);
            Comando.Cerca(new Point3d(1, 2, 3), Geometría.PuntoMedio(new Point3d(0, 0, 0), new Point3d(2, 4, 6)));
            // The angle is measured at the first point, between the rays to the second and third:
            // (1,0,0) and (2,2,0) give 45°.
            Assert.Equal(Geometría.kRad45, Geometría.ÁnguloLíneas(Point3d.Origin, new Point3d(1, 0, 0), new Point3d(2, 2, 0)), 9);
            // A zero-length arm yields 0 rather than an error.
            Assert.Equal(0.0, Geometría.ÁnguloLíneas(Point3d.Origin, Point3d.Origin, new Point3d(2, 2, 0)));
            Assert.True(Geometría.PuntosAlineados(Point3d.Origin, new Point3d(1, 1, 1), new Point3d(3, 3, 3)));
            // A deviation of 1e-4 fails under the default tolerance but passes with the explicit
            // 1e-3 tolerance on the next line.
            Assert.False(Geometría.PuntosAlineados(Point3d.Origin, new Point3d(1, 0, 0), new Point3d(2, 1e-4, 0)));
            Assert.True(Geometría.PuntosAlineados(Point3d.Origin, new Point3d(1, 0, 0), new Point3d(2, 1e-4, 0), new Tolerance(1e-3, 1e-3)));
            // The result lies 3 units from (1,1,0) in the direction (5,5,5)→(5,7,5), which is +Y,
            // giving (1,4,0).
            Comando.Cerca(new Point3d(1, 4, 0), Geometría.Polar(new Point3d(1, 1, 0), new Point3d(5, 5, 5), new Point3d(5, 7, 5), 3));
            // Twice the signed area: the counterclockwise order 0,(4,0),(0,3) gives 4·3 = 12, and
            // the reversed order gives -12.
            Assert.Equal(12.0, Geometría.DobleÁrea(Point3d.Origin, new Point3d(4, 0, 0), new Point3d(0, 3, 0)));
            Assert.Equal(-12.0, Geometría.DobleÁrea(Point3d.Origin, new Point3d(0, 3, 0), new Point3d(4, 0, 0)));
        }

        [Fact]
        public void GeometríaConjugadoArmónicoEnCadaCaso()
        {
            // With A = -1 and B = 1 on the X axis, the harmonic conjugate of p is 1/p. So 0.5 maps
            // to 2 and 2 maps to 0.5, while the midpoint 0 has no finite conjugate and returns
            // false.
            Point3d a = new Point3d(-1, 0, 0), b = new Point3d(1, 0, 0), x;
            Assert.False(Geometría.ConjugadoArmónico(Point3d.Origin, a, b, out x));
            Assert.True(Geometría.ConjugadoArmónico(a, a, b, out x));
            Comando.Cerca(a, x);
            Assert.True(Geometría.ConjugadoArmónico(b, a, b, out x));
            Comando.Cerca(b, x);
            // When both ends coincide, any point gets that common point as its conjugate.
            Assert.True(Geometría.ConjugadoArmónico(new Point3d(5, 5, 0), b, b, out x));
            Comando.Cerca(b, x);
            // A point off the line AB has no conjugate.
            Assert.False(Geometría.ConjugadoArmónico(new Point3d(0, 1, 0), a, b, out x));
            Assert.True(Geometría.ConjugadoArmónico(new Point3d(0.5, 0, 0), a, b, out x));
            Comando.Cerca(new Point3d(2, 0, 0), x);
            Assert.True(Geometría.ConjugadoArmónico(new Point3d(2, 0, 0), a, b, out x));
            Comando.Cerca(new Point3d(0.5, 0, 0), x);
        }

        [Fact]
        public void GeometríaProyectaSegúnLaDirecciónDeLaVista()
        {
            // El dibujo inicial: SCU y vista en planta
            Comando.Cerca(new Point3d(3, 3, 0), Geometría.ProyectarPuntoSCU(new Point3d(3, 3, 2), Point3d.Origin, Geometría.kEjeZ));
            // VIEWDIR está en el SCP; ProyectarPuntoSCU la pasa al SCU
            ed.CurrentUserCoordinateSystem = cSCPGirado;
            // VIEWDIR is stored in UCS terms. Under cSCPGirado, UCS (1,0,1) is WCS (0,1,1).
            dwg.VariablesVista["VIEWDIR"] = new Point3d(1, 0, 1);
            // The numbers fit a projection done entirely in UCS terms: (3,3,2) moved along (1,0,1)
            // down to z = 0 gives (1,3,0).
            Comando.Cerca(new Point3d(1, 3, 0), Geometría.ProyectarPuntoSCP(new Point3d(3, 3, 2), Point3d.Origin, Geometría.kEjeZ));
            // In WCS, (3,3,2) moved along (0,1,1) by t = -2 lands at (3,1,0) on the plane z = 0.
            Comando.Cerca(new Point3d(3, 1, 0), Geometría.ProyectarPuntoSCU(new Point3d(3, 3, 2), Point3d.Origin, Geometría.kEjeZ));
        }

        [Fact]
        public void BDatosPasaDelSCPAlSCUYVuelve()
        {
            ed.CurrentUserCoordinateSystem = cSCPGirado;
            // UCS (1,0,0) is the origin (1,2,3) plus one unit along the UCS X axis, which is WCS
            // +Y, giving (1,3,3).
            Comando.Cerca(new Point3d(1, 3, 3), BDatos.SCPenSCU(new Point3d(1, 0, 0)));
            Comando.Cerca(new Point3d(1, 0, 0), BDatos.SCUenSCP(new Point3d(1, 3, 3)));
            // Vector conversions ignore the UCS origin and only rotate.
            Cerca(new Vector3d(0, 1, 0), BDatos.SCPenSCU(new Vector3d(1, 0, 0)));
            Cerca(new Vector3d(1, 0, 0), BDatos.SCUenSCP(new Vector3d(0, 1, 0)));
            Cerca(Geometría.kEjeZ, BDatos.ObtenerEjeZSCP(dwg));
            Plane plano = BDatos.ObtenerPlanoSCP(dwg);
            // The UCS plane passes through the UCS origin and keeps Z as its normal.
            Comando.Cerca(new Point3d(1, 2, 3), plano.PointOnPlane);
            Cerca(Geometría.kEjeZ, plano.UnitNormal);

            // En una presentación cuenta el SCP del espacio papel
            Assert.False(BDatos.EsEspacioPapel(dwg));
            // In the paper layout, the UCS is still the identity set by Dispose, so the rotated
            // model UCS no longer applies and (1,0,0) maps to itself.
            dwg.TileMode = false;
            Assert.True(BDatos.EsEspacioPapel(dwg));
            Comando.Cerca(new Point3d(1, 0, 0), BDatos.SCPenSCU(new Point3d(1, 0, 0)));
        }

        [Fact]
        public void BDatosSistemaDeObjeto()
        {
            // For normal +Z, the object coordinate system keeps the world X axis, whatever the
            // origin.
            Assert.Equal(Matrix3d.Identity.CoordinateSystem3d.Xaxis, BDatos.ObtenerMatrizSCOenSCU(new Point3d(5, 5, 5), Geometría.kEjeZ).CoordinateSystem3d.Xaxis);
            // For normal -Z, the X axis is (0,1,0)×(0,0,-1) = (-1,0,0). For normal +X, it is
            // (0,0,1)×(1,0,0) = (0,1,0).
            Cerca(new Vector3d(-1, 0, 0), BDatos.ObtenerEjeXdelSCO(new Vector3d(0, 0, -1)));
            Cerca(new Vector3d(0, 1, 0), BDatos.ObtenerEjeXdelSCO(new Vector3d(1, 0, 0)));
            // With normal X, the OCS Y axis is X×(0,1,0) = +Z. So (0,2,0) from origin (5,5,5)
            // lands at (5,5,7).
            Comando.Cerca(new Point3d(5, 5, 7), new Point3d(0, 2, 0).TransformBy(BDatos.ObtenerMatrizSCOenSCU(new Point3d(5, 5, 5), new Vector3d(1, 0, 0))));
        }

        [Fact]
        public void BDatosConvierteDesdeLaVista()
        {
            Point3d p, q;
            // In the initial view, the window corners in UCS are (0,0,0) and (12,9,0).
            BDatos.EsquinasVentana(out p, out q);
            Comando.Cerca(new Point3d(0, 0, 0), p);
            Comando.Cerca(new Point3d(12, 9, 0), q);

            // La vista mira a TARGET, que está en el SCP
            ed.CurrentUserCoordinateSystem = cSCPGirado;
            // The view target, the UCS origin, sits at WCS (1,2,3), and the view axes stay aligned
            // with the world axes. So view (1,1,0) is WCS (2,3,3).
            Comando.Cerca(new Point3d(2, 3, 3), BDatos.SCVenSCU(new Point3d(1, 1, 0)));
            Comando.Cerca(new Point3d(1, 1, 0), BDatos.SCUenSCV(new Point3d(2, 3, 3)));
            // The WCS offset (1,1,0) in UCS terms is x = 1 along WCS Y and y = -1 along -X, giving
            // (1,-1,0).
            Comando.Cerca(new Point3d(1, -1, 0), BDatos.SCVenSCP(new Point3d(1, 1, 0)));
            Comando.Cerca(new Point3d(-1, 1, 0), BDatos.SCPenSCV(new Point3d(1, 1, 0)));
            // Vector conversions ignore the target: (1,1,0) keeps its WCS value and only rotates
            // into the UCS.
            Cerca(new Vector3d(1, 1, 0), BDatos.SCVenSCU(new Vector3d(1, 1, 0)));
            Cerca(new Vector3d(1, -1, 0), BDatos.SCVenSCP(new Vector3d(1, 1, 0)));
        }

        [Fact]
        public void BDatosClonaYDibujaPuntosYRayos()
        {
            Database db = new Database();
            DBPoint original = new DBPoint(new Point3d(1, 1, 1));
            App.Support.CadEntityHelper.AppendEntityInTransaction(original, db);
            // The copy goes into the current space moved up 4 units, so the listing below shows
            // both (1,1,1) and (1,1,5).
            BDatos.ClonarYTransformar(db, new ObjectIdCollection(new[] { original.ObjectId }), db.CurrentSpaceId,
                Matrix3d.Displacement(new Vector3d(0, 0, 4)));
            using (Transacción ts = new Transacción(db))
            {
                ts.Iniciar();
                // Starting from the new database's PDMODE, drawing a point sets it to 99. Once the
                // test sets 3, the next call leaves it alone.
                BDatos.DibujarPunto(new Point3d(2, 2, 2), 1, ts.trans, db);
                Assert.Equal(99, db.Pdmode);
                db.Pdmode = 3;
                BDatos.DibujarPunto(new Point3d(3, 3, 3), 2, ts.trans, db);
                Assert.Equal(3, db.Pdmode);
                // A zero direction draws no ray and prints an error that includes the color index.
                BDatos.DibujarRayo(Point3d.Origin, new Vector3d(0, 0, 0), 5, ts.trans, db);
                // This is the only output expected in the whole test, so none of the earlier calls
                // may print anything.
                Assert.Equal("\nERROR DibujarRayo: vector cero :: ColorIndex = 5", salida.ToString());
                BDatos.DibujarRayo(Point3d.Origin, new Vector3d(0, 3, 0), 6, ts.trans, db);
                ts.Completar();

                // A second Iniciar reads back what the first one committed.
                ts.Iniciar();
                Entity[] espacio = ((BlockTableRecord)ts.trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead))
                    .Cast<ObjectId>().Select(id => (Entity)ts.trans.GetObject(id, OpenMode.ForRead)).ToArray();
                // Entities appear in insertion order. ColorIndex 256 (ByLayer) gets no suffix, so
                // only the points drawn with colors 1 and 2 show one.
                Assert.Equal(new[] { "(1,1,1)", "(1,1,5)", "(2,2,2) 1", "(3,3,3) 2" },
                    espacio.OfType<DBPoint>().Select(e => e.Position + (e.ColorIndex == 256 ? "" : " " + e.ColorIndex)));
                Ray rayo = espacio.OfType<Ray>().Single();
                // The direction (0,3,0) is stored normalized as (0,1,0).
                Cerca(new Vector3d(0, 1, 0), rayo.UnitDir);
                Assert.Equal(6, rayo.ColorIndex);
                ts.Completar();
            }
        }
    }
}
