/*
 * Describes one key: its scan and key codes, the modifier keys it needs, and its row and column
 * position.
 */
namespace Proxy.Mono.IOS.Master
{
    public class KeyInfo
    {
        public int ScanCode;
        public int WinKeyCode;
        public KeyInfo[] Modifiers;
        public int Row;
        public int Column;
    }
}
