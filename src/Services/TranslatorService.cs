/*
 * Wraps a Google Cloud Translation V2 client built from a credentials file and offers HTML and
 * plain-text translation that report their outcome as a tuple instead of throwing. The constructor
 * checks the file again; if it is absent, it returns early and the client field stays null. A call
 * returns either success with the translated text, or failure with the API error message and
 * whether the error code was 403.
 */
using System.Threading.Tasks;
using JalsaZo.Options;
using Google;
using Google.Apis.Auth.OAuth2;
using Google.Cloud.Translation.V2;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace JalsaZo.Services;

public class TranslatorService
{
    private readonly TranslationClient _client;
    
    public TranslatorService(IOptions<GoogleTranslateOptions> options, ILoggerFactory loggerFactory)
    {
        var logger = loggerFactory.CreateLogger<TranslatorService>();
        
        logger.LogDebug($"File should be in {options.Value.FilePath}");
        if (!System.IO.File.Exists(options.Value.FilePath))
        {
            logger.LogDebug($"File doesn't exist");
            return;
        }
        
        logger.LogDebug($"File is ok. Creating client");
        
        // Because the service is scoped, the credentials file is read again for every new scope
        // that resolves it.
        _client = TranslationClient.Create(GoogleCredential.FromFile(options.Value.FilePath));
    }
    
    /// <summary>
    /// The language argument is the target language; no source language is passed, so the service
    /// detects it.
    /// </summary>
    public async Task<(bool success, string translation, bool serviceException)> TranslateHtml(string text, string language)
    {
        try
        {
            var response = await _client.TranslateHtmlAsync(text, language);
            return (true, response.TranslatedText, false);
        }
        catch (GoogleApiException exception)
        {
            // A 403 (HTTP Forbidden) sets serviceException to true. On this path the translation
            // slot carries the error message rather than translated text.
            return (false, exception.Message, exception.Error.Code == 403);
        }
        catch
        {
            return (false, null, false);
        }
    }
    
    public async Task<(bool success, string translation, bool serviceException)> TranslateText(string text, string language)
    {
        try
        {
            var response = await _client.TranslateTextAsync(text, language);
            return (true, response.TranslatedText, false);
        }
        catch (GoogleApiException exception)
        {
            return (false, exception.Message, exception.Error.Code == 403);
        }
        catch
        {
            return (
                success: false,
                translation: null,
                serviceException: false
            );
        }
    }
}
