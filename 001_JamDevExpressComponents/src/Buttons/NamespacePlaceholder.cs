namespace Jam.DevExpressComponents.Buttons
{
    /// <summary>
    /// Keeps the namespace Jam.DevExpressComponents.Buttons in the assembly: the program's main menu view imports it, although nothing of it is used in code.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
