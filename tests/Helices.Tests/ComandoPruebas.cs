/*
 * Runs HELICE+ end to end through Comando.Ejecutar. Console input supplies the base point and
 * angle, and each action operates the dialog on an Idle pass. Comando.SacarSplines then returns
 * and erases the splines the command drew. Dialog controls are found by name, and console output
 * is checked for the prompts and warnings the command prints.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Hélices.Pruebas
{
    /// <summary>
    /// HELICE+ de principio a fin: el cuadro de diálogo, la consola y el dibujo
    /// </summary>
    public class ComandoPruebas
    {
        /// <summary>
        /// xUnit builds a new instance for each test. Clearing the registry brings back the dialog
        /// defaults, and erasing old splines lets Assert.Single count only what this test draws.
        /// </summary>
        public ComandoPruebas()
        {
            Comando.BorrarRegistro();
            Comando.SacarSplines();
        }

        /// <summary>
        /// Horizontal distance from the vertical line through the axis point; Z is ignored.
        /// </summary>
        private static double RadioAlEje(Point3d p, Point3d eje) { return Math.Sqrt((p.X - eje.X) * (p.X - eje.X) + (p.Y - eje.Y) * (p.Y - eje.Y)); }

        [Fact]
        public void CilíndricaConLosValoresPorDefectoGiradaSobreElEjeZ()
        {
            // The input lines give the base point (1,2,0) and the angle 90. The helix dimensions
            // come from the dialog defaults.
            Comando.Ejecutar("1,2,0\n90\n", c => Comando.Pulsar(c, "btnAceptar"));

            Point3dCollection p = Assert.Single(Comando.SacarSplines()).PuntosAjuste;
            // The defaults give 3 turns of 24 segments plus the closing point, 73 in all.
            Assert.Equal(3 * 24 + 1, p.Count);
            foreach (Point3d q in p)
                Assert.Equal(1.0, RadioAlEje(q, new Point3d(1, 2, 0)), 9);
            // El punto inicial (2,2,0) girado 90°; antihoraria, cada segmento avanza -15°
            Comando.Cerca(new Point3d(1, 3, 0), p[0]);
            // Z rises 1/24 per segment, one unit per turn, so the last point p[72] is at height 3.
            Comando.Cerca(new Point3d(1 + Math.Cos(Math.PI * 75 / 180), 2 + Math.Sin(Math.PI * 75 / 180), 1.0 / 24), p[1]);
            Comando.Cerca(new Point3d(1, 3, 3), p[72]);
        }

        [Fact]
        public void UnaVersiónPosteriorDeAutoCADSirveYUnaAnteriorNo()
        {
            try
            {
                // Version 24.3 is accepted and 18.0 is refused with a message before any input is
                // read. Finally puts 18.1 back so a failed assertion doesn't leave the version
                // changed for later tests.
                Application.Version = new Version(24, 3);
                Comando.Ejecutar("0,0,0\n0\n", c => Comando.Pulsar(c, "btnAceptar"));
                Assert.Single(Comando.SacarSplines());
                Application.Version = new Version(18, 0);
                Assert.Contains("Se requiere como mínimo", Comando.Ejecutar(""));
            }
            finally
            {
                Application.Version = new Version(18, 1);
            }
        }

        [Fact]
        public void CónicaDelDiámetroDeLaBaseAlSuperior()
        {
            // The dialog fields hold diameters. The default base diameter of 2 and a top value of
            // 1 give radii 1 and 0.5.
            Comando.Ejecutar("0,0,0\n0\n", c =>
            {
                ((RadioButton)Comando.Control(c, "rbCónica")).Checked = true;
                Comando.Control(c, "tbRadioCara").Text = "1";
                Comando.Pulsar(c, "btnAceptar");
            });

            Point3dCollection p = Assert.Single(Comando.SacarSplines()).PuntosAjuste;
            Assert.Equal(1.0, RadioAlEje(p[0], Point3d.Origin), 9);
            // The radius changes linearly: at the midpoint p[36] it is halfway, at 0.75.
            Assert.Equal(0.75, RadioAlEje(p[36], Point3d.Origin), 9);
            Assert.Equal(0.5, RadioAlEje(p[72], Point3d.Origin), 9);
            Assert.Equal(3.0, p[72].Z, 9);
        }

        [Fact]
        public void EsféricaSobreLaEsferaDeLaBase()
        {
            // The sphere is centered on the base point (5,0,0) with the default radius 1, and the
            // helix ends at its top pole (5,0,1).
            Comando.Ejecutar("5,0,0\n0\n", c =>
            {
                ((RadioButton)Comando.Control(c, "rbEsférica")).Checked = true;
                Comando.Pulsar(c, "btnAceptar");
            });

            Point3dCollection p = Assert.Single(Comando.SacarSplines()).PuntosAjuste;
            Assert.Equal(3 * 24 + 1, p.Count);
            foreach (Point3d q in p)
                Assert.Equal(1.0, q.DistanceTo(new Point3d(5, 0, 0)), 9);
            Comando.Cerca(new Point3d(5, 0, 1), p[72]);
        }

        [Fact]
        public void ElCuadroRecuerdaLoAceptado()
        {
            Comando.Ejecutar("0,0,0\n0\n", c =>
            {
                ((RadioButton)Comando.Control(c, "rbCónica")).Checked = true;
                ((RadioButton)Comando.Control(c, "rbSentidoHorario")).Checked = true;
                ((RadioButton)Comando.Control(c, "rbAltura")).Checked = true;
                ((NumericUpDown)Comando.Control(c, "udNroVueltas")).Value = 2.5m;
                ((NumericUpDown)Comando.Control(c, "udNroSegmentos")).Value = 12;
                // Diameters 3 and 1 give a cone over a height of 5.
                Comando.Control(c, "tbRadioBase").Text = "3";
                Comando.Control(c, "tbRadioCara").Text = "1";
                Comando.Control(c, "tbAltura").Text = "5";
                Comando.Pulsar(c, "btnAceptar");
            });
            // 2.5 turns of 12 segments gives 30 segments, plus the closing point makes 31.
            Assert.Equal(31, Assert.Single(Comando.SacarSplines()).PuntosAjuste.Count);

            List<string> leído = new List<string>();
            // A second run in the same test opens the dialog with the values stored when the first
            // run was accepted. The constructor cleared the registry only before the first run.
            Comando.Ejecutar("", c =>
            {
                foreach (string nombre in new[] { "rbCónica", "rbSentidoHorario", "rbAltura" })
                    leído.Add(((RadioButton)Comando.Control(c, nombre)).Checked.ToString());
                leído.Add(((NumericUpDown)Comando.Control(c, "udNroVueltas")).Value.ToString("0.00"));
                leído.Add(((NumericUpDown)Comando.Control(c, "udNroSegmentos")).Value.ToString("0"));
                foreach (string nombre in new[] { "tbRadioBase", "tbRadioCara", "tbAltura", "tbPaso" })
                    leído.Add(Comando.Control(c, nombre).Text);
                Comando.Pulsar(c, "btnCancelar");
            });
            // Text fields show four decimals. The pitch 2.0000 is derived as height 5 over 2.5
            // turns.
            Assert.Equal(new[] { "True", "True", "True", "2.50", "12", "3.0000", "1.0000", "5.0000", "2.0000" }, leído);
        }

        /// <summary>
        /// DrawToBitmap renders the panel into a bitmap of its own size, so pixels can be counted
        /// without capturing the screen.
        /// </summary>
        private static Bitmap Pintar(Control vista)
        {
            Bitmap imagen = new Bitmap(vista.Width, vista.Height);
            vista.DrawToBitmap(imagen, new Rectangle(0, 0, vista.Width, vista.Height));
            return imagen;
        }

        /// <summary>
        /// Counts pixels of exactly (0,127,255), the color the preview test below uses to measure
        /// the drawn helix.
        /// </summary>
        private static int Azules(Bitmap imagen)
        {
            int azules = 0;
            for (int x = 0; x < imagen.Width; x++)
                for (int y = 0; y < imagen.Height; y++)
                    if (imagen.GetPixel(x, y).ToArgb() == Color.FromArgb(0, 127, 255).ToArgb())
                        azules++;
            return azules;
        }

        [Fact]
        public void LaVistaPreviaDibujaLaHéliceYSeRedibujaAlCambiar()
        {
            // The pixel counts before and after the change must differ, and more than one Paint
            // must follow the value change.
            int antes = 0, después = 0, repintados = 0;
            Comando.Ejecutar("", c =>
            {
                Control vista = Comando.Control(c, "pnlPreview");
                antes = Azules(Pintar(vista));
                // The handler is attached after the first rendering, so it counts only repaints
                // caused by the change of turns.
                vista.Paint += (s, e) => repintados++;
                ((NumericUpDown)Comando.Control(c, "udNroVueltas")).Value = 8;
                // Update forces the pending repaint before the second pixel count.
                vista.Update();
                después = Azules(Pintar(vista));
                Comando.Pulsar(c, "btnCancelar");
            });
            Assert.True(antes > 100);
            Assert.True(repintados > 1);
            Assert.NotEqual(antes, después);
        }

        [Fact]
        public void LosCamposNoVálidosAvisanYElCuadroSigueAbiertoHastaQueSeCorrigen()
        {
            List<string> estados = new List<string>();
            // Aceptar comprueba todos los campos; en la esférica recalcula los demás desde la base,
            // así que allí se comprueba al salir del campo, como ocurre antes de pulsar Aceptar
            Action<DlgHélices, string, string> rechazar = (c, campo, texto) =>
            {
                if (((RadioButton)Comando.Control(c, "rbEsférica")).Checked)
                    Comando.Escribir(c, campo, texto);
                else
                {
                    Comando.Control(c, campo).Text = texto;
                    Comando.Pulsar(c, "btnAceptar");
                }
                estados.Add(c.DialogResult + " " + c.Visible);
                // Resets the field to 2 so the next case starts from valid input.
                Comando.Control(c, campo).Text = "2";
            };
            // The input gives the base point and then an empty line, so the angle takes its
            // default. The dialog stays open after the first action, so the second action runs on
            // a later Idle pass.
            string salida = Comando.Ejecutar("0,0,0\n\n", c =>
            {
                rechazar(c, "tbRadioBase", "");
                rechazar(c, "tbRadioBase", "-1");
                rechazar(c, "tbPaso", "abc");
                rechazar(c, "tbPaso", "0");
                ((RadioButton)Comando.Control(c, "rbCónica")).Checked = true;
                // A zero base diameter makes the zero top diameter on the next line an error about
                // both being zero.
                Comando.Control(c, "tbRadioBase").Text = "0";
                rechazar(c, "tbRadioCara", "0");
                ((RadioButton)Comando.Control(c, "rbEsférica")).Checked = true;
                // On the sphere, a top diameter or a height of 50 exceeds the base sphere.
                rechazar(c, "tbRadioCara", "50");
                rechazar(c, "tbAltura", "50");
            }, c =>
            {
                // En una espera posterior del mismo comando: el valor corregido se acepta
                ((RadioButton)Comando.Control(c, "rbCilíndrica")).Checked = true;
                Comando.Control(c, "tbRadioBase").Text = "6";
                Comando.Pulsar(c, "btnAceptar");
            });
            Assert.All(estados, e => Assert.Equal("None True", e));
            // Seven rejections, one per warning below, in the same order.
            Assert.Equal(7, estados.Count);
            string[] avisos = { Mensajes.RadioBaseInválido, Mensajes.RadioBaseNO, Mensajes.PasoAlturaHeliceNO, Mensajes.PasoAlturaHeliceNO,
                Mensajes.RadioCaraYBaseCero, Mensajes.RadioCaraMayor, Mensajes.AlturaHeliceMayor };
            // Each warning is printed as "[title] message" on its own line. Only lines starting
            // with "[" are compared, in order.
            Assert.Equal(avisos.Select(a => "[" + Mensajes.ErrorNúmeroWindowTitle + "] " + a), salida.Split('\n').Where(l => l.StartsWith("[")));
            // The accepted base diameter of 6 gives a cylinder of radius 3.
            foreach (Point3d q in Assert.Single(Comando.SacarSplines()).PuntosAjuste)
                Assert.Equal(3.0, RadioAlEje(q, Point3d.Origin), 9);
        }

        [Fact]
        public void LosCamposSeCalculanUnosDeOtros()
        {
            List<string> textos = new List<string>();
            Func<DlgHélices, string, string> texto = (c, campo) => Comando.Control(c, campo).Text;
            Comando.Ejecutar("", c =>
            {
                // A pitch of 2 over the default 3 turns makes the height 6. With height selected,
                // 4.5 over 3 turns gives a pitch of 1.5.
                Comando.Escribir(c, "tbPaso", "2");
                textos.Add(texto(c, "tbAltura"));
                ((RadioButton)Comando.Control(c, "rbAltura")).Checked = true;
                Comando.Escribir(c, "tbAltura", "4.5");
                textos.Add(texto(c, "tbPaso"));
                ((RadioButton)Comando.Control(c, "rbEsférica")).Checked = true;
                // On the sphere, base diameter 4 (radius 2) gives height 2. A top diameter of 2
                // then gives √(2²−1²) = 1.7321, and height 1 gives a top diameter of 2·√(4−1) =
                // 3.4641.
                Comando.Escribir(c, "tbRadioBase", "4");
                textos.Add(texto(c, "tbAltura"));
                Comando.Escribir(c, "tbRadioCara", "2");
                textos.Add(texto(c, "tbAltura"));
                Comando.Escribir(c, "tbAltura", "1");
                textos.Add(texto(c, "tbRadioCara"));
                ((RadioButton)Comando.Control(c, "rbCilíndrica")).Checked = true;
                // Going back to the cylinder makes the top diameter equal the base, 4.0000.
                textos.Add(texto(c, "tbRadioCara"));
                Comando.Pulsar(c, "btnCancelar");
            });
            Assert.Equal(new[] { "6.0000", "1.5000", "2.0000", "1.7321", "3.4641", "4.0000" }, textos);
        }

        [Fact]
        public void LosBotonesDeDesignarPidenLaDistanciaEnLaLíneaDeComandos()
        {
            List<string> textos = new List<string>();
            Action<DlgHélices, string, string> designar = (c, botón, campo) =>
            {
                Comando.Pulsar(c, botón);
                // The " oculto" suffix would show the dialog still hidden after the pick. Every
                // expected text shows it visible again.
                textos.Add(Comando.Control(c, campo).Text + (c.Visible ? "" : " oculto"));
            };
            // "Radio" switches the base prompt to a radius, and 1.5 gives diameter 3. Pitch 2 over
            // 3 turns gives height 6. On the sphere of radius 1.5, 6 is rejected and 1 (radius
            // 0.5) gives height √(2.25−0.25) = 1.4142. Height 2 is rejected, and 0.5 gives top
            // diameter 2·√2 = 2.8284.
            string salida = Comando.Ejecutar("Radio\n1.5\n2\n6\n1\n2\n0.5\n", c =>
            {
                designar(c, "btnBasePick", "tbRadioBase");
                designar(c, "btnPasoPick", "tbAltura");
                ((RadioButton)Comando.Control(c, "rbEsférica")).Checked = true;
                designar(c, "btnCaraPick", "tbAltura");
                designar(c, "btnAlturaPick", "tbRadioCara");
                Comando.Pulsar(c, "btnCancelar");
            });
            Assert.Equal(new[] { "3.0000", "6.0000", "1.4142", "2.8284" }, textos);
            Assert.Contains(Mensajes.DiámetroPregunta, salida);
            Assert.Contains(Mensajes.RadioCaraLongError, salida);
            Assert.Contains(Mensajes.AlturaHeliceLongError, salida);
        }

        [Fact]
        public void AcercaDeSeAbreSobreElCuadro()
        {
            string visto = null;
            Comando.Ejecutar("", c =>
            {
                // The About dialog is modal, so it is operated from its own Idle handler. The
                // handler removes itself once the dialog appears so it runs only once.
                EventHandler alEsperar = null;
                alEsperar = (s, e) =>
                {
                    DlgAcercaDe acerca = System.Windows.Forms.Application.OpenForms.OfType<DlgAcercaDe>().FirstOrDefault(f => f.Visible);
                    if (acerca == null)
                        return;
                    System.Windows.Forms.Application.Idle -= alEsperar;
                    // The About dialog must be owned by the helix dialog.
                    visto = (acerca.Owner == c) + " " + Comando.Control(acerca, "lbProducto").Text;
                    Comando.Pulsar(acerca, "btnAceptar");
                };
                System.Windows.Forms.Application.Idle += alEsperar;
                Comando.Pulsar(c, "btnAcercaDe");
                // This runs only after the modal About dialog has been closed by the nested
                // handler.
                Comando.Pulsar(c, "btnCancelar");
            });
            Assert.StartsWith("True Hélices", visto);
        }

        [Fact]
        public void CancelarElCuadroOElÁnguloNoDibujaNada()
        {
            // Cancelling the dialog ends the command before the base-point prompt, so that prompt
            // never appears.
            string salida = Comando.Ejecutar("0,0,0\n", c => Comando.Pulsar(c, "btnCancelar"));
            Assert.DoesNotContain(Mensajes.PuntoCentroInferior, salida);
            // After Accept, the angle prompt finds no input left and the command ends without
            // drawing.
            salida = Comando.Ejecutar("0,0,0\n", c => Comando.Pulsar(c, "btnAceptar"));
            Assert.Contains("Ángulo Hélice", salida);
            Assert.Empty(Comando.SacarSplines());
        }
    }
}
