/*
 * Checks ValidateCreditCardNumber: two test card numbers and a masked number pass, while changing
 * the last digit or dropping one digit fails.
 */
using QuavaNor.Common;
using Xunit;

namespace QuavaNor.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void CardNumberCheck()
        {
            Assert.True(Utilities.ValidateCreditCardNumber("4111111111111111"));
            Assert.True(Utilities.ValidateCreditCardNumber("5454545454545454"));
            Assert.True(Utilities.ValidateCreditCardNumber("XXXXXXXXXXXX1234"));
            Assert.False(Utilities.ValidateCreditCardNumber("4111111111111112"));
            Assert.False(Utilities.ValidateCreditCardNumber("411111111111111"));
        }
    }
}
