/*
 * Tests the spherical helix point generator, the drag jig that rotates a helix, and Registro,
 * which stores dialog parameters under a current-user registry key named for the application.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Microsoft.Win32;
using Xunit;

namespace Hélices.Pruebas
{
    public class ClasesPruebas
    {
        [Fact]
        public void LaHéliceEsféricaSubeSobreLaEsferaDesdeElEcuador()
        {
            Point3d centro = new Point3d(1, 2, 3);
            // 25 points means two turns of 12 segments plus the closing point. On the sphere of
            // radius 2, Z climbs 0.75 per turn from the equator at 3 to 4.5.
            Point3dCollection horaria = new HéliceEsférica(centro, 2.0, 1.5, 2.0, Sentido.Horario, 12).ObtenerPuntos();
            Point3dCollection antihoraria = new HéliceEsférica(centro, 2.0, 1.5, 2.0, Sentido.Antihorario, 12).ObtenerPuntos();

            Assert.Equal(2 * 12 + 1, horaria.Count);
            foreach (Point3d p in horaria)
                Assert.Equal(2.0, p.DistanceTo(centro), 9);
            // The first point is the center plus the radius along X.
            Comando.Cerca(new Point3d(3, 2, 3), horaria[0]);
            Assert.Equal(3.75, horaria[12].Z, 9);
            Assert.Equal(4.5, horaria[24].Z, 9);
            // Cada vuelta vuelve a la dirección inicial; el sentido decide hacia dónde gira
            Assert.Equal(2.0, horaria[12].Y, 9);
            Assert.True(horaria[3].Y > 2.0);
            Assert.True(antihoraria[3].Y < 2.0);
        }

        [Fact]
        public void LaHéliceArrastradaVuelveAlÁnguloCero()
        {
            // Como AutoCAD al mover el cursor: Sampler y, si hay cambio, Update
            Point3dCollection puntos = new Point3dCollection();
            puntos.Add(new Point3d(2, 0, 0));
            HéliceJig jig = new HéliceJig(Point3d.Origin, 0.0, Matrix3d.Identity, new Spline(puntos, Geometría.kEjeX, Geometría.kEjeX, 2, 0));
            EntityJig arrastre = jig;
            // Each Sampler call reads one input line as the angle. "90" turns the start (2,0,0) to
            // (0,2,0), and "0" turns it back.
            Console.SetIn(new StringReader("90\n0\n"));
            foreach (Point3d esperado in new[] { new Point3d(0, 2, 0), new Point3d(2, 0, 0) })
            {
                Assert.Equal(SamplerStatus.OK, arrastre.Sampler(new JigPrompts()));
                arrastre.Update();
                Comando.Cerca(esperado, ((Spline)jig.GetEntity()).PuntosAjuste[0]);
            }
            // The jig keeps the last angle read, which is 0.
            Assert.Equal(0.0, jig.Ángulo());
        }

        [Fact]
        public void ElRegistroGuardaLoQueEscribeElDiálogoYDaLosValoresPorDefecto()
        {
            // The false argument makes the deletion tolerate a missing key, so the defaults below
            // are read.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\HélicesPruebas", false);
            Registro registro = new Registro("HélicesPruebas");
            Assert.Equal(24, registro.LeerEntero(Parámetros.NroSegmentos, 24));
            Assert.Equal(3.0, registro.LeerReal(Parámetros.NroVueltas, 3.0));
            // Without a default, reading an absent value throws.
            Assert.ThrowsAny<Exception>(() => registro.LeerEntero(Parámetros.Tipo));

            CultureInfo cultura = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Under es-ES the decimal separator is a comma. Reading back 2.75 and 4.5 after
                // the culture is restored shows the stored values do not depend on the culture
                // they were written in.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");
                registro.EscribirDato(Parámetros.Tipo, 2);
                // A decimal written here reads back as the integer 36.
                registro.EscribirDato(Parámetros.NroSegmentos, 36m);
                registro.EscribirDato(Parámetros.NroVueltas, 2.75m);
                registro.EscribirDato(Parámetros.Paso, 4.5);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
            }

            // A second instance reads back the values the first one wrote.
            Registro leído = new Registro("HélicesPruebas");
            Assert.Equal(2, leído.LeerEntero(Parámetros.Tipo));
            Assert.Equal(36, leído.LeerEntero(Parámetros.NroSegmentos, 24));
            Assert.Equal(2.75, leído.LeerReal(Parámetros.NroVueltas, 3.0));
            Assert.Equal(4.5, leído.LeerReal(Parámetros.Paso, 3.0));
        }
    }
}
