/*
 * Tests how the audio reader configuration derives and reads its values. It recomputes the bit
 * limits when the sample rate is set by name, and reads and writes a comma-separated NAME=value
 * params string. A value that cannot be parsed leaves its field as it was, decimals are read with
 * a point even under a culture that writes a comma, and toString gives one tab-separated line per
 * value.
 */
using System.Globalization;
using System.Threading;
using FENLAFEN.Audio;
using Xunit;

namespace QuavaNor.Tests
{
    public class AudioReaderConfigurationTests
    {
        [Fact]
        public void SampleRateSetByNameDerivesTheBitLimits()
        {
            AudioReaderConfiguration config = AudioReaderConfiguration.getDefaultConfiguration();
            config.setConfiguration("input_sample_rate_in_hz", "96000");
            // At 96000 Hz the expected samples per bit are 96000 / 7350, about 13.06, and the
            // half-bit limit is half of that, about 6.53. So setting the rate alone must recompute
            // both limits.
            Assert.Equal(96000 / 7350f, config.getSamplesPerBit());
            Assert.Equal(96000 / 7350f / 2, config.getHalfBitLimit());
        }

        [Fact]
        public void ParamsRoundTripAndBadValueKeepsField()
        {
            AudioReaderConfiguration config = AudioReaderConfiguration.getDefaultConfiguration();
            config.setConfigurationParams("INPUT_SAMPLE_RATE_IN_HZ=48000,INPUT_WAVE_FORM=0");
            string text = config.getConfigurationParams();
            Assert.StartsWith("INPUT_SAMPLE_RATE_IN_HZ=48000,", text);
            Assert.Contains(",INPUT_WAVE_FORM=0", text);
            Assert.Equal(3.265f, config.getHalfBitLimit());

            // The value "abc" cannot be parsed, so the half-bit limit must keep what the 48000 Hz
            // rate gave it. It must not be zeroed, and the call must not throw.
            config.setConfigurationParams("HALF_BIT_LIMIT=abc");
            Assert.Equal(3.265f, config.getHalfBitLimit());
        }

        [Fact]
        public void DecimalLimitsReadWithAPointUnderACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German culture uses a comma as decimal separator, so "1.5" would be misread if the
            // configuration parsed with the current culture. The finally restores the thread's
            // culture so that later tests on this thread are not affected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                AudioReaderConfiguration config = AudioReaderConfiguration.getDefaultConfiguration();
                config.setConfigurationParams("HALF_BIT_LIMIT=1.5,LOWER_3BIT_LIMIT=2.5,SAMPLES_PER_BIT=6.5,UPPER_3BIT_LIMIT=3.5");
                // The expected values follow the getter order, not the order in the params string:
                // half-bit 1.5, lower 2.5, samples per bit 6.5, upper 3.5.
                Assert.Equal(new[] { 1.5f, 2.5f, 6.5f, 3.5f }, new[] { config.getHalfBitLimit(), config.getLower3BitLimit(), config.getSamplesPerBit(), config.getUpper3BitLimit() });
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ToStringShowsValues()
        {
            string text = AudioReaderConfiguration.getDefaultConfiguration().toString();
            // Each line is the name, a tab, "= ", the value and a newline. The default rate shows
            // as 44100, and the bool shows as False because .NET formats booleans capitalized.
            Assert.Contains("inputSampleRateInHz\t= 44100\n", text);
            Assert.Contains("logicInverted\t= False\n", text);
        }
    }
}
