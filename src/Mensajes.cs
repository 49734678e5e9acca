/*
 * Keeps as constants all the user-facing text for the helix input: window titles, validation
 * errors for the base and top diameters, pitch and height, and the command-line prompts.
 */
namespace Hélices
{
    /// <summary>
    /// Textos del cuadro de diálogo y de la línea de comandos
    /// </summary>
    public static class Mensajes
    {
        /// <summary>
        /// Being const, these strings are copied into each caller when it compiles, so a change
        /// reaches other assemblies only after they are rebuilt.
        /// </summary>
        public const string FormTitle = "Hélices";
        public const string ErrorNúmeroWindowTitle = "Hélices - Dato no válido";

        public const string RadioBaseNO = "El diámetro de la base debe ser mayor que cero.";
        public const string RadioBaseCono = "El diámetro de la base no puede ser negativo (puede ser cero si el superior no lo es).";
        public const string RadioBaseCeroCono = "Los diámetros de la base y superior no pueden ser ambos cero.";
        public const string RadioBaseInválido = "El diámetro de la base debe ser un número mayor que cero.";
        public const string RadioBaseConoInválido = "El diámetro de la base debe ser un número mayor o igual que cero.";
        /// <summary>
        /// The bracketed word names an option the user can type instead of a value, and Diámetro
        /// holds that same word.
        /// </summary>
        public const string RadioBasePregunta = "\nDiámetro de la base o [Radio]: ";
        public const string Diámetro = "Radio";
        public const string DiámetroPregunta = "\nRadio de la base: ";

        public const string RadioCaraNO = "El diámetro superior debe ser un número mayor o igual que cero.";
        public const string RadioCaraYBaseCero = "Con el diámetro de la base en cero, el superior debe ser un número mayor que cero.";
        /// <summary>
        /// The dialog errors have no leading newline, while their command-line counterparts, such
        /// as RadioCaraLongError, start with one so that they begin a fresh line.
        /// </summary>
        public const string RadioCaraMayor = "El diámetro superior debe ser menor que el de la esfera.";
        public const string RadioCaraPregunta = "\nDiámetro superior o [Radio]: ";
        public const string RadioCaraLongError = "\nEl diámetro superior debe ser menor que el de la esfera.";
        public const string RadioCaraDiámetroPregunta = "\nRadio superior: ";
        public const string RadioCaraDiámetroLongError = "\nEl radio superior debe ser menor que el de la esfera.";

        public const string PasoAlturaHeliceNO = "El paso de la hélice debe ser un número mayor que cero.";
        public const string PasoAlturaHeliceCapture = "\nPaso de la hélice: ";
        public const string AlturaHeliceNO = "La altura de la hélice debe ser un número mayor que cero.";
        /// <summary>
        /// For the spherical helix, the height is capped by the sphere's radius, and the top
        /// diameter must stay below the sphere's diameter.
        /// </summary>
        public const string AlturaHeliceMayor = "La altura de la hélice esférica no puede ser mayor que el radio de la esfera.";
        public const string AlturaHeliceCapture = "\nAltura de la hélice: ";
        public const string AlturaHeliceLongError = "\nLa altura no puede ser mayor que el radio de la esfera.";

        public const string PuntoCentroInferior = "\nCentro inferior de la hélice: ";
    }
}
