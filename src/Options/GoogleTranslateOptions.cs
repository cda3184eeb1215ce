/*
 * Holds the path to the credentials file that the translation client is built from.
 */
namespace JalsaZo.Options;

public class GoogleTranslateOptions
{
    public string FilePath { get; set; }
    
}
