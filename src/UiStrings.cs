/// <summary>
/// Sugerencias de los botones de designar del cuadro de diálogo
/// </summary>
public static class UiStrings
{
    public const string TT_ALTURA = "Designar la altura en el dibujo";
    public const string TT_PASO = "Designar el paso en el dibujo";
    public const string TT_INICIAL = "Designar el diámetro de la base en el dibujo";
    public const string TT_FINAL = "Designar el diámetro superior en el dibujo";
}
