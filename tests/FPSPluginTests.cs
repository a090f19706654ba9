/*
 * Checks the plug-in through the lines it prints for each drawn label and through the config file
 * it writes. Start moves into a fresh temporary folder, can write a config there, captures console
 * output and sets a 1920x1080 screen before loading. Labels then runs the loaded plug-ins. The
 * last line printed is the label and the line before it is its shadow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BepInEx;
using Game;
using UnityEngine;
using Xunit;

namespace RepoFPSCounter.Tests
{
    // Runs the plug-in as the game stand-in does, in a new game folder with the given config file
    public class FPSPluginTests
    {
        private const string ConfigPath = "BepInEx/config/com.SelmeVan.REPO_FPS_Counter.cfg";
        private const string DefaultLabel = "\"50 FPS\" at 10,10 300x100 UpperLeft size 25 RGB(0.00, 1.00, 0.00)";
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test captures into its own
        /// empty writer.
        /// </summary>
        private readonly StringWriter output = new StringWriter();

        private List<BaseUnityPlugin> Start(string config)
        {
            // The stub plug-in resolves its config path against the working directory, so each
            // test needs its own folder to avoid reading another test's file.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
            Directory.CreateDirectory("BepInEx/config");
            if (config != null) File.WriteAllText(ConfigPath, config);
            Console.SetOut(this.output);
            Screen.width = 1920;
            Screen.height = 1080;
            return Program.Load(typeof(FPSPlugin).Assembly);
        }

        private string[] Printed() => this.output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

        private string[] Labels(string config)
        {
            Program.Run(Start(config), 100, 0.020f);
            return Printed();
        }

        [Fact]
        public void FirstStartWritesDefaultsAndDrawsShadowThenText()
        {
            string[] labels = Labels(null);
            // With no file, the defaults are bound and saved. The shadow is drawn first in black,
            // one pixel right of and below the green text.
            Assert.Equal("\"50 FPS\" at 11,11 300x100 UpperLeft size 25 RGB(0.00, 0.00, 0.00)", labels[^2]);
            Assert.Equal(DefaultLabel, labels[^1]);
            string config = File.ReadAllText(ConfigPath);
            Assert.Contains("Enable FPS Counter = True", config);
            Assert.Contains("Font Size = 25", config);
            Assert.Contains("Text Color = Green", config);
            Assert.Contains("Position = TopLeft", config);
        }

        [Fact]
        public void DisabledDrawsNothing()
        {
            // Convert.ChangeType turns "false" into the bool false.
            Assert.Empty(Labels("[General]\nEnable FPS Counter = false"));
        }

        [Theory]
        [InlineData("200", "size 80")]
        [InlineData("5", "size 10")]
        public void FontSizeComesFromFileWithinRange(string size, string expected)
        {
            // 200 and 5 lie outside the range, so the clamp in Bind returns its ends, 80 and 10.
            Assert.Contains(expected, Labels("[Appearance]\nFont Size = " + size)[^1]);
        }

        [Fact]
        public void TextColorComesFromFile()
        {
            Assert.EndsWith("RGB(1.00, 0.41, 0.71)", Labels("[Appearance]\nText Color = Pink")[^1]);
        }

        [Fact]
        public void PositionPutsBoxAndAnchorInTheSameCorner()
        {
            string[] labels = Labels("[Appearance]\nPosition = BottomRight");
            // 1611 is 1920 - 300 - 10 + 1 and 971 is 1080 - 100 - 10 + 1: the same 10-pixel
            // margin, plus the shadow offset.
            Assert.StartsWith("\"50 FPS\" at 1611,971 300x100 LowerRight", labels[^2]);
            Assert.StartsWith("\"50 FPS\" at 1610,970 300x100 LowerRight", labels[^1]);
        }

        [Fact]
        public void AverageMovesTenPercentTowardTheLatestFrame()
        {
            List<BaseUnityPlugin> plugins = Start(null);
            Program.Run(plugins, 100, 0.020f);
            Program.Run(plugins, 1, 0.010f);
            // The expected 53 is what averaging frame time gives: 0.020 + 0.1 × (0.010 − 0.020) =
            // 0.019 s, and 1/0.019 ≈ 52.6. Averaging the rate itself would give 55.
            Assert.StartsWith("\"53 FPS\"", Printed()[^1]);
        }

        [Fact]
        public void NumbersOutsideTheEnumsFallBackToGreenTopLeft()
        {
            // Enum.Parse accepts "99" as a value with no name, so no exception keeps the default.
            // The test expects the label drawn for these values to still be the default one.
            Assert.Equal(DefaultLabel, Labels("[Appearance]\nText Color = 99\nPosition = 99")[^1]);
        }

        [Fact]
        public void ValuesThatDoNotParseKeepTheirDefaults()
        {
            // "maybe" and "big" fail Convert.ChangeType, and "3.5" is neither a whole number nor a
            // name for Enum.Parse, so the catch in Bind keeps each default.
            string config = "[General]\nEnable FPS Counter = maybe\n[Appearance]\nFont Size = big\nText Color = Purple\nPosition = 3.5";
            Assert.Equal(DefaultLabel, Labels(config)[^1]);
        }
    }
}
