using System;
using System.Globalization;
using Microsoft.Win32;

namespace Hélices
{
    /// <summary>
    /// Guarda y lee los datos de la aplicación en HKEY_CURRENT_USER\Software\(nombre de la aplicación)
    /// </summary>
    public sealed class Registro
    {
        private readonly string mClave;

        public Registro(string appName)
        {
            mClave = @"Software\" + appName;
        }

        /// <summary>
        /// Sin valor por defecto, el dato tiene que estar escrito
        /// </summary>
        public int LeerEntero(string nombre)
        {
            object valor = Leer(nombre);
            if (valor == null)
                throw new InvalidOperationException("El dato " + nombre + " no está en el registro");
            return (int)Convert.ToDecimal(valor, CultureInfo.InvariantCulture);
        }

        public int LeerEntero(string nombre, int porDefecto)
        {
            return (Leer(nombre) == null) ? porDefecto : LeerEntero(nombre);
        }

        public double LeerReal(string nombre, double porDefecto)
        {
            object valor = Leer(nombre);
            return (valor == null) ? porDefecto : Convert.ToDouble(valor, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Escribe enteros, decimales y reales como texto, sin depender de la cultura
        /// </summary>
        public void EscribirDato(string nombre, object valor)
        {
            using (RegistryKey clave = Registry.CurrentUser.CreateSubKey(mClave))
            {
                clave.SetValue(nombre, Convert.ToString(valor, CultureInfo.InvariantCulture));
            }
        }

        private object Leer(string nombre)
        {
            using (RegistryKey clave = Registry.CurrentUser.OpenSubKey(mClave))
            {
                return (clave == null) ? null : clave.GetValue(nombre);
            }
        }
    }
}
