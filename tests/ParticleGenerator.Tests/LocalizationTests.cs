/*
 * Checks the English message file and icon set against the sources. NamesInSources scans the C#
 * files under src for literal keys passed to getMessage or getBitmap. The tests then require that
 * every such key resolves to a text, that keys in certain groups get different texts, that some
 * pairs of keys share one text, and that every icon name loads.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Localization;
using Xunit;

namespace ParticleGenerator.Tests
{
    public class LocalizationTests
    {
        /// <summary>
        /// Quoted names that src/ passes to the given method, e.g. getMessage("Key").
        /// </summary>
        private static string[] NamesInSources(string method, string files)
        {
            // Starts at the test binaries' folder and climbs one parent at a time until a folder
            // contains src; if no ancestor has one, dir becomes null and the loop throws.
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "src")))
                dir = dir.Parent;
            // Only the exact form method("...") with no spaces is matched, and the capture stops
            // at the first quote, so keys built from variables are not collected; Distinct drops
            // keys that appear in several places.
            return Directory.GetFiles(Path.Combine(dir.FullName, "src"), files)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), method + "\\(\"([^\"]*)\"\\)").Cast<Match>())
                .Select(m => m.Groups[1].Value).Distinct().ToArray();
        }

        /// <summary>
        /// Each test builds its own message set, loaded for en-us from the ParticleGenerator
        /// message file.
        /// </summary>
        private static SDLocalization.MsgTexts Messages()
        {
            SDLocalization.MsgTexts messages = new SDLocalization.MsgTexts();
            messages.messageFileName = "ParticleGenerator";
            messages.language("en-us");
            return messages;
        }

        [Fact]
        public void EveryKeyInTheSourcesHasAText()
        {
            SDLocalization.MsgTexts messages = Messages();
            string[] keys = NamesInSources("getMessage", "*.cs");
            // Makes the test fail, rather than pass with nothing checked, when the regex finds no
            // keys at all.
            Assert.NotEmpty(keys);
            // getMessage returns the key itself when the file has no text for it.
            Assert.DoesNotContain(keys, k => messages.getMessage(k) == k);
        }

        [Fact]
        public void CaptionsThatMainForm8TellsApartDiffer()
        {
            SDLocalization.MsgTexts messages = Messages();
            // Each group holds keys whose captions MainForm8 tells apart by text, so no two texts
            // inside a group may be equal.
            string[][] groups =
            {
                new[] { "TxtPGESprayForm_Minimum", "TxtPGESprayForm_Maximum" },
                new[] { "TxtPGESprayForm_ColorAmplificationRed", "TxtPGESprayForm_ColorAmplificationGreen", "TxtPGESprayForm_ColorAmplificationBlue",
                        "TxtPGESprayForm_Size", "TxtPGESprayForm_RotationSpeed", "TxtPGESprayForm_Amplitude", "TxtPGESprayForm_Quantity", "TxtPGESprayForm_Duration" },
                new[] { "TxtPGESprayForm_MinX", "TxtPGESprayForm_MinY", "TxtPGESprayForm_MinZ", "TxtPGESprayForm_MaxX", "TxtPGESprayForm_MaxY", "TxtPGESprayForm_MaxZ" },
                new[] { "TxtPGEColorModifier_Red", "TxtPGEColorModifier_RedIncrement", "TxtPGEColorModifier_RedMin", "TxtPGEColorModifier_RedMax", "TxtPGEColorModifier_Green" },
                new[] { "TxtPGEMovementModifier_XMovement", "TxtPGEMovementModifier_XIncrement", "TxtPGEMovementModifier_XRange", "TxtPGEMovementModifier_YMovement" },
                new[] { "TxtPGEMainForm_StandardParameters", "TxtPGEMainForm_ColorString" },
                new[] { "TxtPGEMainForm_Height", "TxtPGEMainForm_TailLength", "TxtPGEMainForm_Duration" },
            };
            foreach (string[] group in groups)
            {
                string[] texts = group.Select(k => messages.getMessage(k)).ToArray();
                // Distinct keeps the first of each text in order, so both sides are equal only
                // when no text repeats; two keys that both give the same text would make the right
                // side one element shorter.
                Assert.Equal(texts, texts.Distinct());
            }
        }

        /// <summary>
        /// A row stored under the first key is later looked up by the text of the second, so both
        /// keys must resolve to the same string.
        /// </summary>
        [Theory]
        [InlineData("TxtPGESprayForm_Bitmap", "TxtPGEAppearanceForm_Bitmap")]
        [InlineData("TxtPGECoreLightModifier_CoreLight", "TxtPGECoreLightModifier_Caption")]
        [InlineData("TxtPGEGlowModifier_Glow", "TxtPGEGlowModifier_Caption")]
        public void RowAddedUnderOneKeyAndMatchedUnderAnotherHasOneText(string addedAs, string matchedAs)
        {
            SDLocalization.MsgTexts messages = Messages();
            Assert.Equal(messages.getMessage(addedAs), messages.getMessage(matchedAs));
        }

        [Fact]
        public void EveryIconOfInitializeIconsLoads()
        {
            SDLocalization.IconSet icons = new SDLocalization.IconSet();
            icons.CurrentIconSet = "ParticleGenerator";
            // The expected count of 16 distinct names also catches a getBitmap call that no longer
            // matches the regex.
            string[] names = NamesInSources("getBitmap", "MainForm.Initialization.cs");
            Assert.Equal(16, names.Length);
            // Each bitmap is disposed right after the null check, so the loop holds no more than
            // one image at a time.
            foreach (string name in names)
                using (Bitmap bitmap = icons.getBitmap(name))
                    Assert.NotNull(bitmap);
        }
    }
}
