using System.Collections.Generic;
using SmartCallMonitorApplication.Core.Helper;
using Xunit;

namespace SmartCallMonitor.Tests
{
    /// <summary>
    /// The hotkey text helpers: the keys the user holds in the settings' hotkey box become the
    /// gesture text that is registered and stored, and its modifiers are counted.
    /// </summary>
    public class HotkeyTextTests
    {
        #region Job

        [Fact]
        public void HeldKeysBecomeTheGestureTextWithTwoModifiers()
        {
            // Each key as the settings page takes it from the key event (key name, trimmed), once.
            var pressedKeys = new List<string>();
            foreach (string keyName in new[] { "LeftCtrl", "LeftAlt", "LeftAlt", "D" })
            {
                string key = HotkeyManager.TrimGestureString(keyName);
                if (!pressedKeys.Contains(key))
                {
                    pressedKeys.Add(key);
                }
            }

            string gesture = HotkeyManager.ConvertToGestureString(pressedKeys);

            Assert.Equal("Control+Alt+D", gesture);
            Assert.Equal(2, HotkeyManager.GetModifierCount(gesture));
        }

        #endregion

        #region Rules

        [Fact]
        public void GermanAndShortControlNamesAndLeftRightSidesAreNormalised()
        {
            Assert.Equal("Control+Shift+K", HotkeyManager.TrimGestureString("Strg+RightShift+K"));
            Assert.Equal("Control", HotkeyManager.TrimGestureString("RightCtrl"));
        }

        [Fact]
        public void EachModifierCountsOnceAndOtherKeysNotAtAll()
        {
            Assert.Equal(3, HotkeyManager.GetModifierCount("Control+Alt+Shift+K"));
            Assert.Equal(1, HotkeyManager.GetModifierCount("Control+Control+K"));
            Assert.Equal(0, HotkeyManager.GetModifierCount("F5"));
        }

        [Fact]
        public void NoKeysGiveNoGestureAndOneKeyGivesItself()
        {
            Assert.Equal(string.Empty, HotkeyManager.ConvertToGestureString(new List<string>()));
            Assert.Equal("F5", HotkeyManager.ConvertToGestureString(new List<string> { "F5" }));
        }

        #endregion
    }
}
