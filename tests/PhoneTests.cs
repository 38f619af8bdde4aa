using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace djembe.Tests
{
    /// <summary>
    /// Runs djembe on the phone stand-in as a user does; OpenAL's wave writer records what plays.
    /// </summary>
    public class PhoneTests
    {
        static readonly string Folder = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../src/bin/Debug/net10.0"));
        static readonly string Wave = Path.Combine(Path.GetTempPath(), "djembe-test.wav");

        static string Run(string input, params string[] taps)
        {
            // The wave driver makes OpenAL Soft write what the app plays to the file this config
            // names, so each Run replaces the recording Heard reads.
            File.WriteAllText(Wave + ".conf", "[wave]\nfile = " + Wave + "\n");
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "WindowsPhone.dll djembe.dll");
            start.WorkingDirectory = Folder;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.Environment["ALSOFT_DRIVERS"] = "wave";
            start.Environment["ALSOFT_CONF"] = Wave + ".conf";
            using (Process phone = Process.Start(start))
            {
                phone.StandardInput.Write(input);
                for (int i = 0; i < taps.Length; i++)
                {
                    // The first tap waits for the app to show its page; later ones follow 100 ms
                    // apart, while the last sound still plays.
                    Thread.Sleep(i == 0 ? 1500 : 100);
                    phone.StandardInput.WriteLine("tap " + taps[i]);
                }
                Thread.Sleep(1500);
                // Closing input ends the phone's read loop as back does, so the app closes and
                // saves its settings.
                phone.StandardInput.Close();
                string output = phone.StandardOutput.ReadToEnd();
                phone.WaitForExit();
                Assert.Equal(0, phone.ExitCode);
                return output;
            }
        }

        static string RunFresh(string input, params string[] taps)
        {
            File.Delete(Path.Combine(Folder, "ApplicationSettings.xml"));
            return Run(input, taps);
        }

        // The span of frames that sound in the recording, in seconds.
        static double Heard()
        {
            byte[] bytes = File.ReadAllBytes(Wave);
            // Offsets 22 and 24 are the channel count and sample rate of a canonical WAV header;
            // samples start eight bytes after the data chunk's id.
            int channels = BitConverter.ToInt16(bytes, 22);
            int rate = BitConverter.ToInt32(bytes, 24);
            int data = Encoding.ASCII.GetString(bytes).IndexOf("data") + 8;
            List<int> sounding = new List<int>();
            for (int i = data; i + 4 <= bytes.Length; i += 4)
            {
                // Samples are read as 4-byte floats and the span runs from the first sounding
                // frame to the last, silences included: 4410 frames at 44100 Hz gives 0.1.
                if (BitConverter.ToSingle(bytes, i) != 0) sounding.Add((i - data) / 4 / channels);
            }
            return sounding.Count == 0 ? 0 : (sounding[sounding.Count - 1] - sounding[0] + 1) / (double)rate;
        }

        [Fact]
        public void Start_ShowsMainPageWithItsTapTargets()
        {
            Assert.Contains("Tap: middletops right left middledown help", RunFresh("ok\n"));
        }

        [Fact]
        public void TermsOfUse_ShowUntilAgreedWithOK()
        {
            Assert.Contains("Terms of Use: ", RunFresh("back\n"));
            Assert.Contains("Terms of Use: ", Run("ok\n"));
            // The OK from the second run was saved, so with no input the box no longer appears.
            Assert.DoesNotContain("Terms of Use: ", Run(""));
        }

        [Theory]
        [InlineData("middletops", 0.1)]
        [InlineData("middledown", 0.2)]
        [InlineData("left", 0.3)]
        [InlineData("right", 0.3)]
        public void Tap_PlaysItsSound(string name, double seconds)
        {
            RunFresh("ok\ntap " + name + "\n");
            Assert.Equal(seconds, Heard(), 2);
        }

        [Fact]
        public void Tap_WhileItsSoundPlays_PlaysItAgain()
        {
            RunFresh("ok\n", "left", "right");
            Assert.True(Heard() > 0.35);
        }

        [Fact]
        public void Help_ShowsInfo()
        {
            Assert.Contains("Info: Press different sections", RunFresh("ok\ntap help\nok\n"));
        }

        [Fact]
        public void Back_ClosesTheApp()
        {
            Assert.DoesNotContain("Info: ", RunFresh("ok\nback\ntap help\n"));
        }
    }
}
