namespace Hélices
{
    /// <summary>
    /// Nombres de los valores que el cuadro de diálogo guarda en el registro
    /// </summary>
    public static class Parámetros
    {
        /// <summary>
        /// These names are the stored keys. Renaming one stops earlier saved values from being read
        /// back.
        /// </summary>
        public const string AppName = "Hélices";
        public const string Tipo = "Tipo";
        public const string Sentido = "Sentido";
        public const string DimensiónDada = "DimensiónDada";
        public const string NroVueltas = "NroVueltas";
        public const string NroSegmentos = "NroSegmentos";
        public const string RadioBase = "RadioBase";
        public const string RadioCara = "RadioCara";
        public const string Paso = "Paso";
    }
}
