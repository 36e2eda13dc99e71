using System;
using System.Globalization;
using System.IO;
using System.Linq;
using FendaNor.Common;
using FendaNor.Model;
using Xunit;

namespace FendaNor.Tests
{
    // The language selector (LanguagesManager over the shipped Languages/*.resx and Images/Flags/*.jpg)
    // and LabelsProvider's lookups. ResXResourceReader lives in System.Windows.Forms, which has no
    // runtime here, so the .resx texts themselves are read only on Windows; the lookups are tested
    // on the provider's own map.
    public class LanguagesTests : IDisposable
    {
        // LabelsProvider sets the thread culture; the paths are process-wide.
        private readonly CultureInfo _culture = CultureInfo.CurrentCulture;
        private readonly string _settings = Globals.APP_SETTINGS, _flags = Globals.FLAGS_PATH;

        public void Dispose()
        {
            CultureInfo.CurrentCulture = _culture;
            Globals.APP_SETTINGS = _settings;
            Globals.FLAGS_PATH = _flags;
        }

        private const string Shipped = "ar-SA bg-BG ca-ES cs-CZ da-DK de-DE el-GR en-AU en-GB es-ES fa-IR fi-FI fr-FR he-IL hr-HR hu-HU it-IT nl-NL pl-PL pt-PT ro-RO ru-RU se-NO sk-SK sv-SE tr-TR zh-CN";

        [Fact]
        public void Selector_ListsTheShippedLanguagesWithTheirFlags_WhenNoSettingsFileExists()
        {
            Globals.APP_SETTINGS = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Settings.xml");
            Globals.FLAGS_PATH = Path.Combine(AppContext.BaseDirectory, "Images", "Flags"); // "Images\\Flags" is a Windows path
            LanguagesManager.LabelsProvider = null;

            LanguagesManager.TryLoadUILanguages();

            Assert.Equal("en-GB", LanguagesManager.LabelsProvider.CultureInUse);
            Assert.Equal(Shipped.Split(' '), LanguagesManager.Languages.Select(l => l.Culture).OrderBy(c => c, StringComparer.Ordinal));
            Assert.All(LanguagesManager.Languages, l => Assert.Equal(l.Culture + ".jpg", Path.GetFileName(l.Flag)));
            Assert.Equal("en-GB", LanguagesManager.GetDefaultLanguage().Culture);
            Assert.Equal("fr-FR", LanguagesManager.GetSettingsLanguage(new Settings { UILanguage = "fr-FR" }).Culture);
            Assert.Null(LanguagesManager.GetSettingsLanguage(new Settings { UILanguage = "xx-XX" }));
        }

        [Fact]
        public void MissingKey_GivesTheCallSiteDefault_AndStoredTextIsExpandedOnlyByGetResource()
        {
            var labels = new LabelsProvider("xx-XX"); // no such file: falls back to en-GB.resx
            Assert.Equal("xx-XX", labels.CultureInUse);
            Assert.Equal("Serial", labels.GetLabelTranslation("LNoSuchKey", "Serial"));
            Assert.Null(labels.GetResource("LNoSuchKey"));
            Assert.Equal("Serial", labels.GetResource("LNoSuchKey", "Serial"));

            var map = labels.GetLabels("");
            map["LTwoLines"] = "One\\nTwo \\\"x\\\"";
            map["LEmpty"] = "";
            Assert.Equal("One" + Environment.NewLine + "Two \"x\"" + Environment.NewLine, labels.GetResource("LTwoLines"));
            Assert.Equal("One\\nTwo \\\"x\\\"", labels.GetLabelTranslation("LTwoLines", "d"));
            Assert.Equal("", labels.GetResource("LEmpty", "d"));
            Assert.Equal("", labels.GetLabelTranslation("LEmpty", "d"));
        }
    }
}
