/*
 * Contract for an object that can report and reset the modifier keys currently selected.
 */
using System.Collections.Generic;

namespace Proxy.Mono.IOS.Master
{
    public interface IModifierKeyContainer
    {
        List<KeyInfo> GetSelectedKeys();

        void ClearSelectedKeys();
    }
}
