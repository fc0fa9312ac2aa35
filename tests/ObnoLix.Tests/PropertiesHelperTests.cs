/*
 * Checks that PropertiesHelper turns enum values into captions from resource strings and back
 * again, falls back to the bare value name when no caption exists, and that an exception message
 * is present in the resources.
 */
using PropertiesHelper;
using PropertiesHelper.Resources.Exceptions;
using Xunit;

namespace ObnoLix.Tests
{
    // 006: the captions and messages come from the shipped resources.
    public class PropertiesHelperTests
    {
        enum ConnectType { CrossConnect, InterConnect, Unnamed }

        [Fact]
        public void EnumCaptionsComeFromResourcesAndFallBackToTheName()
        {
            // CrossConnect has a spaced caption, Unnamed has none and comes back unchanged, and
            // ParseEnum maps the caption "Inter Connect" back to its value.
            Assert.Equal("Cross Connect", Helper.GetEnumValueName(ConnectType.CrossConnect));
            Assert.Equal("Unnamed", Helper.GetEnumValueName(ConnectType.Unnamed));
            Assert.Equal(ConnectType.InterConnect, Helper.ParseEnum(typeof(ConnectType), "Inter Connect"));
        }

        [Fact]
        public void ExceptionMessagesAreShipped()
        {
            Assert.Equal("Number of Smart channels cannot be larger than capacity.", ExceptionsResources.Channel_TooManySmart);
        }
    }
}
