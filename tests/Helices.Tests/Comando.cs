using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Hélices;
using Microsoft.Win32;
using Xunit;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hélices.Pruebas
{
    /// <summary>
    /// Ejecuta HELICE+ como lo hace AutoCAD: la consola da lo escrito y la prueba actúa sobre el cuadro de diálogo
    /// </summary>
    public static class Comando
    {
        public static Database Dibujo { get { return Application.DocumentManager.MdiActiveDocument.Database; } }

        public static void BorrarRegistro()
        {
            // false: no exception when the key is missing. The dialog then opens with its
            // defaults.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + Parámetros.AppName, false);
        }

        /// <summary>
        /// Searches nested controls. A wrong name fails on [0] with an index exception.
        /// </summary>
        public static Control Control(Form cuadro, string nombre) { return cuadro.Controls.Find(nombre, true)[0]; }

        public static void Pulsar(Form cuadro, string botón) { ((Button)Control(cuadro, botón)).PerformClick(); }

        // Salir del campo: el cuadro comprueba el valor escrito
        public static void Escribir(Form cuadro, string campo, string texto)
        {
            Control control = Control(cuadro, campo);
            control.Text = texto;
            // Setting Text does not raise Leave. OnLeave is protected, so it is invoked by
            // reflection to run the field's check and recalculation.
            typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        public static void Cerca(Point3d esperado, Point3d real)
        {
            Assert.True(real.IsEqualTo(esperado, new Tolerance(1e-9, 1e-9)), "se esperaba " + esperado + " y es " + real);
        }

        /// <summary>
        /// Ejecuta el comando; cada paso actúa sobre el cuadro abierto en una espera posterior y el último debe cerrarlo.
        /// Devuelve lo escrito en la consola
        /// </summary>
        public static string Ejecutar(string entrada, params Action<DlgHélices>[] pasos)
        {
            StringWriter salida = new StringWriter();
            Console.SetIn(new StringReader(entrada));
            Console.SetOut(salida);
            int paso = 0;
            // Idle fires while the modal dialog waits for input. Each step runs once and in order,
            // and later idles do nothing. If no step closes the dialog, the command never returns.
            EventHandler alEsperar = (s, e) =>
            {
                // Only a visible dialog counts, so no step runs while the dialog is hidden for a
                // command-line pick.
                DlgHélices cuadro = System.Windows.Forms.Application.OpenForms.OfType<DlgHélices>().FirstOrDefault(f => f.Visible);
                if (cuadro != null && paso < pasos.Length)
                    pasos[paso++](cuadro);
            };
            System.Windows.Forms.Application.Idle += alEsperar;
            try
            {
                Comandos.Hélice();
            }
            finally
            {
                // Unhooked so the next command does not replay these steps.
                System.Windows.Forms.Application.Idle -= alEsperar;
                // Console output goes back to standard output. Console input stays on the reader.
                Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            }
            return salida.ToString();
        }

        /// <summary>
        /// Las splines del espacio modelo, que se borran para la prueba siguiente
        /// </summary>
        public static Spline[] SacarSplines()
        {
            using (Transacción ts = new Transacción(Dibujo))
            {
                ts.Iniciar();
                BlockTableRecord espacio = (BlockTableRecord)ts.trans.GetObject(Dibujo.CurrentSpaceId, OpenMode.ForRead);
                // Every entity is opened for write so the splines can be erased. The array keeps
                // the objects, so callers still read their fit points.
                Spline[] splines = espacio.Cast<ObjectId>().Select(id => ts.trans.GetObject(id, OpenMode.ForWrite)).OfType<Spline>().ToArray();
                foreach (Spline s in splines)
                    s.Erase(true);
                ts.Completar();
                return splines;
            }
        }
    }
}
