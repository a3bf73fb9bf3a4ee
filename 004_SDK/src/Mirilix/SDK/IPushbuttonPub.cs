using System;
using System.Runtime.InteropServices;

namespace Mirilix.SDK
{
    [GuidAttribute("D451A636-2017-41ab-BA10-656D5553399B")]
    public interface IPushbuttonPub
    {
        [DispId(1)]
        pbResult SetNativeApp(string pAppKey, object pNativeApp);
        [DispId(2)]
        pbResult CreateNativeApp(string pAppKey);
        [DispId(3)]
        pbResult CreateNoApp(string pAppKey);
        [DispId(4)]
        pbResult ReleaseNativeApp();
        [DispId(5)]
        APlugin Plugin { get; }
        [DispId(6)]
        GUITap GUI { get; }
        [DispId(7)]
        string Version { get; }
        [DispId(8)]
        Mirilix.SDK.Batch.BatchCommandManager Batch { get; }
    }
}
