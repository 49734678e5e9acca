using System.Drawing;

namespace App.Support
{
    public static class Visuals
    {
        /// <summary>
        /// Imagen de los botones de designar: un mapa de bits en blanco que guarda su lugar
        /// </summary>
        public static readonly Bitmap PickSetBitmap = new Bitmap(16, 16);
    }
}
