/*
 * Each test builds a fresh container through Register and awaits the translator's (success,
 * translation, serviceException) tuple. The expected texts carry the proxy's marks: each text, or
 * each run of text between HTML tags, gets its target code in brackets.
 */
using System.IO;
using System.Threading.Tasks;
using JalsaZo.Extensions;
using JalsaZo.Helpers;
using JalsaZo.Services;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace JalsaZo.Tests;

// Runs under stubs/GoogleTranslate.cs, which stands in for Google's servers.
public class TranslatorServiceTests
{
    private static TranslatorService Register(bool withKey)
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, """{"type": "authorized_user", "client_id": "a", "client_secret": "b", "refresh_token": "c"}""");
        // Creating and then deleting the temporary file gives a path that does not exist, which is
        // the missing-credentials case.
        if (!withKey) File.Delete(path);
        // Active is static and shared by all tests, so it is reset here to show what this
        // registration sets.
        TranslatorSettings.Active = false;
        var services = new ServiceCollection().AddLogging().AddGoogleTranslate(options => options.FilePath = path);
        return services.BuildServiceProvider().CreateScope().ServiceProvider.GetRequiredService<TranslatorService>();
    }

    [Fact]
    public async Task TranslatesText()
    {
        var translator = Register(withKey: true);
        Assert.True(TranslatorSettings.Active);
        Assert.Equal((true, "[fr] Hello world", false), await translator.TranslateText("Hello world", "fr"));
    }

    [Fact]
    public async Task TranslatesHtmlAsHtml()
    {
        Assert.Equal((true, "<b>[de] Hello</b>", false), await Register(withKey: true).TranslateHtml("<b>Hello</b>", "de"));
    }

    [Fact]
    public async Task ServiceErrorGivesItsMessage()
    {
        // The code "french" fails the proxy's language pattern and gets a 400 "Invalid Value". The
        // test expects a plain failure, not a service exception, with that message returned as the
        // translation.
        var (success, translation, serviceException) = await Register(withKey: true).TranslateText("Hello", "french");
        Assert.False(success);
        Assert.False(serviceException);
        Assert.Contains("Invalid Value", translation);
    }

    [Fact]
    public async Task NoCredentialsFileStaysInactive()
    {
        var translator = Register(withKey: false);
        Assert.False(TranslatorSettings.Active);
        Assert.Equal((false, null, false), await translator.TranslateText("Hello", "fr"));
    }
}
