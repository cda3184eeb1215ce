/*
 * A process-wide flag, false by default, set to true once the translation credentials file is
 * found.
 */
namespace JalsaZo.Helpers;

public static class TranslatorSettings
{
    public static bool Active { get; set; } = false;
}
