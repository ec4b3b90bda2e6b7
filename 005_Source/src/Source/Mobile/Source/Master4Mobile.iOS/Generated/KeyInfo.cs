namespace Proxy.Mono.IOS.Master
{
    public struct KeyInfo
    {
        public int ScanCode;
        public int WinKeyCode;
        public KeyInfo[] Modifiers;
    }
}
