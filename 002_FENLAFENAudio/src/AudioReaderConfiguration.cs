/*
 * Holds the settings of an audio reader: a bit rate, input and output sample rates and formats,
 * comparator and sample levels, timeouts, and wave form and channel options. The constructor is
 * private, so instances come from getDefaultConfiguration, which fills every field through
 * setters. Setting either sample rate at once recomputes that side's per-bit timing values from
 * the current baud. For 7350 baud those values come from a fixed table, and for any other baud
 * from a formula, so the baud has to be set before the rates. setConfigurationParams parses a
 * comma-separated NAME=VALUE string and hands each pair to setConfiguration, which silently
 * ignores unknown names and unparsable values. getConfigurationParams writes part of the settings
 * back in the same format.
 */
using System;

namespace FENLAFEN.Audio
{
    /// <summary>
    /// A mutable settings holder with no range checks in its setters, so a zero or negative value
    /// is stored exactly as given.
    /// </summary>
    internal class AudioReaderConfiguration
    {
        /// <summary>
        /// Chosen through the INPUT_WAVE_FORM key, where 0 maps to SINE and 1 to SQUARE;
        /// getConfigurationParams writes 1 for any value that is not SINE.
        /// </summary>
        internal enum WAVE_FORM_SIGNAL_TYPE
        {
            SINE,
            SQUARE
        }

        /// <summary>
        /// No configuration key sets this; it stays at FIRST_REAL_BYTE from getDefaultConfiguration
        /// unless setTransmissionAlertMode is called directly.
        /// </summary>
        internal enum TRANSMISSION_ALERT_MODE
        {
            NEVER,
            FIRST_REAL_BYTE,
            FIRST_REAL_PACKET
        }

        /// <summary>
        /// The COMMAND_OUTPUT_LOGIC key maps 0, 1 and 2 to these members in declaration order; any
        /// other number leaves the current value.
        /// </summary>
        internal enum COMMAND_OUTPUT_LOGIC
        {
            NON_INVERTED,
            INVERTED,
            NON_INVERTED_AND_INVERTED
        }

        /// <summary>
        /// Roughly one sixth, used only in the generic branch of setInputDerivedFields to widen the
        /// sync window, e.g. a 25-sample limit gets a margin of about 4.17.
        /// </summary>
        private const float HALF_BYTE_MARGIN_PERCENTAGE = 0.16666667f;

        /// <summary>
        /// Stored as a float, but the READER_BAUD key parses it with Convert.ToInt32, so only whole
        /// rates arrive through setConfiguration; both derivation tables compare it against 7350
        /// exactly.
        /// </summary>
        private float readerBaud;

        private int inputSampleRateInHz;

        private int inputChannelConfig;

        private int inputAudioFormat;

        private int outputSampleRateInHz;

        private int outputChannelConfig;

        private int outputAudioFormat;

        /// <summary>
        /// Computed from outputSampleRateInHz and readerBaud by setOutputDerivedFields; no
        /// configuration key writes it, and a direct set lasts only until the output rate is set
        /// again.
        /// </summary>
        private float outputSamplesPerBit;

        /// <summary>
        /// samplesPerBit, halfBitLimit, both 3-bit limits and both sync limits are all rewritten by
        /// setInputDerivedFields whenever setInputSampleRateInHz runs, so values given through
        /// their own keys must come after the input rate.
        /// </summary>
        private float samplesPerBit;

        private float halfBitLimit;

        private float upper3BitLimit;

        private float lower3BitLimit;

        private int upperSyncSampleLimit;

        private int lowerSyncSampleLimit;

        /// <summary>
        /// No rate setter touches this; only the defaults and the MAX_BIT_POSITION key set it.
        /// </summary>
        private int maxBitPosition;

        /// <summary>
        /// The default pair is +1000 and -1000, symmetric around zero; both are 16-bit, so their
        /// keys drop any value outside -32768..32767 and keep the old one.
        /// </summary>
        private short highComparatorThreshold;

        private short lowComparatorThreshold;

        /// <summary>
        /// Defaults are the full 16-bit extremes, short.MaxValue and short.MinValue.
        /// </summary>
        private short highSample;

        private short lowSample;

        private short logicHigh;

        private short logicLow;


        private bool logicInverted;

        /// <summary>
        /// Defaults grow from intra-packet to inter-transaction: 3000, 5000 and 10000 ms, each
        /// parsed as a 32-bit int.
        /// </summary>
        private int intraPacketTimeoutInMs;

        private int interPacketTimeoutInMs;

        private int interTransactionTimeoutInMs;

        /// <summary>
        /// Held as an int, but the INCREASING_OUTPUT_IN_MS key parses a 16-bit value, so only
        /// -32768..32767 can be set through it.
        /// </summary>
        private int increasingOutputInMs;

        /// <summary>
        /// These three flags come from keys where any positive number means true and zero or a
        /// negative number means false.
        /// </summary>
        private bool boostUsingEqualizer;

        private bool swapLeftRight;

        private bool bothLeftRight;

        private COMMAND_OUTPUT_LOGIC commandOutputLogic;

        private WAVE_FORM_SIGNAL_TYPE waveFormSignalType;

        private int waveFormFrequency;

        private TRANSMISSION_ALERT_MODE transmissionAlertMode;

        internal const string AUDIO_READER_CONFIGURATION_VERSION = "1.0.0.1";

        /// <summary>
        /// Call order matters here: setReaderBaud runs first because setOutputSampleRateInHz and
        /// setInputSampleRateInHz read the baud to derive their fields. At 7350 baud and 44100 Hz
        /// that derivation produces the same numbers as the explicit calls, so the samples-per-bit
        /// and limit values set before setInputSampleRateInHz (6, 3, 21, 3, 35, 25) are overwritten
        /// with equal values.
        /// </summary>
        internal static AudioReaderConfiguration getDefaultConfiguration()
        {
            AudioReaderConfiguration readerConfig = new AudioReaderConfiguration();

            readerConfig.setReaderBaud(7350);
            // Replaced at once by setOutputSampleRateInHz below, which derives the same 6 because
            // 44100 / 7350 is exactly 6.
            readerConfig.setOutputSamplesPerBit(6);
            readerConfig.setOutputSampleRateInHz(44100);

            readerConfig.setOutputChannelConfig(2);
            readerConfig.setOutputAudioFormat(16);

            //Defaults for reader baud and audio sample rate 44100
            readerConfig.setSamplesPerBit(6);
            readerConfig.setHalfBitLimit(3);
            readerConfig.setUpper3BitLimit(21);
            readerConfig.setLower3BitLimit(3);


            // 25 and 35 are the 44100 Hz sync limits, and the input rate setter below writes the
            // same pair again.
            readerConfig.setUpperSyncSampleLimit(35);
            readerConfig.setLowerSyncSampleLimit(25);

            // Survives the rate setters below, because neither of them writes it.
            readerConfig.setMaxBitPosition(1024);

            // Runs setInputDerivedFields with the baud already at 7350, so it hits the 44100 Hz
            // table row.
            readerConfig.setInputSampleRateInHz(44100);

            readerConfig.setInputChannelConfig(2);
            readerConfig.setInputAudioFormat(16);


            readerConfig.setHighComparatorThreshold((short)1000);
            readerConfig.setLowComparatorThreshold((short)-1000);

            readerConfig.setHighSample(short.MaxValue);
            readerConfig.setLowSample(short.MinValue);

            readerConfig.setLogicHigh((short)1);
            readerConfig.setLogicLow((short)0);

            readerConfig.setLogicInverted(false);

            readerConfig.setTransmissionAlertMode(TRANSMISSION_ALERT_MODE.FIRST_REAL_BYTE);

            readerConfig.setIntraPacketTimeoutInMs(3000);
            readerConfig.setInterPacketTimeoutInMs(5000);
            readerConfig.setInterTransactionTimeoutInMs(10000);

            readerConfig.setWaveFormSignalType(WAVE_FORM_SIGNAL_TYPE.SQUARE);
            readerConfig.setWaveFormFrequency(3000);

            readerConfig.setIncreasingOutputInMs(500);

            // Both channels on and no swap; in serialized form these are BOTH_LEFT_RIGHT=1 and
            // SWAP_LEFT_RIGHT=0.
            readerConfig.setBothLeftRight(true);
            readerConfig.setSwapLeftRight(false);

            readerConfig.setBoostUsingEqualizer(false);

            // Serialized as COMMAND_OUTPUT_LOGIC=2 by getConfigurationParams.
            readerConfig.setCommandOutputLogic(COMMAND_OUTPUT_LOGIC.NON_INVERTED_AND_INVERTED);

            return readerConfig;
        }

        /// <summary>
        /// Sets only outputSamplesPerBit. At 7350 baud, four common rates use constants from a
        /// table; any other pair uses rate divided by baud in float, e.g. 48000 Hz at 9600 baud
        /// gives 5.0. The division is floating point, so a zero baud gives infinity, or NaN if the
        /// rate is also zero, rather than an exception.
        /// </summary>
        internal static void setOutputDerivedFields(AudioReaderConfiguration config)
        {
            // Exact float equality works for this test because 7350 is stored exactly in a float.
            if ((config.getReaderBaud() == 7350) && (config.getOutputSampleRateInHz() == 44100))
            {
                config.setOutputSamplesPerBit(6);
            }
            else
            if ((config.getReaderBaud() == 7350) && (config.getOutputSampleRateInHz() == 48000))
            {
                // 48000 / 7350 is about 6.5306, which the table stores as 6.531.
                config.setOutputSamplesPerBit(6.531f);
            }
            else
            if ((config.getReaderBaud() == 7350) && (config.getOutputSampleRateInHz() == 32000))
            {
                // 32000 / 7350 is about 4.354, and the table fixes the value at 4.352.
                config.setOutputSamplesPerBit(4.352f);
            }
            else
            if ((config.getReaderBaud() == 7350) && (config.getOutputSampleRateInHz() == 22050))
            {
                // 22050 / 7350 is exactly 3.
                config.setOutputSamplesPerBit(3);
            }
            else
            {
                // The generic case, e.g. 16000 Hz at 8000 baud gives 2 samples per bit.
                float samplesPerBit = config.getOutputSampleRateInHz() / (float)config.getReaderBaud();

                config.setOutputSamplesPerBit(samplesPerBit);
            }

        }

        /// <summary>
        /// Rewrites six input-side fields together: samplesPerBit, halfBitLimit, both sync limits
        /// and both 3-bit limits. At 7350 baud and 44100, 48000, 32000 or 22050 Hz the values come
        /// from fixed rows; any other pair uses the formulas in the last branch. Every branch sets
        /// all six, so nothing derived from an earlier rate survives a rate change.
        /// </summary>
        internal static void setInputDerivedFields(AudioReaderConfiguration config)
        {
            if ((config.getReaderBaud() == 7350) && (config.getInputSampleRateInHz() == 44100))
            {
                // At 44100 Hz a bit is exactly 6 samples: half a bit is 3, 3.5 bits is 21, and the
                // sync window spans 25 to 35 samples.
                config.setSamplesPerBit(6);
                config.setHalfBitLimit(3);
                config.setLowerSyncSampleLimit(25);
                config.setUpperSyncSampleLimit(35);
                config.setLower3BitLimit(3);
                config.setUpper3BitLimit(21);
            }
            else
            if ((config.getReaderBaud() == 7350) && (config.getInputSampleRateInHz() == 48000))
            {
                //6.531 is the float that represents 6.5306122448979591836734693877551
                config.setSamplesPerBit(6.531f);
                // Half of 6.531, rounded to 3.265; the sync window keeps the same 25 to 35 as at
                // 44100 Hz, and the upper 3-bit limit stays at 21.
                config.setHalfBitLimit(3.265f);
                config.setLowerSyncSampleLimit(25);
                config.setUpperSyncSampleLimit(35);
                config.setLower3BitLimit(3.265f);
                config.setUpper3BitLimit(21);
            }
            else
            if ((config.getReaderBaud() == 7350) && (config.getInputSampleRateInHz() == 32000))
            {
                // 4.352 halved is 2.176; 4.352 times 3.5 is about 15.2, which is stored as 15.
                config.setSamplesPerBit(4.352f);
                config.setHalfBitLimit(2.176f);
                config.setLowerSyncSampleLimit(18);
                config.setUpperSyncSampleLimit(26);
                config.setLower3BitLimit(2.176f);
                config.setUpper3BitLimit(15);
            }
            else
            if ((config.getReaderBaud() == 7350) && (config.getInputSampleRateInHz() == 22050))
            {
                // At 3 samples per bit, half is 1.5, and 3.5 bits would be 10.5, which is stored
                // as 10.
                config.setSamplesPerBit(3);
                config.setHalfBitLimit(1.5f);
                config.setLowerSyncSampleLimit(12);
                config.setUpperSyncSampleLimit(18);
                config.setLower3BitLimit(1.5f);
                config.setUpper3BitLimit(10);
            }
            else
            {
                // For example, 48000 Hz at 9600 baud gives 5 samples per bit and a half-bit limit
                // of 2.5.
                float samplesPerBit = config.getInputSampleRateInHz() / (float)config.getReaderBaud();
                config.setSamplesPerBit(samplesPerBit);
                config.setHalfBitLimit(config.getSamplesPerBit() / 2);

                //These are frames per bit x 5. 5 is the maximum numbers of 0' that could be found before a 1 term in the sync sequence.
                //10 bits of 0's one the left and 1 bits of 0's on the right of the term.
                float transmitSampleLimit = 5 * samplesPerBit;
                //Take a half byte on the transmitted data by byte of margin to overcomen skewing.
                float sampleLimitMargin = transmitSampleLimit * HALF_BYTE_MARGIN_PERCENTAGE;

                // Worked at 5 samples per bit: the transmit limit is 25 and the margin about 4.17,
                // so lower = 25 - 4 = 21 and upper = 25 + 5 = 30. Flooring both terms for the
                // lower bound and ceiling both for the upper bound means rounding can only widen
                // the window. The int casts lose nothing because the operands are already whole.
                config.setLowerSyncSampleLimit((int)(Math.Floor(transmitSampleLimit) - Math.Floor(sampleLimitMargin)));
                config.setUpperSyncSampleLimit((int)(Math.Ceiling(transmitSampleLimit) + Math.Ceiling(sampleLimitMargin)));

                // The lower 3-bit limit equals the half-bit limit, and the upper one is 3.5 bits,
                // computed in double and then narrowed; at 5 samples per bit these are 2.5 and
                // 17.5.
                config.setLower3BitLimit(samplesPerBit / 2);
                config.setUpper3BitLimit((float)(samplesPerBit * 3.5));
            }

        }

        /// <summary>
        /// Private, so code outside this class gets instances from getDefaultConfiguration; a bare
        /// instance would hold zero in every numeric field, the baud included.
        /// </summary>
        private AudioReaderConfiguration()
        {
        }

        internal float getReaderBaud()
        {
            return readerBaud;
        }

        /// <summary>
        /// Does not recompute derived fields; they follow a new baud only when a sample-rate setter
        /// runs afterwards.
        /// </summary>
        internal void setReaderBaud(float readerBaud)
        {
            this.readerBaud = readerBaud;
        }

        internal int getWaveFormFrequency()
        {
            return waveFormFrequency;
        }

        internal void setWaveFormFrequency(int waveFormFrequency)
        {
            this.waveFormFrequency = waveFormFrequency;
        }

        internal WAVE_FORM_SIGNAL_TYPE getWaveFormSignalType()
        {
            return waveFormSignalType;
        }

        internal void setWaveFormSignalType(WAVE_FORM_SIGNAL_TYPE waveFormSignalType)
        {
            this.waveFormSignalType = waveFormSignalType;
        }

        internal int getInputSampleRateInHz()
        {
            return inputSampleRateInHz;
        }

        /// <summary>
        /// Stores the rate and then calls setInputDerivedFields, which reads the current baud; any
        /// samples-per-bit, half-bit, 3-bit or sync limit set earlier is overwritten.
        /// </summary>
        internal void setInputSampleRateInHz(int inputSampleRateInHz)
        {
            this.inputSampleRateInHz = inputSampleRateInHz;
            setInputDerivedFields(this);
        }

        public int getInputChannelConfig()
        {
            return inputChannelConfig;
        }

        /// <summary>
        /// Channel and format setters only store their value; unlike the rate setters they trigger
        /// no derivation.
        /// </summary>
        public void setInputChannelConfig(int inputChannelConfig)
        {
            this.inputChannelConfig = inputChannelConfig;
        }

        public int getInputAudioFormat()
        {
            return inputAudioFormat;
        }

        public void setInputAudioFormat(int inputAudioFormat)
        {
            this.inputAudioFormat = inputAudioFormat;
        }

        public int getOutputSampleRateInHz()
        {
            return outputSampleRateInHz;
        }

        /// <summary>
        /// Stores the rate and then recomputes outputSamplesPerBit from it and the current baud,
        /// discarding any value set directly.
        /// </summary>
        public void setOutputSampleRateInHz(int outputSampleRateInHz)
        {
            this.outputSampleRateInHz = outputSampleRateInHz;
            setOutputDerivedFields(this);
        }

        public int getOutputChannelConfig()
        {
            return outputChannelConfig;
        }

        public void setOutputChannelConfig(int outputChannelConfig)
        {
            this.outputChannelConfig = outputChannelConfig;
        }

        public int getOutputAudioFormat()
        {
            return outputAudioFormat;
        }

        public void setOutputAudioFormat(int outputAudioFormat)
        {
            this.outputAudioFormat = outputAudioFormat;
        }

        public float getOutputSamplesPerBit()
        {
            return outputSamplesPerBit;
        }

        public void setOutputSamplesPerBit(float outputSamplesPerBit)
        {
            this.outputSamplesPerBit = outputSamplesPerBit;
        }

        public float getSamplesPerBit()
        {
            return samplesPerBit;
        }

        /// <summary>
        /// The SAMPLES_PER_BIT key writes here, and the value is lost if INPUT_SAMPLE_RATE_IN_HZ is
        /// applied later.
        /// </summary>
        public void setSamplesPerBit(float samplesPerBit)
        {
            this.samplesPerBit = samplesPerBit;
        }

        public float getHalfBitLimit()
        {
            return halfBitLimit;
        }

        public void setHalfBitLimit(float halfBitLimit)
        {
            this.halfBitLimit = halfBitLimit;
        }

        public float getUpper3BitLimit()
        {
            return upper3BitLimit;
        }

        public void setUpper3BitLimit(float upper3BitLimit)
        {
            this.upper3BitLimit = upper3BitLimit;
        }

        public float getLower3BitLimit()
        {
            return lower3BitLimit;
        }

        public void setLower3BitLimit(float lower3BitLimit)
        {
            this.lower3BitLimit = lower3BitLimit;
        }

        public int getUpperSyncSampleLimit()
        {
            return upperSyncSampleLimit;
        }

        public void setUpperSyncSampleLimit(int upperSyncSampleLimit)
        {
            this.upperSyncSampleLimit = upperSyncSampleLimit;
        }

        public int getLowerSyncSampleLimit()
        {
            return lowerSyncSampleLimit;
        }

        public void setLowerSyncSampleLimit(int lowerSyncSampleLimit)
        {
            this.lowerSyncSampleLimit = lowerSyncSampleLimit;
        }

        public int getMaxBitPosition()
        {
            return maxBitPosition;
        }

        public void setMaxBitPosition(int maxBitPosition)
        {
            this.maxBitPosition = maxBitPosition;
        }

        public short getHighComparatorThreshold()
        {
            return highComparatorThreshold;
        }

        public void setHighComparatorThreshold(short highComparatorThreshold)
        {
            this.highComparatorThreshold = highComparatorThreshold;
        }

        public short getLowComparatorThreshold()
        {
            return lowComparatorThreshold;
        }

        public void setLowComparatorThreshold(short lowComparatorThreshold)
        {
            this.lowComparatorThreshold = lowComparatorThreshold;
        }

        public short getHighSample()
        {
            return highSample;
        }

        public void setHighSample(short highSample)
        {
            this.highSample = highSample;
        }

        public short getLowSample()
        {
            return lowSample;
        }

        public void setLowSample(short lowSample)
        {
            this.lowSample = lowSample;
        }

        /// <summary>
        /// Set through the LOGIC_INVERTED key, which takes true/false text rather than 1/0.
        /// </summary>
        public bool isLogicInverted() {
            return logicInverted;
        }

        public short getLogicHigh()
        {
            return logicHigh;
        }

        public void setLogicHigh(short logicHigh)
        {
            this.logicHigh = logicHigh;
        }

        public short getLogicLow()
        {
            return logicLow;
        }

        public void setLogicLow(short logicLow)
        {
            this.logicLow = logicLow;
        }

        public void setLogicInverted(bool logicInverted)
        {
            this.logicInverted = logicInverted;
        }

        public TRANSMISSION_ALERT_MODE getTransmissionAlertMode()
        {
            return transmissionAlertMode;
        }

        public void setTransmissionAlertMode(TRANSMISSION_ALERT_MODE transmissionAlertMode)
        {
            this.transmissionAlertMode = transmissionAlertMode;
        }

        public int getIntraPacketTimeoutInMs()
        {
            return intraPacketTimeoutInMs;
        }

        public void setIntraPacketTimeoutInMs(int intraPacketTimeoutInMs)
        {
            this.intraPacketTimeoutInMs = intraPacketTimeoutInMs;
        }

        public int getInterPacketTimeoutInMs()
        {
            return interPacketTimeoutInMs;
        }

        public void setInterPacketTimeoutInMs(int interPacketTimeoutInMs)
        {
            this.interPacketTimeoutInMs = interPacketTimeoutInMs;
        }

        public int getInterTransactionTimeoutInMs()
        {
            return interTransactionTimeoutInMs;
        }

        public void setInterTransactionTimeoutInMs(int interTransactionTimeoutInMs)
        {
            this.interTransactionTimeoutInMs = interTransactionTimeoutInMs;
        }

        public COMMAND_OUTPUT_LOGIC getCommandOutputLogic()
        {
            return commandOutputLogic;
        }

        public void setCommandOutputLogic(COMMAND_OUTPUT_LOGIC commandOutputLogic)
        {
            this.commandOutputLogic = commandOutputLogic;
        }

        public int getIncreasingOutputInMs()
        {
            return increasingOutputInMs;
        }

        public void setIncreasingOutputInMs(int increasingOutputInMs)
        {
            this.increasingOutputInMs = increasingOutputInMs;
        }

        public bool getBoostUsingEqualizer()
        {
            return boostUsingEqualizer;
        }

        public void setBoostUsingEqualizer(bool boostUsingEqualizer)
        {
            this.boostUsingEqualizer = boostUsingEqualizer;
        }

        public bool getSwapLeftRight()
        {
            return swapLeftRight;
        }

        public void setSwapLeftRight(bool swapLeftRight)
        {
            this.swapLeftRight = swapLeftRight;
        }

        public bool getBothLeftRight()
        {
            return bothLeftRight;
        }

        public void setBothLeftRight(bool bothLeftRight)
        {
            this.bothLeftRight = bothLeftRight;
        }

        /// <summary>
        /// Builds one line per field in the form name, tab, "= value", ended by \n, through
        /// repeated string concatenation. string.Format prints enums by member name and bools as
        /// True or False, and it formats floats in the current culture, so the decimal separator
        /// may be a comma. This is a separate method from object.ToString, so printing or
        /// interpolating the object does not call it.
        /// </summary>
        public string toString()
        {
            string output = "";

            output += string.Format("readerBaud\t= {0}\n", readerBaud);
            output += string.Format("inputSampleRateInHz\t= {0}\n", inputSampleRateInHz);
            output += string.Format("inputChannelConfig\t= {0}\n", inputChannelConfig);
            output += string.Format("inputAudioFormat\t= {0}\n", inputAudioFormat);
            output += string.Format("outputSampleRateInHz\t= {0}\n", outputSampleRateInHz);
            output += string.Format("outputChannelConfig\t= {0}\n", outputChannelConfig);
            output += string.Format("outputAudioFormat\t= {0}\n", outputAudioFormat);
            output += string.Format("samplePerBit\t= {0}\n", samplesPerBit);
            output += string.Format("halfBitLimit\t= {0}\n", halfBitLimit);
            output += string.Format("upper3BitLimit\t= {0}\n", upper3BitLimit);
            output += string.Format("lower3BitLimit\t= {0}\n", lower3BitLimit);
            output += string.Format("upperSyncSampleLimit\t= {0}\n", upperSyncSampleLimit);
            output += string.Format("lowerSyncSampleLimit\t= {0}\n", lowerSyncSampleLimit);
            output += string.Format("maxBitPosition\t= {0}\n", maxBitPosition);
            output += string.Format("highComparatorThreshold\t= {0}\n", highComparatorThreshold);
            output += string.Format("lowComparatorThreshold\t= {0}\n", lowComparatorThreshold);
            output += string.Format("highSample\t= {0}\n", highSample);
            output += string.Format("lowSample\t= {0}\n", lowSample);
            output += string.Format("logicHigh\t= {0}\n", logicHigh);
            output += string.Format("logicLow\t= {0}\n", logicLow);
            output += string.Format("logicInverted\t= {0}\n", logicInverted);
            output += string.Format("intraPacketTimeoutInMs\t= {0}\n", intraPacketTimeoutInMs);
            output += string.Format("interPacketTimeoutInMs\t= {0}\n", interPacketTimeoutInMs);
            output += string.Format("interTransactionTimeoutInMs\t= {0}\n", interTransactionTimeoutInMs);
            output += string.Format("commandOutputLogic\t= {0}\n", commandOutputLogic);

            output += string.Format("increasingOutputInMs\t= {0}\n", increasingOutputInMs);
            output += string.Format("boostUsingEqualizer\t= {0}\n", boostUsingEqualizer);
            output += string.Format("swapLeftRight\t= {0}\n", swapLeftRight);
            output += string.Format("bothLeftRight\t= {0}\n", bothLeftRight);

            return output;
        }

        /// <summary>
        /// Matches name against a fixed list of keys, ignoring case, parses value into the field's
        /// type and calls that field's setter. Each parse sits in its own try with an empty catch,
        /// so a malformed or out-of-range value leaves the field unchanged and an unknown name does
        /// nothing. The outer try catches what the inner ones cannot, such as a null name making
        /// Equals throw. No case reports back to the caller.
        /// </summary>
        public void setConfiguration(string name, string value)
        {
            try
            {
                // Going through setInputSampleRateInHz also recomputes the six derived input
                // limits from whatever baud is current.
                if (name.Equals("INPUT_SAMPLE_RATE_IN_HZ", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        // Integer keys use Convert.ToInt32, so a value such as "44100.0" throws
                        // and is ignored.
                        int readerInputSampleRate = Convert.ToInt32(value);
                        setInputSampleRateInHz(readerInputSampleRate);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("INPUT_WAVE_FORM", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        int waveForm = Convert.ToInt32(value);
                        // Only 0 and 1 are mapped; any other number leaves the wave form as it
                        // was.
                        switch (waveForm)
                        {
                            case 0:
                                setWaveFormSignalType(WAVE_FORM_SIGNAL_TYPE.SINE);
                                break;
                            case 1:
                                setWaveFormSignalType(WAVE_FORM_SIGNAL_TYPE.SQUARE);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("WAVE_FORM_FREQUENCY_IN_HZ", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        int waveFormFrequency = Convert.ToInt32(value);
                        setWaveFormFrequency(waveFormFrequency);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("HALF_BIT_LIMIT", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        // Decimal values are parsed with the invariant culture, so "1.5" reads as
                        // one and a half in every culture. setConfigurationParams also splits on
                        // commas first, so a comma decimal cannot arrive here.
                        float halfBitLimit = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                        setHalfBitLimit(halfBitLimit);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("INPUT_AUDIO_FORMAT", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        int readerAudioFormat = Convert.ToInt32(value);
                        setInputAudioFormat(readerAudioFormat);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("OUTPUT_AUDIO_FORMAT", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        int netAudioFormat = Convert.ToInt32(value);
                        setOutputAudioFormat(netAudioFormat);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("INPUT_CHANNEL_CONFIG", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        int readerChannelConfig = Convert.ToInt32(value);
                        setInputChannelConfig(readerChannelConfig);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("INTER_PACKET_TIMEOUT_MS", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        int timeoutInMs = Convert.ToInt32(value);
                        setInterPacketTimeoutInMs(timeoutInMs);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("INTER_TRANSACTION_TIMEOUT_MS", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        int timeoutInMs = Convert.ToInt32(value);
                        setInterTransactionTimeoutInMs(timeoutInMs);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("INTRA_PACKET_TIMEOUT_MS", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        int timeoutInMs = Convert.ToInt32(value);
                        setIntraPacketTimeoutInMs(timeoutInMs);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("LOWER_3BIT_LIMIT", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        // Uses the same invariant-culture parse as HALF_BIT_LIMIT, so "3.265"
                        // reads the same way in every culture.
                        float lower3BitLimit = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                        setLower3BitLimit(lower3BitLimit);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("LOWER_SYNC_SAMPLE_LIMIT", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        int lowerSampleSync = Convert.ToInt32(value);
                        setLowerSyncSampleLimit(lowerSampleSync);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("MAX_BIT_POSITION", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        int maxBitPosition = Convert.ToInt32(value);
                        setMaxBitPosition(maxBitPosition);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("READER_BAUD", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        // Parsed as an int although the field is a float. Setting the baud here
                        // derives nothing, so READER_BAUD must come before the rate keys in a
                        // parameter string for the limits to match it.
                        int readerBaud = Convert.ToInt32(value);
                        setReaderBaud(readerBaud);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("SAMPLES_PER_BIT", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        // Overwritten if INPUT_SAMPLE_RATE_IN_HZ is applied after this key.
                        float samplesPerBit = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                        setSamplesPerBit(samplesPerBit);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("UPPER_3BIT_LIMIT", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        float upper3BitLimit = (float)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                        setUpper3BitLimit(upper3BitLimit);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("UPPER_SYNC_SAMPLE_LIMIT", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        int upperSampleSync = Convert.ToInt32(value);
                        setUpperSyncSampleLimit(upperSampleSync);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("OUTPUT_SAMPLE_RATE_IN_HZ", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        int netOutputSampleRate = Convert.ToInt32(value);
                        // Recomputes outputSamplesPerBit through the setter, using the baud
                        // current at this moment.
                        setOutputSampleRateInHz(netOutputSampleRate);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("LOGIC_INVERTED", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        // Convert.ToBoolean accepts only True or False text in any letter case, so
                        // the upper-cased TRUE from setConfigurationParams parses, while 1 or 0
                        // throws and is ignored.
                        bool logicInverted = Convert.ToBoolean(value);
                        setLogicInverted(logicInverted);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("HIGH_COMPARATOR_THRESHOLD", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        // A 16-bit parse, so values outside -32768..32767 throw OverflowException
                        // and are ignored; the same rule holds for the other short keys below.
                        short highComparatorThreshold = Convert.ToInt16(value);
                        setHighComparatorThreshold(highComparatorThreshold);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("LOW_COMPARATOR_THRESHOLD", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        short lowComparatorThreshold = Convert.ToInt16(value);
                        setLowComparatorThreshold(lowComparatorThreshold);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("HIGH_SAMPLE", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        short highSample = Convert.ToInt16(value);
                        setHighSample(highSample);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("LOW_SAMPLE", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        short logicSample = Convert.ToInt16(value);
                        setLowSample(logicSample);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("LOGIC_HIGH", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        short logicHighSample = Convert.ToInt16(value);
                        setLogicHigh(logicHighSample);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("LOGIC_LOW", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        short logicLowSample = Convert.ToInt16(value);
                        setLogicLow(logicLowSample);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("COMMAND_OUTPUT_LOGIC", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        // 0, 1 and 2 follow the enum's declared order, matching what
                        // getConfigurationParams writes; other numbers change nothing.
                        int outputLogic = Convert.ToInt32(value);
                        switch (outputLogic)
                        {
                            case 0:
                                setCommandOutputLogic(COMMAND_OUTPUT_LOGIC.NON_INVERTED);
                                break;
                            case 1:
                                setCommandOutputLogic(COMMAND_OUTPUT_LOGIC.INVERTED);
                                break;
                            case 2:
                                setCommandOutputLogic(COMMAND_OUTPUT_LOGIC.NON_INVERTED_AND_INVERTED);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("INCREASING_OUTPUT_IN_MS", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        // The 16-bit result widens to the int setter, so the accepted range here
                        // is -32768..32767.
                        short delay = Convert.ToInt16(value);
                        setIncreasingOutputInMs(delay);
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("BOOST_USING_EQUALIZER", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        // Any positive number turns the flag on and 0 or a negative number turns
                        // it off, which round-trips the 1 or 0 written by getConfigurationParams.
                        short param = Convert.ToInt16(value);
                        setBoostUsingEqualizer((param > 0));
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("SWAP_LEFT_RIGHT", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        short param = Convert.ToInt16(value);
                        setSwapLeftRight((param > 0));
                    }
                    catch (Exception e)
                    {
                    }
                }
                else if (name.Equals("BOTH_LEFT_RIGHT", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        short param = Convert.ToInt16(value);
                        setBothLeftRight((param > 0));
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Splits on commas, dropping empty pieces, then splits each piece on '=' with empty parts
        /// dropped, and applies only pieces that yield exactly two parts, so "A=", "=5" and "A=1=2"
        /// are skipped. Pairs apply left to right, so a later duplicate key wins, READER_BAUD
        /// belongs before the rate keys, and per-limit keys belong after INPUT_SAMPLE_RATE_IN_HZ. A
        /// null string throws from Split, and nothing here catches it.
        /// </summary>
        public void setConfigurationParams(string configParams)
        {
            string[] pieces = configParams.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (pieces.Length > 0)
            {
                for (int nPiece = 0; nPiece < pieces.Length; nPiece++)
                {
                    string[] pair = pieces[nPiece].Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (pair.Length == 2)
                    {
                        // Trimming after the split allows spaces around names and values, e.g. "
                        // READER_BAUD = 7350 " applies as READER_BAUD and 7350.
                        string name = pair[0].ToUpper().Trim();
                        string value = pair[1].ToUpper().Trim();

                        setConfiguration(name, value);
                    }
                }
            }
        }

        /// <summary>
        /// Writes part of the settings as comma-separated NAME=VALUE pairs that
        /// setConfigurationParams can read back. With the defaults the result is
        /// INPUT_SAMPLE_RATE_IN_HZ=44100,WAVE_FORM_FREQUENCY_IN_HZ=3000,INCREASING_OUTPUT_IN_MS=500,BOOST_USING_EQUALIZER=0,SWAP_LEFT_RIGHT=0,BOTH_LEFT_RIGHT=1,INPUT_WAVE_FORM=1,COMMAND_OUTPUT_LOGIC=2.
        /// Baud and limits are not written, so reading this back re-derives the limits from the
        /// receiver's own baud.
        /// </summary>
        public string getConfigurationParams()
        {
            string configParams = "";

            // The first pair has no leading comma, and each later pair adds its own.
            configParams += "INPUT_SAMPLE_RATE_IN_HZ=" + getInputSampleRateInHz();
            configParams += ",WAVE_FORM_FREQUENCY_IN_HZ=" + getWaveFormFrequency();
            configParams += ",INCREASING_OUTPUT_IN_MS=" + getIncreasingOutputInMs();
            configParams += ",BOOST_USING_EQUALIZER=" + (getBoostUsingEqualizer() ? "1" : "0");
            configParams += ",SWAP_LEFT_RIGHT=" + (getSwapLeftRight() ? "1" : "0");
            configParams += ",BOTH_LEFT_RIGHT=" + (getBothLeftRight() ? "1" : "0");
            if (getWaveFormSignalType() == AudioReaderConfiguration.WAVE_FORM_SIGNAL_TYPE.SINE)
            {
                configParams += ",INPUT_WAVE_FORM=0";
            }
            else
            {
                configParams += ",INPUT_WAVE_FORM=1";
            }
            // Any value other than NON_INVERTED or INVERTED is written as 2.
            if (getCommandOutputLogic() == AudioReaderConfiguration.COMMAND_OUTPUT_LOGIC.NON_INVERTED)
            {
                configParams += ",COMMAND_OUTPUT_LOGIC=0";
            }
            else if (getCommandOutputLogic() == AudioReaderConfiguration.COMMAND_OUTPUT_LOGIC.INVERTED)
            {
                configParams += ",COMMAND_OUTPUT_LOGIC=1";
            }
            else
            {
                configParams += ",COMMAND_OUTPUT_LOGIC=2";
            }
            return configParams;
        }
    }
}
