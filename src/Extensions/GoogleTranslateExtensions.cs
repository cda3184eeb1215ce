/*
 * Registers the translation options and a scoped TranslatorService for dependency injection. It
 * also turns on the global TranslatorSettings.Active flag when the configured credentials file
 * already exists at registration time.
 */
using System;
using JalsaZo.Helpers;
using JalsaZo.Options;
using JalsaZo.Services;
using Microsoft.Extensions.DependencyInjection;

namespace JalsaZo.Extensions;

public static class GoogleTranslateExtensions
{
    public static IServiceCollection AddGoogleTranslate(this IServiceCollection services, Action<GoogleTranslateOptions> configureOptions)
    {
        var options = new GoogleTranslateOptions();
        // The delegate runs here on a separate instance so the file can be checked during
        // registration; the options system runs it again when resolving options.
        configureOptions(options);
        
        if (System.IO.File.Exists(options.FilePath))
        {
            TranslatorSettings.Active = true;
        }
        
        services.AddOptions<GoogleTranslateOptions>().Configure(configureOptions);
        services.AddScoped<TranslatorService>();
        
        return services;
    }
}
