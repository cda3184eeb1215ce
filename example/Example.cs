#:project ../src/JalsaZo.csproj
// Registers the translator as a back end does and translates one text and one piece of HTML.
using JalsaZo.Extensions;
using JalsaZo.Helpers;
using JalsaZo.Services;
using Microsoft.Extensions.DependencyInjection;

var services = new ServiceCollection().AddLogging().AddGoogleTranslate(options => options.FilePath = args[0]);
using var scope = services.BuildServiceProvider().CreateScope();
Console.WriteLine($"Active: {TranslatorSettings.Active}");
var translator = scope.ServiceProvider.GetRequiredService<TranslatorService>();
Console.WriteLine(await translator.TranslateText(args[2], args[1]));
Console.WriteLine(await translator.TranslateHtml(args[3], args[1]));
