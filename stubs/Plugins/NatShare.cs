// Stand-in for the share sheet plug-in: prints what the native share sheet would share.
using System;

namespace NatShareU
{
    public static class NatShare
    {
        public static bool Share(string media, ShareCallback callback)
        {
            Console.WriteLine("[share sheet] " + media);
            if (callback != null) callback();
            return true;
        }
    }
}
