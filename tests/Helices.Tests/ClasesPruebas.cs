using System;
using System.Globalization;
using System.Threading;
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
            Point3dCollection horaria = new HéliceEsférica(centro, 2.0, 1.5, 2.0, Sentido.Horario, 12).ObtenerPuntos();
            Point3dCollection antihoraria = new HéliceEsférica(centro, 2.0, 1.5, 2.0, Sentido.Antihorario, 12).ObtenerPuntos();

            Assert.Equal(2 * 12 + 1, horaria.Count);
            foreach (Point3d p in horaria)
                Assert.Equal(2.0, p.DistanceTo(centro), 9);
            Comando.Cerca(new Point3d(3, 2, 3), horaria[0]);
            Assert.Equal(3.75, horaria[12].Z, 9);
            Assert.Equal(4.5, horaria[24].Z, 9);
            // Cada vuelta vuelve a la dirección inicial; el sentido decide hacia dónde gira
            Assert.Equal(2.0, horaria[12].Y, 9);
            Assert.True(horaria[3].Y > 2.0);
            Assert.True(antihoraria[3].Y < 2.0);
        }

        [Fact]
        public void ElRegistroGuardaLoQueEscribeElDiálogoYDaLosValoresPorDefecto()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\HélicesPruebas", false);
            Registro registro = new Registro("HélicesPruebas");
            Assert.Equal(24, registro.LeerEntero(Parámetros.NroSegmentos, 24));
            Assert.Equal(3.0, registro.LeerReal(Parámetros.NroVueltas, 3.0));
            Assert.ThrowsAny<Exception>(() => registro.LeerEntero(Parámetros.Tipo));

            CultureInfo cultura = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");
                registro.EscribirDato(Parámetros.Tipo, 2);
                registro.EscribirDato(Parámetros.NroSegmentos, 36m);
                registro.EscribirDato(Parámetros.NroVueltas, 2.75m);
                registro.EscribirDato(Parámetros.Paso, 4.5);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
            }

            Registro leído = new Registro("HélicesPruebas");
            Assert.Equal(2, leído.LeerEntero(Parámetros.Tipo));
            Assert.Equal(36, leído.LeerEntero(Parámetros.NroSegmentos, 24));
            Assert.Equal(2.75, leído.LeerReal(Parámetros.NroVueltas, 3.0));
            Assert.Equal(4.5, leído.LeerReal(Parámetros.Paso, 3.0));
        }
    }
}
