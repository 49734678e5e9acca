/*
 * Runs a dialog that collects the parameters of a cylindrical, conical or spherical helix,
 * previews the helix in a panel and then draws it in the active drawing. The constructor starts
 * from built-in defaults, overlays values saved in the registry, forces them into a consistent
 * shape for the chosen type and copies them into the controls. The double fields (radii, height,
 * pitch, turns) are the working state: every text-box validator and pick button updates them and
 * re-derives the dependent values, and the paint handler rebuilds the preview from them. When the
 * user accepts, btnAceptar_click revalidates each enabled input and saves the choices back to the
 * registry. The caller then uses DibujarHélice to ask for a base point and trace the helix.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using App.Support;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace Hélices
{
    /// <summary>
    /// Modal form whose fields hold radii as half of the diameters typed in the boxes; tbRadioBase
    /// and tbRadioCara always show twice radioBase and radioCara.
    /// </summary>
    public sealed class DlgHélices:Form
    {
        public DlgHélices()
        {
            #region "Diseño creado por VisualStudio"
            InitializeComponent();
            #endregion

            #region "Configuración de los controles"
            // Keeps preview painting off while fields and controls are still being filled, because
            // setting Checked or Value below raises event handlers before every field is
            // consistent.
            Text = Mensajes.FormTitle;
            // Se inhabilita dibujar
            userAction = false;
            // Establecer los íconos de los botones
            btnBasePick.Image = Visuals.PickSetBitmap;
            btnCaraPick.Image = Visuals.PickSetBitmap;
            btnPasoPick.Image = Visuals.PickSetBitmap;
            btnAlturaPick.Image = Visuals.PickSetBitmap;
            pnlPreview.BackColor = Color.FromArgb(254, 252, 240);

            // Built-in defaults, used as they are when the registry cannot be read; altura 3 over
            // 3 turns gives a pitch of 1.
            nroVueltas = 3.0;
            nroSegmentos = 24;
            radioBase = 1.0;
            radioCara = 1.0;
            paso = 1.0;
            altura = 3.0;
            tipoHélice = Tipo.Cilíndrica;
            sentido = Sentido.Antihorario;
            dimensiónDada = Dimensión.Paso;

            #endregion

            #region "Leer del registro"
            // Toman los valores por defecto
            try
            {
                // Reads the saved settings; any exception keeps whatever was assigned before the
                // failing read. A stored type of 0 is cylindrical, 1 is conical and any other
                // number is spherical.
                Registro registro = new Registro(Parámetros.AppName);
                switch (registro.LeerEntero(Parámetros.Tipo))
                {
                    case 0:
                        tipoHélice = Tipo.Cilíndrica;
                        break;
                    case 1:
                        tipoHélice = Tipo.Cónica;
                        break;
                    default:
                        tipoHélice = Tipo.Esférica;
                        break;
                }
                sentido = (registro.LeerEntero(Parámetros.Sentido) == 0) ? Sentido.Horario : Sentido.Antihorario;
                dimensiónDada = (registro.LeerEntero(Parámetros.DimensiónDada) == 0) ? Dimensión.Paso : Dimensión.Altura;
                nroVueltas = registro.LeerReal(Parámetros.NroVueltas, 3.0);
                nroSegmentos = registro.LeerEntero(Parámetros.NroSegmentos, 24);
                // The registry holds diameters, so they are halved into radii; the fallback of 2.0
                // becomes a radius of 1.0.
                radioBase = 0.5 * registro.LeerReal(Parámetros.RadioBase, 2.0);
                radioCara = 0.5 * registro.LeerReal(Parámetros.RadioCara, 2.0);
                // The value stored under the Paso key is taken as the height, which matches what
                // btnAceptar_click writes under that key from tbAltura.
                altura = registro.LeerReal(Parámetros.Paso, 3.0);
            }
            catch
            {
                // Los valores se han definido previamente.
            }
            #endregion

            // Makes the loaded values fit the type: a cylinder has equal radii; a sphere needs
            // radioCara below radioBase and a height no greater than radioBase.
            if (tipoHélice == Tipo.Cilíndrica)
                radioCara = radioBase;
            else if (tipoHélice == Tipo.Esférica)
            {
                if (radioCara >= radioBase)
                    radioCara = 0.0;
                if (altura > radioBase)
                    altura = radioBase;
            }

            // The pitch is always derived from height and turns at start-up, e.g. altura 6 with 4
            // turns gives paso 1.5.
            paso = altura / nroVueltas;

            Database dbase = Application.DocumentManager.MdiActiveDocument.Database;
            // Shows the turns with the drawing's linear precision, but never fewer than 2
            // decimals.
            udNroVueltas.DecimalPlaces = (dbase.Luprec < 2) ? 2 : dbase.Luprec;
            udNroVueltas.Value = Convert.ToDecimal(nroVueltas);

            udNroSegmentos.Value = Convert.ToDecimal(nroSegmentos);
            tbRadioBase.Text = Converter.DistanceToString(radioBase * 2.0);
            tbRadioCara.Text = Converter.DistanceToString(radioCara * 2.0);
            tbPaso.Text = Converter.DistanceToString(paso);
            tbAltura.Text = Converter.DistanceToString(altura);

            // Setting Checked raises rbTipo_CheckedChanged, which may adjust radii and height
            // again and enables the radius controls for the type.
            switch (tipoHélice)
            {
                case Tipo.Cilíndrica:
                    rbCilíndrica.Checked = true;
                    break;
                case Tipo.Cónica:
                    rbCónica.Checked = true;
                    break;
                default:
                    rbEsférica.Checked = true;
                    // The spherical type only accepts height as the given dimension, since its
                    // pitch follows from the radii.
                    dimensiónDada = Dimensión.Altura;
                    break;
            }

            switch (sentido)
            {
                case Sentido.Horario:
                    rbSentidoHorario.Checked = true;
                    break;
                default:
                    rbSentidoAntihorario.Checked = true;
                    break;
            }

            // Enables the pitch box or the height box to match the given dimension; for a sphere
            // the pitch option is also disabled.
            switch (dimensiónDada)
            {
                case Dimensión.Paso:
                    rbPaso.Checked = true;
                    GestionarRadios(true);
                    break;
                default:
                    rbAltura.Checked = true;
                    GestionarRadios(false);
                    if (tipoHélice == Tipo.Esférica)
                        rbPaso.Enabled = false;
                    break;
            }

            #region "Agregar tips a los botones"
            toolTip = new Autodesk.Internal.Windows.ControlToolTip();
            toolTip.SetToolTip(btnAlturaPick, UiStrings.TT_ALTURA);
            toolTip.SetToolTip(btnPasoPick, UiStrings.TT_PASO);
            toolTip.SetToolTip(btnBasePick, UiStrings.TT_INICIAL);
            toolTip.SetToolTip(btnCaraPick, UiStrings.TT_FINAL);
            #endregion

            // Se habilita dibujar la vista previa
            userAction = true;
        }

        #region "Variables de clase"
        /// <summary>
        /// Tooltip shown over the four pick buttons.
        /// </summary>
        private Autodesk.Internal.Windows.ControlToolTip toolTip;


        private IContainer components;
        private Button btnAceptar;
        private Button btnCancelar;
        private PictureBox pnlPreview;
        private Button btnAcercaDe;
        private GroupBox gbTipo;
        private RadioButton rbEsférica;
        private RadioButton rbCónica;
        private RadioButton rbCilíndrica;
        private GroupBox gbNroVueltas;
        private Label lbNroSegmentos;
        private Label lbNroVueltas;
        private GroupBox gbSentido;
        private RadioButton rbSentidoAntihorario;
        private RadioButton rbSentidoHorario;
        private GroupBox gbDimensiones;
        private Label lbRadioBase;
        private TextBox tbRadioBase;
        private Button btnBasePick;
        private Label lbRadioCara;
        private TextBox tbRadioCara;
        private Button btnCaraPick;
        private GroupBox gbDimensionDada;
        private TextBox tbPaso;
        private Button btnAlturaPick;
        private Button btnPasoPick;
        private TextBox tbAltura;
        private RadioButton rbAltura;
        private RadioButton rbPaso;
        #endregion

        #region "Código ayudante de las propiedades"
        private NumericUpDown udNroSegmentos;
        private NumericUpDown udNroVueltas;
        #endregion

        #region "Declaración de las variables de la clase"
        /// <summary>
        /// Working values: radioBase and radioCara are radii (half the shown diameters), altura is
        /// the total height and paso is altura divided by nroVueltas.
        /// </summary>
        private double altura,
                       radioBase,
                       radioCara,
                       paso,
                       nroVueltas;
        private int nroSegmentos;
        /// <summary>
        /// False only while the constructor runs; pnlPreview_paint draws nothing until it becomes
        /// true.
        /// </summary>
        private bool userAction;
        private Sentido sentido;
        /// <summary>
        /// Base point of the helix; stays at its default until DibujarHélice receives a point, and
        /// the preview uses it only to build points that are later fitted to the panel.
        /// </summary>
        private Point3d ptDestino;
        private Dimensión dimensiónDada;
        private Tipo tipoHélice;
        #endregion

        #region "Dispose and InitializeComponent"
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container only on an explicit dispose, then lets
            // the form release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAceptar = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.pnlPreview = new System.Windows.Forms.PictureBox();
            this.btnAcercaDe = new System.Windows.Forms.Button();
            this.gbTipo = new System.Windows.Forms.GroupBox();
            this.rbEsférica = new System.Windows.Forms.RadioButton();
            this.rbCónica = new System.Windows.Forms.RadioButton();
            this.rbCilíndrica = new System.Windows.Forms.RadioButton();
            this.gbNroVueltas = new System.Windows.Forms.GroupBox();
            this.udNroVueltas = new System.Windows.Forms.NumericUpDown();
            this.udNroSegmentos = new System.Windows.Forms.NumericUpDown();
            this.lbNroSegmentos = new System.Windows.Forms.Label();
            this.lbNroVueltas = new System.Windows.Forms.Label();
            this.gbSentido = new System.Windows.Forms.GroupBox();
            this.rbSentidoAntihorario = new System.Windows.Forms.RadioButton();
            this.rbSentidoHorario = new System.Windows.Forms.RadioButton();
            this.gbDimensiones = new System.Windows.Forms.GroupBox();
            this.btnCaraPick = new System.Windows.Forms.Button();
            this.btnBasePick = new System.Windows.Forms.Button();
            this.lbRadioCara = new System.Windows.Forms.Label();
            this.tbRadioCara = new System.Windows.Forms.TextBox();
            this.lbRadioBase = new System.Windows.Forms.Label();
            this.tbRadioBase = new System.Windows.Forms.TextBox();
            this.btnPasoPick = new System.Windows.Forms.Button();
            this.btnAlturaPick = new System.Windows.Forms.Button();
            this.gbDimensionDada = new System.Windows.Forms.GroupBox();
            this.rbAltura = new System.Windows.Forms.RadioButton();
            this.rbPaso = new System.Windows.Forms.RadioButton();
            this.tbAltura = new System.Windows.Forms.TextBox();
            this.tbPaso = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pnlPreview)).BeginInit();
            this.gbTipo.SuspendLayout();
            this.gbNroVueltas.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udNroVueltas)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udNroSegmentos)).BeginInit();
            this.gbSentido.SuspendLayout();
            this.gbDimensiones.SuspendLayout();
            this.gbDimensionDada.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAceptar
            // 
            this.btnAceptar.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnAceptar.Location = new System.Drawing.Point(192, 235);
            this.btnAceptar.Name = "btnAceptar";
            this.btnAceptar.Size = new System.Drawing.Size(80, 23);
            this.btnAceptar.TabIndex = 5;
            this.btnAceptar.Text = "Aceptar";
            this.btnAceptar.UseVisualStyleBackColor = true;
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_click);
            // 
            // btnCancelar
            // 
            this.btnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelar.Location = new System.Drawing.Point(283, 235);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(80, 23);
            this.btnCancelar.TabIndex = 6;
            this.btnCancelar.Text = "Cancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            // 
            // pnlPreview
            // 
            this.pnlPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlPreview.Location = new System.Drawing.Point(426, 17);
            this.pnlPreview.Name = "pnlPreview";
            this.pnlPreview.Size = new System.Drawing.Size(202, 201);
            this.pnlPreview.TabIndex = 2;
            this.pnlPreview.TabStop = false;
            this.pnlPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlPreview_paint);
            // 
            // btnAcercaDe
            // 
            this.btnAcercaDe.Location = new System.Drawing.Point(374, 235);
            this.btnAcercaDe.Name = "btnAcercaDe";
            this.btnAcercaDe.Size = new System.Drawing.Size(80, 23);
            this.btnAcercaDe.TabIndex = 7;
            this.btnAcercaDe.Text = "Acerca de";
            this.btnAcercaDe.UseVisualStyleBackColor = true;
            this.btnAcercaDe.Click += new System.EventHandler(this.btnAcercaDe_click);
            // 
            // gbTipo
            // 
            this.gbTipo.Controls.Add(this.rbEsférica);
            this.gbTipo.Controls.Add(this.rbCónica);
            this.gbTipo.Controls.Add(this.rbCilíndrica);
            this.gbTipo.Location = new System.Drawing.Point(12, 12);
            this.gbTipo.Name = "gbTipo";
            this.gbTipo.Size = new System.Drawing.Size(92, 108);
            this.gbTipo.TabIndex = 0;
            this.gbTipo.TabStop = false;
            this.gbTipo.Text = "Tipo";
            // 
            // rbEsférica
            // 
            this.rbEsférica.AutoSize = true;
            this.rbEsférica.Location = new System.Drawing.Point(12, 77);
            this.rbEsférica.Name = "rbEsférica";
            this.rbEsférica.Size = new System.Drawing.Size(63, 17);
            this.rbEsférica.TabIndex = 2;
            this.rbEsférica.TabStop = true;
            this.rbEsférica.Text = "Esférica";
            this.rbEsférica.UseVisualStyleBackColor = true;
            this.rbEsférica.CheckedChanged += new System.EventHandler(this.rbTipo_CheckedChanged);
            // 
            // rbCónica
            // 
            this.rbCónica.AutoSize = true;
            this.rbCónica.Location = new System.Drawing.Point(12, 50);
            this.rbCónica.Name = "rbCónica";
            this.rbCónica.Size = new System.Drawing.Size(58, 17);
            this.rbCónica.TabIndex = 1;
            this.rbCónica.TabStop = true;
            this.rbCónica.Text = "Cónica";
            this.rbCónica.UseVisualStyleBackColor = true;
            this.rbCónica.CheckedChanged += new System.EventHandler(this.rbTipo_CheckedChanged);
            // 
            // rbCilíndrica
            // 
            this.rbCilíndrica.AutoSize = true;
            this.rbCilíndrica.Location = new System.Drawing.Point(12, 23);
            this.rbCilíndrica.Name = "rbCilíndrica";
            this.rbCilíndrica.Size = new System.Drawing.Size(69, 17);
            this.rbCilíndrica.TabIndex = 0;
            this.rbCilíndrica.TabStop = true;
            this.rbCilíndrica.Text = "Cilíndrica";
            this.rbCilíndrica.UseVisualStyleBackColor = true;
            this.rbCilíndrica.CheckedChanged += new System.EventHandler(this.rbTipo_CheckedChanged);
            // 
            // gbNroVueltas
            // 
            this.gbNroVueltas.Controls.Add(this.udNroVueltas);
            this.gbNroVueltas.Controls.Add(this.udNroSegmentos);
            this.gbNroVueltas.Controls.Add(this.lbNroSegmentos);
            this.gbNroVueltas.Controls.Add(this.lbNroVueltas);
            this.gbNroVueltas.Location = new System.Drawing.Point(112, 12);
            this.gbNroVueltas.Name = "gbNroVueltas";
            this.gbNroVueltas.Size = new System.Drawing.Size(204, 108);
            this.gbNroVueltas.TabIndex = 1;
            this.gbNroVueltas.TabStop = false;
            this.gbNroVueltas.Text = "Número de Vueltas y Segmentos";
            // 
            // udNroVueltas
            // 
            this.udNroVueltas.DecimalPlaces = 2;
            this.udNroVueltas.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            this.udNroVueltas.Location = new System.Drawing.Point(110, 31);
            this.udNroVueltas.Maximum = new decimal(new int[] {
            3000,
            0,
            0,
            0});
            this.udNroVueltas.Minimum = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            this.udNroVueltas.Name = "udNroVueltas";
            this.udNroVueltas.Size = new System.Drawing.Size(80, 20);
            this.udNroVueltas.TabIndex = 1;
            this.udNroVueltas.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.udNroVueltas.ValueChanged += new System.EventHandler(this.udNroVueltas_ValueChanged);
            // 
            // udNroSegmentos
            // 
            this.udNroSegmentos.Location = new System.Drawing.Point(110, 71);
            this.udNroSegmentos.Maximum = new decimal(new int[] {
            3000,
            0,
            0,
            0});
            this.udNroSegmentos.Minimum = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.udNroSegmentos.Name = "udNroSegmentos";
            this.udNroSegmentos.Size = new System.Drawing.Size(80, 20);
            this.udNroSegmentos.TabIndex = 3;
            this.udNroSegmentos.Value = new decimal(new int[] {
            24,
            0,
            0,
            0});
            this.udNroSegmentos.ValueChanged += new System.EventHandler(this.udNroSegmentos_ValueChanged);
            // 
            // lbNroSegmentos
            // 
            this.lbNroSegmentos.AutoSize = true;
            this.lbNroSegmentos.Location = new System.Drawing.Point(7, 75);
            this.lbNroSegmentos.Name = "lbNroSegmentos";
            this.lbNroSegmentos.Size = new System.Drawing.Size(92, 13);
            this.lbNroSegmentos.TabIndex = 2;
            this.lbNroSegmentos.Text = "Nro. Segmentos:";
            // 
            // lbNroVueltas
            // 
            this.lbNroVueltas.AutoSize = true;
            this.lbNroVueltas.Location = new System.Drawing.Point(7, 35);
            this.lbNroVueltas.Name = "lbNroVueltas";
            this.lbNroVueltas.Size = new System.Drawing.Size(98, 13);
            this.lbNroVueltas.TabIndex = 0;
            this.lbNroVueltas.Text = "Nro. Vueltas - Paso:";
            // 
            // gbSentido
            // 
            this.gbSentido.Controls.Add(this.rbSentidoAntihorario);
            this.gbSentido.Controls.Add(this.rbSentidoHorario);
            this.gbSentido.Location = new System.Drawing.Point(324, 12);
            this.gbSentido.Name = "gbSentido";
            this.gbSentido.Size = new System.Drawing.Size(92, 108);
            this.gbSentido.TabIndex = 2;
            this.gbSentido.TabStop = false;
            this.gbSentido.Text = "Sentido";
            // 
            // rbSentidoAntihorario
            // 
            this.rbSentidoAntihorario.AutoSize = true;
            this.rbSentidoAntihorario.Location = new System.Drawing.Point(12, 73);
            this.rbSentidoAntihorario.Name = "rbSentidoAntihorario";
            this.rbSentidoAntihorario.Size = new System.Drawing.Size(75, 17);
            this.rbSentidoAntihorario.TabIndex = 1;
            this.rbSentidoAntihorario.TabStop = true;
            this.rbSentidoAntihorario.Text = "Antihorario";
            this.rbSentidoAntihorario.UseVisualStyleBackColor = true;
            this.rbSentidoAntihorario.CheckedChanged += new System.EventHandler(this.rbSentido_CheckedChanged);
            // 
            // rbSentidoHorario
            // 
            this.rbSentidoHorario.AutoSize = true;
            this.rbSentidoHorario.Location = new System.Drawing.Point(12, 33);
            this.rbSentidoHorario.Name = "rbSentidoHorario";
            this.rbSentidoHorario.Size = new System.Drawing.Size(59, 17);
            this.rbSentidoHorario.TabIndex = 0;
            this.rbSentidoHorario.TabStop = true;
            this.rbSentidoHorario.Text = "Horario";
            this.rbSentidoHorario.UseVisualStyleBackColor = true;
            this.rbSentidoHorario.CheckedChanged += new System.EventHandler(this.rbSentido_CheckedChanged);
            // 
            // gbDimensiones
            // 
            this.gbDimensiones.Controls.Add(this.btnCaraPick);
            this.gbDimensiones.Controls.Add(this.btnBasePick);
            this.gbDimensiones.Controls.Add(this.lbRadioCara);
            this.gbDimensiones.Controls.Add(this.tbRadioCara);
            this.gbDimensiones.Controls.Add(this.lbRadioBase);
            this.gbDimensiones.Controls.Add(this.tbRadioBase);
            this.gbDimensiones.Location = new System.Drawing.Point(12, 129);
            this.gbDimensiones.Name = "gbDimensiones";
            this.gbDimensiones.Size = new System.Drawing.Size(193, 89);
            this.gbDimensiones.TabIndex = 3;
            this.gbDimensiones.TabStop = false;
            this.gbDimensiones.Text = "Dimensiones";
            // 
            // btnCaraPick
            // 
            this.btnCaraPick.Location = new System.Drawing.Point(157, 53);
            this.btnCaraPick.Name = "btnCaraPick";
            this.btnCaraPick.Size = new System.Drawing.Size(26, 26);
            this.btnCaraPick.TabIndex = 5;
            this.btnCaraPick.TabStop = false;
            this.btnCaraPick.UseVisualStyleBackColor = true;
            this.btnCaraPick.Click += new System.EventHandler(this.btnRadioCara_click);
            // 
            // btnBasePick
            // 
            this.btnBasePick.Location = new System.Drawing.Point(157, 20);
            this.btnBasePick.Name = "btnBasePick";
            this.btnBasePick.Size = new System.Drawing.Size(26, 26);
            this.btnBasePick.TabIndex = 2;
            this.btnBasePick.TabStop = false;
            this.btnBasePick.UseVisualStyleBackColor = true;
            this.btnBasePick.Click += new System.EventHandler(this.btnRadioBase_click);
            // 
            // lbRadioCara
            // 
            this.lbRadioCara.AutoSize = true;
            this.lbRadioCara.Location = new System.Drawing.Point(8, 60);
            this.lbRadioCara.Name = "lbRadioCara";
            this.lbRadioCara.Size = new System.Drawing.Size(32, 13);
            this.lbRadioCara.TabIndex = 3;
            this.lbRadioCara.Text = "Ctrl.:";
            // 
            // tbRadioCara
            // 
            this.tbRadioCara.Location = new System.Drawing.Point(50, 56);
            this.tbRadioCara.Name = "tbRadioCara";
            this.tbRadioCara.Size = new System.Drawing.Size(95, 20);
            this.tbRadioCara.TabIndex = 4;
            this.tbRadioCara.Leave += new System.EventHandler(this.tbRadioCara_validating);
            // 
            // lbRadioBase
            // 
            this.lbRadioBase.AutoSize = true;
            this.lbRadioBase.Location = new System.Drawing.Point(8, 27);
            this.lbRadioBase.Name = "lbRadioBase";
            this.lbRadioBase.Size = new System.Drawing.Size(37, 13);
            this.lbRadioBase.TabIndex = 0;
            this.lbRadioBase.Text = "Base:";
            // 
            // tbRadioBase
            // 
            this.tbRadioBase.Location = new System.Drawing.Point(50, 23);
            this.tbRadioBase.Name = "tbRadioBase";
            this.tbRadioBase.Size = new System.Drawing.Size(95, 20);
            this.tbRadioBase.TabIndex = 1;
            this.tbRadioBase.Leave += new System.EventHandler(this.tbRadioBase_validating);
            // 
            // btnPasoPick
            // 
            this.btnPasoPick.Location = new System.Drawing.Point(163, 20);
            this.btnPasoPick.Name = "btnPasoPick";
            this.btnPasoPick.Size = new System.Drawing.Size(26, 26);
            this.btnPasoPick.TabIndex = 2;
            this.btnPasoPick.TabStop = false;
            this.btnPasoPick.UseVisualStyleBackColor = true;
            this.btnPasoPick.Click += new System.EventHandler(this.btnPaso_click);
            // 
            // btnAlturaPick
            // 
            this.btnAlturaPick.Location = new System.Drawing.Point(163, 53);
            this.btnAlturaPick.Name = "btnAlturaPick";
            this.btnAlturaPick.Size = new System.Drawing.Size(26, 26);
            this.btnAlturaPick.TabIndex = 5;
            this.btnAlturaPick.TabStop = false;
            this.btnAlturaPick.UseVisualStyleBackColor = true;
            this.btnAlturaPick.Click += new System.EventHandler(this.btnAltura_click);
            // 
            // gbDimensionDada
            // 
            this.gbDimensionDada.Controls.Add(this.rbAltura);
            this.gbDimensionDada.Controls.Add(this.rbPaso);
            this.gbDimensionDada.Controls.Add(this.btnAlturaPick);
            this.gbDimensionDada.Controls.Add(this.btnPasoPick);
            this.gbDimensionDada.Controls.Add(this.tbAltura);
            this.gbDimensionDada.Controls.Add(this.tbPaso);
            this.gbDimensionDada.Location = new System.Drawing.Point(213, 129);
            this.gbDimensionDada.Name = "gbDimensionDada";
            this.gbDimensionDada.Size = new System.Drawing.Size(203, 89);
            this.gbDimensionDada.TabIndex = 4;
            this.gbDimensionDada.TabStop = false;
            this.gbDimensionDada.Text = "Dimensión de Referencia";
            // 
            // rbAltura
            // 
            this.rbAltura.AutoSize = true;
            this.rbAltura.Location = new System.Drawing.Point(8, 58);
            this.rbAltura.Name = "rbAltura";
            this.rbAltura.Size = new System.Drawing.Size(55, 17);
            this.rbAltura.TabIndex = 3;
            this.rbAltura.TabStop = true;
            this.rbAltura.Text = "Altura";
            this.rbAltura.UseVisualStyleBackColor = true;
            this.rbAltura.CheckedChanged += new System.EventHandler(this.rbDimensiónDada_CheckedChanged);
            // 
            // rbPaso
            // 
            this.rbPaso.AutoSize = true;
            this.rbPaso.Location = new System.Drawing.Point(8, 25);
            this.rbPaso.Name = "rbPaso";
            this.rbPaso.Size = new System.Drawing.Size(52, 17);
            this.rbPaso.TabIndex = 0;
            this.rbPaso.TabStop = true;
            this.rbPaso.Text = "Paso";
            this.rbPaso.UseVisualStyleBackColor = true;
            this.rbPaso.CheckedChanged += new System.EventHandler(this.rbDimensiónDada_CheckedChanged);
            // 
            // tbAltura
            // 
            this.tbAltura.Location = new System.Drawing.Point(65, 56);
            this.tbAltura.Name = "tbAltura";
            this.tbAltura.Size = new System.Drawing.Size(85, 20);
            this.tbAltura.TabIndex = 4;
            this.tbAltura.Leave += new System.EventHandler(this.tbAltura_validating);
            // 
            // tbPaso
            // 
            this.tbPaso.Location = new System.Drawing.Point(65, 23);
            this.tbPaso.Name = "tbPaso";
            this.tbPaso.Size = new System.Drawing.Size(85, 20);
            this.tbPaso.TabIndex = 1;
            this.tbPaso.Leave += new System.EventHandler(this.tbPaso_validating);
            // 
            // DlgHélices
            // 
            this.AcceptButton = this.btnAceptar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(641, 269);
            this.Controls.Add(this.gbDimensionDada);
            this.Controls.Add(this.gbDimensiones);
            this.Controls.Add(this.gbSentido);
            this.Controls.Add(this.gbNroVueltas);
            this.Controls.Add(this.gbTipo);
            this.Controls.Add(this.btnAcercaDe);
            this.Controls.Add(this.pnlPreview);
            this.Controls.Add(this.btnCancelar);
            this.Controls.Add(this.btnAceptar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgHélices";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Hélices";
            ((System.ComponentModel.ISupportInitialize)(this.pnlPreview)).EndInit();
            this.gbTipo.ResumeLayout(false);
            this.gbTipo.PerformLayout();
            this.gbNroVueltas.ResumeLayout(false);
            this.gbNroVueltas.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udNroVueltas)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udNroSegmentos)).EndInit();
            this.gbSentido.ResumeLayout(false);
            this.gbSentido.PerformLayout();
            this.gbDimensiones.ResumeLayout(false);
            this.gbDimensiones.PerformLayout();
            this.gbDimensionDada.ResumeLayout(false);
            this.gbDimensionDada.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region "Funciones de eventos"
        /// <summary>
        /// Runs for both the radio button that becomes unchecked and the one that becomes checked,
        /// so each type change calls it twice; it reads the current Checked states each time, so
        /// both calls give the same result.
        /// </summary>
        private void rbTipo_CheckedChanged(object sender, EventArgs e)
        {
            if (rbCilíndrica.Checked)
            {
                tipoHélice = Tipo.Cilíndrica;
                rbPaso.Enabled = true;
                GestionarRadios(dimensiónDada == Dimensión.Paso);
                // A cone may have a zero base radius; turning it into a cylinder then keeps the
                // nonzero radius instead of producing a radius of zero.
                if (radioBase == 0.0)
                {
                    radioBase = radioCara;
                    tbRadioBase.Text = Converter.DistanceToString(radioBase * 2.0);
                }
                else
                {
                    radioCara = radioBase;
                    tbRadioCara.Text = Converter.DistanceToString(radioCara * 2.0);
                }
                GestionarRadioBase(true);
                // A cylinder has a single radius, so the control-radius box is disabled.
                GestionarCtrl(false);
            }
            else if (rbCónica.Checked)
            {
                tipoHélice = Tipo.Cónica;
                rbPaso.Enabled = true;
                GestionarRadios(dimensiónDada == Dimensión.Paso);
                GestionarRadioBase(true);
                GestionarCtrl(true);
            }
            else
            {
                tipoHélice = Tipo.Esférica;
                // The sphere forces height as the given dimension and disables the pitch option,
                // because pitch is derived from height and turns.
                rbAltura.Checked = true;
                dimensiónDada = Dimensión.Altura;
                rbPaso.Enabled = false;
                GestionarRadios(false);
                GestionarRadioBase(true);
                GestionarCtrl(true);
                // Restores the sphere relation altura² + radioCara² = radioBase². With no base
                // radius, the height becomes the radius and radioCara is 0. If radioCara is too
                // large, the height is capped at radioBase and radioCara is derived from it.
                // Otherwise the height is derived, e.g. radioBase 5 and radioCara 3 give altura 4.
                if (radioBase == 0.0)
                {
                    radioBase = altura;
                    radioCara = 0.0;
                }
                else if (radioCara >= radioBase)
                {
                    if (altura > radioBase)
                    {
                        altura = radioBase;
                        paso = altura / nroVueltas;
                    }
                    radioCara = CalcularRadioCara();
                }
                else
                {
                    altura = CalcularAlturaHelice();
                    paso = altura / nroVueltas;
                }
                tbPaso.Text = Converter.DistanceToString(paso);
                tbAltura.Text = Converter.DistanceToString(altura);
                tbRadioCara.Text = Converter.DistanceToString(radioCara * 2.0);
                tbRadioBase.Text = Converter.DistanceToString(radioBase * 2.0);
            }
            this.pnlPreview.Invalidate();
        }
        /// <summary>
        /// True enables the pitch box and its pick button and disables the height ones; false does
        /// the opposite, so only one of the two can be edited.
        /// </summary>
        private void GestionarRadios(bool valor)
        {
            tbPaso.Enabled = valor;
            btnPasoPick.Enabled = valor;
            tbAltura.Enabled = !valor;
            btnAlturaPick.Enabled = !valor;
        }
        /// <summary>
        /// Enables or disables the base-radius label, box and pick button together.
        /// </summary>
        private void GestionarRadioBase(bool valor)
        {
            tbRadioBase.Enabled = valor;
            lbRadioBase.Enabled = valor;
            btnBasePick.Enabled = valor;
        }
        /// <summary>
        /// Enables or disables the control-radius label, box and pick button together.
        /// </summary>
        private void GestionarCtrl(bool valor)
        {
            tbRadioCara.Enabled = valor;
            lbRadioCara.Enabled = valor;
            btnCaraPick.Enabled = valor;
        }
        /// <summary>
        /// Any radio button that is not clockwise means counterclockwise.
        /// </summary>
        private void rbSentido_CheckedChanged(object sender, EventArgs e)
        {
            sentido = (rbSentidoHorario.Checked) ? Sentido.Horario : Sentido.Antihorario;
            this.pnlPreview.Invalidate();
        }

        #region "Funciones que validan los datos numéricos introducidos"
        /// <summary>
        /// Parses the base diameter from its box and returns false after showing a warning and
        /// reselecting the text when it is rejected. A negative value is always rejected. Zero is
        /// allowed only for a cone whose other radius is not zero. Any parse exception goes to the
        /// catch block with a type-specific message.
        /// </summary>
        private bool ValidarRadioBase()
        {
            string str = tbRadioBase.Text.Trim();
            double valor = 0.0;
            try
            {
                valor = Converter.StringToDistance(str);

                if (valor < 0.0)
                {
                    if ((tipoHélice == Tipo.Cónica) && (radioCara > 0.0))
                        MostrarTaskDialog(Mensajes.RadioBaseCono);
                    else
                        MostrarTaskDialog(Mensajes.RadioBaseNO);
                    tbRadioBase.Focus();
                    tbRadioBase.SelectAll();
                    return false;
                }

                if ((valor == 0.0) && (tipoHélice != Tipo.Cónica))
                {
                    MostrarTaskDialog(Mensajes.RadioBaseNO);
                    tbRadioBase.Focus();
                    tbRadioBase.SelectAll();
                    return false;
                }

                if ((valor == 0.0) && (tipoHélice == Tipo.Cónica) && (radioCara == 0.0))
                {
                    MostrarTaskDialog(Mensajes.RadioBaseCeroCono);
                    tbRadioBase.Focus();
                    tbRadioBase.SelectAll();
                    return false;
                }
                // The box holds a diameter, so the stored radius is half of it; the text is then
                // rewritten in the drawing's distance format.
                radioBase = 0.5 * valor;

                this.tbRadioBase.Text = Converter.DistanceToString(valor);

                // A cylinder copies the new radius to the control radius; a sphere re-derives its
                // height or control radius, as in rbTipo_CheckedChanged.
                if (tipoHélice == Tipo.Cilíndrica)
                {
                    radioCara = radioBase;
                    tbRadioCara.Text = tbRadioBase.Text;
                }
                else if (tipoHélice == Tipo.Esférica)
                {
                    if (radioCara >= radioBase)
                    {
                        if (altura > radioBase)
                        {
                            altura = radioBase;
                            paso = altura / nroVueltas;
                        }
                        radioCara = CalcularRadioCara();
                    }
                    else
                    {
                        altura = CalcularAlturaHelice();
                        paso = altura / nroVueltas;
                    }

                    tbRadioCara.Text = Converter.DistanceToString(radioCara * 2.0);
                    tbAltura.Text = Converter.DistanceToString(altura);
                    tbPaso.Text = Converter.DistanceToString(paso);
                }
                this.pnlPreview.Invalidate();
            }
            catch
            {
                if ((tipoHélice == Tipo.Cónica) && (radioCara > 0.0))
                    MostrarTaskDialog(Mensajes.RadioBaseConoInválido);
                else
                    MostrarTaskDialog(Mensajes.RadioBaseInválido);
                tbRadioBase.Focus();
                tbRadioBase.SelectAll();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Wired to the Leave event, so the base diameter is checked each time focus leaves its
        /// box; the result is ignored here.
        /// </summary>
        private void tbRadioBase_validating(object sender, EventArgs e)
        {
            ValidarRadioBase();
        }
        /// <summary>
        /// Hides the dialog so the user can pick a distance in the drawing, then shows it again on
        /// every path. Zero is accepted only for a cone whose other radius is not zero.
        /// </summary>
        private void btnRadioBase_click(object sender, EventArgs e)
        {
            this.Hide();
            string message = Mensajes.RadioBasePregunta;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptDistanceOptions point = new PromptDistanceOptions(message)
            {
                AllowNegative = false,
                AllowNone = false,
                AllowZero = (tipoHélice == Tipo.Cónica && radioCara > 0.0)
            };

            point.Keywords.Add(Mensajes.Diámetro);
            PromptDoubleResult result = ed.GetDistance(point);

            switch (result.Status)
            {
                // The picked distance is halved, e.g. a pick of 4 gives radioBase 2 and the box
                // shows 4.
                case PromptStatus.OK:
                    radioBase = result.Value * 0.5;
                    break;
                // After the keyword, the second distance is stored without halving; if that second
                // prompt is cancelled, radioBase keeps its old value and the boxes below are
                // rewritten from it.
                case PromptStatus.Keyword:
                    point.Message = Mensajes.DiámetroPregunta;
                    point.Keywords.Clear();
                    result = ed.GetDistance(point);
                    switch (result.Status)
                    {
                        case PromptStatus.OK:
                            radioBase = result.Value;
                            break;
                    }
                    break;
                default:
                    base.Show();
                    return;
            }

            tbRadioBase.Text = Converter.DistanceToString(radioBase * 2.0);

            // Same follow-up as in ValidarRadioBase: a cylinder mirrors the radius and a sphere
            // re-derives its height or control radius and the pitch.
            if (tipoHélice == Tipo.Cilíndrica)
            {
                radioCara = radioBase;
                tbRadioCara.Text = tbRadioBase.Text;
            }
            else if (tipoHélice == Tipo.Esférica)
            {
                if (radioCara >= radioBase)
                {
                    if (altura > radioBase)
                    {
                        altura = radioBase;
                        paso = altura / nroVueltas;
                    }
                    radioCara = CalcularRadioCara();
                }
                else
                {
                    altura = CalcularAlturaHelice();
                    paso = altura / nroVueltas;
                }
                tbRadioCara.Text = Converter.DistanceToString(radioCara * 2.0);
                tbAltura.Text = Converter.DistanceToString(altura);
                tbPaso.Text = Converter.DistanceToString(paso);
            }

            base.Show();
        }
        /// <summary>
        /// Parses the control diameter and returns false with a warning when it is rejected.
        /// Negative values are always rejected. Zero is rejected when the base radius is also zero,
        /// except for a sphere. For a sphere, a diameter of at least 2·radioBase (a radius of at
        /// least radioBase) is rejected.
        /// </summary>
        private bool ValidarRadioCara()
        {
            string str = tbRadioCara.Text.Trim();
            double valor = 0.0;
            try
            {
                valor = Converter.StringToDistance(str);

                if (valor < 0.0)
                {
                    if (tipoHélice == Tipo.Esférica)
                        MostrarTaskDialog(Mensajes.RadioCaraNO);
                    else if (radioBase == 0.0)
                        MostrarTaskDialog(Mensajes.RadioCaraYBaseCero);
                    else
                        MostrarTaskDialog(Mensajes.RadioCaraNO);
                    tbRadioCara.Focus();
                    tbRadioCara.SelectAll();
                    return false;
                }
                else if (valor == 0.0 && tipoHélice != Tipo.Esférica && radioBase == 0.0)
                {
                    MostrarTaskDialog(Mensajes.RadioCaraYBaseCero);
                    tbRadioCara.Focus();
                    tbRadioCara.SelectAll();
                    return false;
                }
                else if (tipoHélice == Tipo.Esférica && valor >= 2.0 * radioBase)
                {
                    MostrarTaskDialog(Mensajes.RadioCaraMayor);
                    tbRadioCara.Focus();
                    tbRadioCara.SelectAll();
                    return false;
                }

                radioCara = 0.5 * valor;

                this.tbRadioCara.Text = Converter.DistanceToString(valor);

                // For a sphere the height follows from the two radii, e.g. radioBase 5 and a typed
                // diameter of 6 give radioCara 3, altura 4 and, over 2 turns, paso 2.
                if (tipoHélice == Tipo.Esférica)
                {
                    altura = CalcularAlturaHelice();
                    tbAltura.Text = Converter.DistanceToString(altura);
                    paso = altura / nroVueltas;
                    tbPaso.Text = Converter.DistanceToString(paso);
                }
                this.pnlPreview.Invalidate();
            }
            catch
            {
                if (tipoHélice == Tipo.Esférica)
                    MostrarTaskDialog(Mensajes.RadioCaraNO);
                else if (radioBase == 0.0)
                    MostrarTaskDialog(Mensajes.RadioCaraYBaseCero);
                else
                    MostrarTaskDialog(Mensajes.RadioCaraNO);
                tbRadioCara.Focus();
                tbRadioCara.SelectAll();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Wired to Leave; runs the control-diameter check when focus leaves the box.
        /// </summary>
        private void tbRadioCara_validating(object sender, EventArgs e)
        {
            ValidarRadioCara();
        }
        /// <summary>
        /// Hides the dialog while the user picks the control radius, and keeps prompting until a
        /// value is accepted or the prompt ends another way. Zero is allowed for a sphere, or for a
        /// cone with a nonzero base radius.
        /// </summary>
        private void btnRadioCara_click(object sender, EventArgs e)
        {
            this.Hide();
            string message = Mensajes.RadioCaraPregunta;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptDistanceOptions point = new PromptDistanceOptions(message)
            {
                AllowNegative = false,
                AllowNone = false,
                AllowZero = (tipoHélice == Tipo.Esférica) ||
                            (tipoHélice == Tipo.Cónica && radioBase > 0.0)
            };
            point.Keywords.Add(Mensajes.Diámetro);

            // Set once an accepted value is stored or the prompt is cancelled; it ends both the
            // inner and the outer loop.
            bool outSide = false;

            while (true)
            {
                PromptDoubleResult result = ed.GetDistance(point);
                switch (result.Status)
                {
                    case PromptStatus.OK:
                        // The first prompt gives a diameter, so the sphere limit is 2·radioBase; a
                        // rejected value only prints a message and the loop asks again.
                        if ((tipoHélice == Tipo.Esférica) &&
                            (result.Value >= 2.0 * radioBase))
                        {
                            ed.WriteMessage(Mensajes.RadioCaraLongError);
                        }
                        else
                        {
                            radioCara = result.Value * 0.5;
                            tbRadioCara.Text = Converter.DistanceToString(result.Value);
                            if (tipoHélice == Tipo.Esférica)
                            {
                                altura = CalcularAlturaHelice();
                                tbAltura.Text = Converter.DistanceToString(altura);
                                paso = altura / nroVueltas;
                                tbPaso.Text = Converter.DistanceToString(paso);
                            }
                            outSide = true;
                        }
                        break;

                    // After the keyword the distance is taken as a radius, so the sphere limit is
                    // radioBase and the box shows twice the value.
                    case PromptStatus.Keyword:
                        point.Message = Mensajes.RadioCaraDiámetroPregunta;
                        point.Keywords.Clear();
                        while (true)
                        {
                            result = ed.GetDistance(point);
                            switch (result.Status)
                            {
                                case PromptStatus.OK:
                                    if ((tipoHélice == Tipo.Esférica) &&
                                        (result.Value >= radioBase))
                                    {
                                        ed.WriteMessage(Mensajes.RadioCaraDiámetroLongError);
                                    }
                                    else
                                    {
                                        radioCara = result.Value;
                                        tbRadioCara.Text = Converter.DistanceToString(result.Value * 2.0);
                                        if (tipoHélice == Tipo.Esférica)
                                        {
                                            altura = CalcularAlturaHelice();
                                            tbAltura.Text = Converter.DistanceToString(altura);
                                            paso = altura / nroVueltas;
                                            tbPaso.Text = Converter.DistanceToString(paso);
                                        }
                                        outSide = true;
                                    }
                                    break;
                                default:
                                    outSide = true;
                                    break;
                            }
                            if (outSide) break;
                        }
                        break;
                    default:
                        outSide = true;
                        break;
                }
                if (outSide) break;
            }
            base.Show();
        }
        /// <summary>
        /// Records which dimension the user gives and enables only that box.
        /// </summary>
        private void rbDimensiónDada_CheckedChanged(object sender, EventArgs e)
        {
            if (rbPaso.Checked)
            {
                dimensiónDada = Dimensión.Paso;
                GestionarRadios(true);
            }
            else
            {
                dimensiónDada = Dimensión.Altura;
                GestionarRadios(false);
            }
        }
        /// <summary>
        /// Parses the pitch and rejects zero, negative or unparsable values. The height follows as
        /// paso × nroVueltas, e.g. paso 1.5 over 2 turns gives altura 3.
        /// </summary>
        private bool ValidarPaso()
        {
            string str = tbPaso.Text.Trim();
            double valor = 0.0;
            try
            {
                valor = Converter.StringToDistance(str);

                if (valor <= 0.0)
                {
                    MostrarTaskDialog(Mensajes.PasoAlturaHeliceNO);
                    tbPaso.Focus();
                    tbPaso.SelectAll();
                    return false;
                }

                paso = valor;
                altura = paso * nroVueltas;
                tbPaso.Text = Converter.DistanceToString(paso);
                tbAltura.Text = Converter.DistanceToString(altura);
                this.pnlPreview.Invalidate();
            }
            catch
            {
                MostrarTaskDialog(Mensajes.PasoAlturaHeliceNO);
                tbPaso.Focus();
                tbPaso.SelectAll();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Wired to Leave; runs the pitch check when focus leaves the box.
        /// </summary>
        private void tbPaso_validating(object sender, EventArgs e)
        {
            ValidarPaso();
        }
        /// <summary>
        /// Hides the dialog, asks for a positive pitch distance in the drawing and updates pitch
        /// and height only if a value is given; the dialog is shown again in every case.
        /// </summary>
        private void btnPaso_click(object sender, EventArgs e)
        {
            this.Hide();
            string message = Mensajes.PasoAlturaHeliceCapture;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptDistanceOptions dist = new PromptDistanceOptions(message)
            {
                AllowNegative = false,
                AllowNone = false,
                AllowZero = false
            };
            PromptDoubleResult result = ed.GetDistance(dist);
            switch (result.Status)
            {
                case PromptStatus.OK:
                    paso = result.Value;
                    tbPaso.Text = Converter.DistanceToString(paso);
                    altura = paso * nroVueltas;
                    tbAltura.Text = Converter.DistanceToString(altura);
                    break;
            }
            base.Show();
        }
        /// <summary>
        /// Parses the height, rejecting values that are not positive. For a sphere it also rejects
        /// a height greater than radioBase. It then derives the pitch and, for a sphere, the
        /// control radius, e.g. radioBase 5 and altura 3 give radioCara 4, shown as 8.
        /// </summary>
        private bool ValidarAlturaHélice()
        {
            string str = tbAltura.Text.Trim();
            double valor = 0.0;
            try
            {
                valor = Converter.StringToDistance(str);

                if (valor <= 0.0)
                {
                    MostrarTaskDialog(Mensajes.AlturaHeliceNO);
                    tbAltura.Focus();
                    tbAltura.SelectAll();
                    return false;
                }

                if ((tipoHélice == Tipo.Esférica) && (valor > radioBase))
                {
                    MostrarTaskDialog(Mensajes.AlturaHeliceMayor);
                    tbAltura.Focus();
                    tbAltura.SelectAll();
                    return false;
                }

                altura = valor;
                tbAltura.Text = Converter.DistanceToString(altura);
                paso = altura / nroVueltas;
                tbPaso.Text = Converter.DistanceToString(paso);

                if (tipoHélice == Tipo.Esférica)
                {
                    radioCara = CalcularRadioCara();
                    tbRadioCara.Text = Converter.DistanceToString(radioCara * 2.0);
                }
                this.pnlPreview.Invalidate();
            }
            catch
            {
                MostrarTaskDialog(Mensajes.AlturaHeliceNO);
                tbAltura.Focus();
                tbAltura.SelectAll();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Wired to Leave; runs the height check when focus leaves the box.
        /// </summary>
        private void tbAltura_validating(object sender, EventArgs e)
        {
            ValidarAlturaHélice();
        }
        /// <summary>
        /// Hides the dialog and prompts until an accepted height is given or the prompt is
        /// cancelled. For a sphere, a height above radioBase prints a message and the prompt
        /// repeats.
        /// </summary>
        private void btnAltura_click(object sender, EventArgs e)
        {
            this.Hide();
            string message = Mensajes.AlturaHeliceCapture;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptDistanceOptions point = new PromptDistanceOptions(message)
            {
                AllowNegative = false,
                AllowNone = false,
                AllowZero = false
            };

            bool outSide = false;

            while (true)
            {
                PromptDoubleResult result = ed.GetDistance(point);
                switch (result.Status)
                {
                    case PromptStatus.OK:
                        if ((tipoHélice == Tipo.Esférica) &&
                            (result.Value > radioBase))
                        {
                            ed.WriteMessage(Mensajes.AlturaHeliceLongError);
                        }
                        else
                        {
                            altura = result.Value;
                            tbAltura.Text = Converter.DistanceToString(altura);
                            paso = altura / nroVueltas;
                            tbPaso.Text = Converter.DistanceToString(paso);
                            if (tipoHélice == Tipo.Esférica)
                            {
                                radioCara = CalcularRadioCara();
                                tbRadioCara.Text = Converter.DistanceToString(radioCara * 2.0);
                            }
                            outSide = true;
                        }
                        break;
                    default:
                        outSide = true;
                        break;
                }
                if (outSide) break;
            }
            base.Show();
        }
        /// <summary>
        /// Only the segment count used for tracing changes; the preview always uses 24 segments, so
        /// it is not redrawn.
        /// </summary>
        private void udNroSegmentos_ValueChanged(object sender, EventArgs e)
        {
            nroSegmentos = Convert.ToInt16(udNroSegmentos.Value);
        }
        /// <summary>
        /// Only the turn count is updated here; paso and altura keep their values until the next
        /// validation, and the preview is redrawn with the new count.
        /// </summary>
        private void udNroVueltas_ValueChanged(object sender, EventArgs e)
        {
            nroVueltas = Convert.ToDouble(udNroVueltas.Value);
            this.pnlPreview.Invalidate();
        }
        #endregion

        #endregion

        #region "Función de dibujo"
        /// <summary>
        /// Maps 3D points to panel pixels. It uses an isometric view with screen x = (−X + Y)/√2
        /// and y = (−X − Y + 2Z)/√6, so (1,0,0) maps to (−0.707, −0.408) and (0,0,1) to (0, 0.816).
        /// It then scales the bounding box of the projected points uniformly to fit the panel less
        /// a 10-pixel margin and centers it. Screen y grows downward, so projected y is subtracted
        /// from a baseline.
        /// </summary>
        public Point[] ProyecciónIsométrica(Point3dCollection pts)
        {
            Point2dCollection ejeIso = new Point2dCollection();

            Point[] puntos = new Point[pts.Count];

            double a = 1.0 / Math.Sqrt(2.0);
            double b = 1.0 / Math.Sqrt(6.0);
            
            // The first point seeds the running minimum and maximum that the loop extends.
            double x = a * (-1.0) * pts[0].X + a * pts[0].Y,
                   xMax = x,
                   xMin = x,
                   y = b * (-1.0) * pts[0].X + 
                       b * (-1.0) * pts[0].Y + b * 2.0 * pts[0].Z,
                   yMax = y,
                   yMin = y;

            foreach (Point3d pt in pts)
            {
                x = a * (-1.0) * pt.X + a * pt.Y;
                y = b * (-1.0) * pt.X + 
                    b * (-1.0) * pt.Y + b * 2.0 * pt.Z;
                ejeIso.Add(new Point2d(x, y));

                if (x > xMax) 
                    xMax = x;
                if (x < xMin) 
                    xMin = x;
                if (y > yMax) 
                    yMax = y;
                if (y < yMin) 
                    yMin = y;
            }

            double dx = xMax - xMin,
                   dy = yMax - yMin;

            int ancho = pnlPreview.Width - 10,
                alto = pnlPreview.Height - 10;

            // One scale for both axes keeps the proportions; the tighter of the two ratios wins.
            double esc = Math.Min(ancho / dx, alto / dy);

            // Y0 is the bottom of the centered drawing area and X0 its left edge; together with
            // the +4 offsets below they place the figure inside the panel.
            int Y0 = alto - (int)Math.Truncate(.5 * (alto - esc * dy));
            int X0 = (int)Math.Truncate(.5 * (ancho - esc * dx));

            for (int i = 0; i < ejeIso.Count; i++)
            {
                x = esc * (ejeIso[i].X + Math.Abs(xMin));
                y = esc * (ejeIso[i].Y - yMin);
                puntos[i]= new Point(X0 + (int)Math.Truncate(x) + 4, Y0 - (int)Math.Truncate(y) + 4);
            }

            return puntos;
        }

        /// <summary>
        /// Asks for the bottom center point in the drawing and traces the helix there; a cancelled
        /// or empty point makes it return without drawing. A cylinder is traced as a conical helix
        /// with both radii equal. The sphere is given the height, not the pitch.
        /// </summary>
        public void DibujarHélice()
        {
            Document dwg = Application.DocumentManager.MdiActiveDocument;
            Database db = dwg.Database;
            Editor ed = dwg.Editor;

            PromptPointOptions point = 
                new PromptPointOptions(Mensajes.PuntoCentroInferior)
                {
                    AllowNone = false
                };
            PromptPointResult result = ed.GetPoint(point);
            if (result.Status != PromptStatus.OK)
            {
                return;
            }
            ptDestino = result.Value;

            switch (tipoHélice)
            {
                case Tipo.Cilíndrica:
                    HéliceCónica hc = new HéliceCónica(ptDestino,
                                                       radioBase, radioBase,
                                                       paso, nroVueltas,
                                                       sentido, nroSegmentos);
                    hc.Trazar();
                    break;
                case Tipo.Cónica:
                    HéliceCónica hélcon = new HéliceCónica(ptDestino,
                                                           radioBase, radioCara,
                                                           paso, nroVueltas,
                                                           sentido, nroSegmentos);
                    hélcon.Trazar();
                    break;
                default:
                    HéliceEsférica hesf = new HéliceEsférica(ptDestino,
                                                             radioBase, altura,
                                                             nroVueltas, sentido,
                                                             nroSegmentos);
                    hesf.Trazar();
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the helix from the current fields at each paint with a fixed 24 segments and
        /// draws its projected polyline.
        /// </summary>
        private void pnlPreview_paint(object sender, PaintEventArgs e)
        {
            if (!userAction)
                return;
            Graphics graphics = e.Graphics;
            Pen bluePen = new Pen(Color.FromArgb(0, 127, 255));
            Point3dCollection puntosDibujo = new Point3dCollection();

            switch (tipoHélice)
            {
                case Tipo.Cilíndrica:
                    HéliceCónica hc = new HéliceCónica(ptDestino,
                                                       radioBase, radioBase,
                                                       paso, nroVueltas,
                                                       sentido, 24);
                    puntosDibujo = hc.ObtenerPuntos();
                    break;
                case Tipo.Cónica:
                    HéliceCónica hélcon = new HéliceCónica(ptDestino,
                                                           radioBase, radioCara,
                                                           paso, nroVueltas,
                                                           sentido, 24);
                    puntosDibujo = hélcon.ObtenerPuntos();
                    break;
                default:
                    HéliceEsférica hesf = new HéliceEsférica(ptDestino,
                                                             radioBase, altura,
                                                             nroVueltas, sentido,
                                                             24);
                    puntosDibujo = hesf.ObtenerPuntos();
                    break;
            }

            graphics.DrawLines(bluePen, ProyecciónIsométrica(puntosDibujo));
        }
        #endregion

        #region "Eventos de los ítems y controles"
        
        /// <summary>
        /// Opens the about box as a modal dialog owned by this form.
        /// </summary>
        private void btnAcercaDe_click(object sender, EventArgs e)
        {
            DlgAcercaDe acercaDe = new DlgAcercaDe();
            Application.ShowModalDialog(this, acercaDe);
        }
        #endregion

        #region "Cuadro de diálogos para mensajes"
        /// <summary>
        /// Shows a modal warning owned by this form, with the message as its main instruction.
        /// </summary>
        private void MostrarTaskDialog(string message)
        {
            Autodesk.Windows.TaskDialog td = new Autodesk.Windows.TaskDialog();
            td.WindowTitle = Mensajes.ErrorNúmeroWindowTitle;
            td.MainInstruction = message;
            td.MainIcon = Autodesk.Windows.TaskDialogIcon.Warning;
            td.AllowDialogCancellation = true;
            td.DefaultButton = 1;
            td.Show(this.Handle);
        }
        #endregion

        #region "funciones que calculan"
        /// <summary>
        /// Height of a sphere helix from its two radii: sqrt(radioBase² − radioCara²), e.g. 5 and 3
        /// give 4.
        /// </summary>
        private double CalcularAlturaHelice()
        {
            return Math.Sqrt(radioBase * radioBase - radioCara * radioCara);
        }
        /// <summary>
        /// Control radius of a sphere helix from base radius and height: sqrt(radioBase² −
        /// altura²), e.g. 5 and 4 give 3.
        /// </summary>
        private double CalcularRadioCara()
        {
            return Math.Sqrt(radioBase * radioBase - altura * altura);
        }
        #endregion

        #region "Escritura-lectura del registro"
        /// <summary>
        /// Revalidates each input before the dialog may close. Base diameter is always checked;
        /// control diameter, pitch and height are checked only when their boxes are enabled.
        /// Setting DialogResult to None cancels the OK result assigned to this button, so a
        /// rejected input keeps the dialog open.
        /// </summary>
        private void btnAceptar_click(object sender, EventArgs e)
        {
            if (!ValidarRadioBase())
            {
                DialogResult = DialogResult.None;
                return;
            }
            if (tbRadioCara.Enabled && !ValidarRadioCara())
            {
                DialogResult = DialogResult.None;
                return;
            }
            if (tbPaso.Enabled && !ValidarPaso())
            {
                DialogResult = DialogResult.None;
                return;
            }
            if (tbAltura.Enabled && !ValidarAlturaHélice())
            {
                DialogResult = DialogResult.None;
                return;
            }

            // Saves the accepted settings; the type is stored as 0, 1 or 2 and the diameters as
            // typed. Any exception while writing is ignored and the dialog still closes with OK.
            try
            {
                Registro registro = new Registro(Parámetros.AppName);
                if (rbCilíndrica.Checked)
                    registro.EscribirDato(Parámetros.Tipo, 0);
                else if (rbCónica.Checked)
                    registro.EscribirDato(Parámetros.Tipo, 1);
                else if (rbEsférica.Checked)
                    registro.EscribirDato(Parámetros.Tipo, 2);

                registro.EscribirDato(Parámetros.Sentido, (rbSentidoHorario.Checked) ? 0 : 1);
                registro.EscribirDato(Parámetros.DimensiónDada, (rbPaso.Checked) ? 0 : 1);
                registro.EscribirDato(Parámetros.NroVueltas, udNroVueltas.Value);
                registro.EscribirDato(Parámetros.NroSegmentos, udNroSegmentos.Value);
                registro.EscribirDato(Parámetros.RadioBase, Converter.StringToDistance(tbRadioBase.Text.Trim()));
                registro.EscribirDato(Parámetros.RadioCara, Converter.StringToDistance(tbRadioCara.Text.Trim()));
                // The height is stored under the Paso key, where the constructor reads it back
                // into altura.
                registro.EscribirDato(Parámetros.Paso, Converter.StringToDistance(tbAltura.Text.Trim()));
            }
            catch 
            {
            }
        }
        #endregion
    }
}
