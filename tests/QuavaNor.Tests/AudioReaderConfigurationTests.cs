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

            config.setConfigurationParams("HALF_BIT_LIMIT=abc");
            Assert.Equal(3.265f, config.getHalfBitLimit());
        }

        [Fact]
        public void ToStringShowsValues()
        {
            string text = AudioReaderConfiguration.getDefaultConfiguration().toString();
            Assert.Contains("inputSampleRateInHz\t= 44100\n", text);
            Assert.Contains("logicInverted\t= False\n", text);
        }
    }
}
